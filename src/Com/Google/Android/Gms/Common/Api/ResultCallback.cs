namespace Com.Google.Android.Gms.Common.Api { 
	/// <summary>
	/// <para>A callback to be used in order to receive the result. When a result is delivered the method onResult is
	/// called. </para>
	/// </summary>
	public interface ResultCallback<R>
		where R : Result {
		
		/// <summary>
		/// Called when the result is delivered; R always implements Result.
		/// </summary>
		void onResult(R arg_Result_1);
	}
}
