namespace Com.Google.Android.Gms.Games.Stats { 
	/// <summary>
	/// <para>Game statistics provide access to metrics about user behavior and performance. </para>
	/// </summary>
	public interface Stats {
		
		/// <summary>
		/// <para>Asynchronously loads the player's statistics. </para>
		/// </summary>
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
