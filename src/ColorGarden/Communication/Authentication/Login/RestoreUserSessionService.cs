using System;
using System.Threading;
using System.Threading.Tasks;
using ColorGarden.Authentication.Api;
using ColorGarden.Dto.Authentication;
using ColorGarden.Player;
using Core;
using Infra.Core;
using UnityEngine;

namespace ColorGarden.Communication.Authentication.Login
{
    /// <summary>
    /// At start: registers once (the login token is kept in local storage), logs in with the kept
    /// token, and leaves GameSession holding the session. A kept token the server refuses (it no
    /// longer knows the player) leads to a new registration. Without a server the game goes on with no
    /// session; SessionRestoreStep refreshes the session later when the server rejects it.
    /// </summary>
    public class RestoreUserSessionService : IService
    {
        private const string LoginTokenKey = "Authentication_LoginToken";

        private readonly GameSession _gameSession;
        private readonly IAuthenticationApi _authenticationApi;
        private readonly ILocalStorage _localStorage;

        public RestoreUserSessionService(GameSession gameSession, IAuthenticationApi authenticationApi,
            ILocalStorage localStorage)
        {
            _gameSession = gameSession;
            _authenticationApi = authenticationApi;
            _localStorage = localStorage;
        }

        public async Task Initialize(CancellationToken token)
        {
            try
            {
                var loginToken = _localStorage.GetData<string>(LoginTokenKey);
                LoginResponse login = null;
                if (!string.IsNullOrEmpty(loginToken))
                {
                    try
                    {
                        login = await _authenticationApi.StandaloneLogin(loginToken);
                    }
                    catch (AppException e)
                    {
                        Debug.LogWarning($"The kept login token was refused ({e.Message}); registering again");
                    }
                }

                if (login == null)
                {
                    var registration = await _authenticationApi.StandaloneRegister();
                    _localStorage.SetData(LoginTokenKey, registration.loginToken);
                    login = await _authenticationApi.StandaloneLogin(registration.loginToken);
                }

                token.ThrowIfCancellationRequested();
                _gameSession.SetSession(new UserSession(login.userId, login.sessionToken, login.refreshToken));
                Debug.Log($"Session restored for user {login.userId}");
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                Debug.LogWarning($"Session not restored, playing without the server: {e.Message}");
            }
        }
    }
}
