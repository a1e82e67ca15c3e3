/*
 * Wraps each conveyor request: it runs the call, and when a call made with a session comes back
 * 401, it trades the kept refresh token through IAuthenticationApi, stores the new UserSession in
 * the shared GameSession and runs the call again.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using ColorGarden.Authentication.Api;
using ColorGarden.Player;
using UnityEngine;

namespace ColorGarden.Communication.Authentication.Login
{
    /// <summary>
    /// Unless a call is made with ignoreSessionRestore: when the server rejects the session (status
    /// 401), refreshes it with the refresh token and makes the call once more.
    /// </summary>
    public class SessionRestoreStep : IRequestConveyorStep
    {
        private const long SessionRejected = 401;

        private readonly GameSession _gameSession;
        private readonly IAuthenticationApi _authenticationApi;

        public SessionRestoreStep(GameSession gameSession, IAuthenticationApi authenticationApi)
        {
            _gameSession = gameSession;
            _authenticationApi = authenticationApi;
        }

        public async Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func, RequestExecutionParams reqParams)
        {
            var response = await func();
            var session = _gameSession.UserSession;
            // The first response is returned as is for a sessionless call, when there is no
            // session to refresh (the server was not reached at start), and for any status but
            // 401; a null response or HttpResponse compares unequal, so it is returned too.
            if (reqParams.IsSessionLess || session == null || response?.HttpResponse?.StatusCode != SessionRejected)
            {
                return response;
            }

            try
            {
                var refreshed = await _authenticationApi.Refresh(session.RefreshToken);
                // The new session replaces the old one before the retry, since the refresh token
                // just used is spent.
                _gameSession.SetSession(new UserSession(refreshed.userId, refreshed.sessionToken, refreshed.refreshToken));
                Debug.Log($"Session refreshed for user {refreshed.userId}");
            }
            catch (Exception e)
            {
                Debug.LogWarning($"Session not refreshed: {e.Message}");
                // A failed refresh keeps the old session and gives back the rejected first
                // response.
                return response;
            }

            // The retry's response is returned whatever its status, so a second 401 is not
            // refreshed again.
            return await func();
        }
    }
}
