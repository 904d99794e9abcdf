namespace Com.Google.Android.Gms.Games.Stats { 
	/// <summary>
	/// Extends Result, so the load status comes alongside getPlayerStats.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {
		
		/// <summary>
		/// <para>Get a reference to PlayerStats for the loaded Player. </para>
		/// </summary>
		PlayerStats getPlayerStats();
	}
}
