/*
 * Internal platform hooks for the games client. IClientImpl builds the native platform
 * configuration and a token client, and it fetches player stats. TokenClient hands out the
 * account's email and tokens.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient();

        /// <summary>
        /// Results arrive through the callback as a status code plus stats rather than as a return
        /// value; apiClient is a raw native pointer.
        /// </summary>
        void GetPlayerStats(IntPtr apiClient, Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
    }

    /// <summary>
    /// Progress is a double, and completion is reported through the bool callback.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        string GetAuthorizationCode(string serverClientId);

        string GetIdToken(string serverClientId);
    }
}
