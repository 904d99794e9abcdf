namespace Com.Google.Android.Gms.Common.Api { 
	/// <summary>
	/// <para>Provides access to the result from an API method.</para>
	/// </summary>
	public interface Result {
		
		/// <summary>
		/// Callers read the status to learn whether the call succeeded.
		/// </summary>
		Status getStatus();
	}
}
