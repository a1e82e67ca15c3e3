using System;
using System.Threading;
using System.Threading.Tasks;
using ColorGarden.Api;
using ColorGarden.Dto.PlayerData;
using UnityEngine;

namespace ColorGarden.Player
{
    /// <summary>
    /// Loads and saves the progress on the server; gives null when the server cannot be reached,
    /// refuses, or the stop token is cancelled first, so the game goes on with its local copy.
    /// </summary>
    public class UserDataService : IUserDataService
    {
        private readonly IPlayerDataApi _playerDataApi;

        public UserDataService(IPlayerDataApi playerDataApi)
        {
            _playerDataApi = playerDataApi;
        }

        public Task<SetPlayerDataResponse> SaveUserData(Assets.Core.HyperEngine.Scripts.Meta.PlayerProgressData data,
            CancellationToken stopToken)
        {
            return OrNull(() => _playerDataApi.SetData(data), "save", stopToken);
        }

        public Task<PlayerDataResponse> GetUserData(CancellationToken stopToken)
        {
            return OrNull(_playerDataApi.GetData, "load", stopToken);
        }

        private static async Task<T> OrNull<T>(Func<Task<T>> call, string what, CancellationToken stopToken) where T : class
        {
            try
            {
                return await call().WaitAsync(stopToken);
            }
            catch (Exception e)
            {
                // A stopped caller only stops waiting: the request itself goes on.
                if (!stopToken.IsCancellationRequested)
                    Debug.LogWarning($"Could not {what} the user data on the server: {e.Message}");
                return null;
            }
        }
    }
}
