/*
 * Internal contracts for platform-specific Play Games helpers. IClientImpl builds the platform
 * configuration and token clients, and it fetches player stats for a native api client pointer
 * through a status-and-stats callback. TokenClient offers email, access-token and id-token
 * lookups, and it has both a return-value and a callback overload for email.
 */
using System;

namespace GooglePlayGames {
	internal interface IClientImpl {
		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();
		TokenClient CreateTokenClient(string playerId, bool reset);
		void GetPlayerStats(IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
	}

	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

	internal interface TokenClient {
		string GetEmail();
		void GetEmail(Action<GooglePlayGames.BasicApi.CommonStatusCodes, string> callback);
		string GetAccessToken();
		void GetIdToken(string serverClientId, Action<string> idTokenCallback);
		void SetRationale(string rationale);
	}
}
