/*
 * Implements IPlayerDataApi by turning each call into a single request sent through the injected
 * IRequestConveyor. Loading sends a GET with placement Query, whose body comes from a fresh
 * UniformRequest's Fields. Saving sends a POST with placement Body and wraps the progress in a
 * PlayerDataRequest. Both calls attach the session token, ask for non-success status codes to be
 * expected, turn off retry wrapping, and serialize with JsonConvert.SerializeObject.
 */
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Contexts.User.Api;
using ApiCommunication.Network;
using ColorGarden.Dto.PlayerData;
using ColorGarden.Player;
using Core.Http;
using Infra.Communication;
using Infra.Utils;
using Newtonsoft.Json;
using UniformRequest = Infra.Communication.UniformRequest;
using static ColorGarden.Communication.Communicators.ServerCommunicator;

namespace ColorGarden.Api
{
    public class PlayerDataApi: IPlayerDataApi
    {
        /// <summary>
        /// The token is read from this session on every call, not stored at construction, so a
        /// session replaced later is still picked up; a null UserSession puts a null sessionToken
        /// into the parameters.
        /// </summary>
        private readonly GameSession _gameSession;
        private readonly IRequestConveyor _conveyor;

        public PlayerDataApi(GameSession gameSession,IRequestConveyor conveyor)
        {
            _gameSession = gameSession;
            _conveyor = conveyor;
        }
        
        public Task<PlayerDataResponse> GetData()
        {
            return _conveyor.MakeRequest<PlayerDataResponse>(
                new RpcAddress(
                        UserData, "get-user-data", RequestPlacement.Query, HttpMethod.Get,
                        new()
                        {
                            { "sessionToken", _gameSession.UserSession?.SessionToken }
                        })
                    .WithExpectNonSuccessStatusCode()
                , () => new UniformRequest().Fields,
                new RequestExecutionParams(wrapWithRetry: false), JsonConvert.SerializeObject
            );
        }

        public Task<SetPlayerDataResponse> SetData(Assets.Core.HyperEngine.Scripts.Meta.PlayerProgressData data)
        {
            return _conveyor.MakeRequest<SetPlayerDataResponse>(
                new RpcAddress(UserData, "set-user-data", RequestPlacement.Body, HttpMethod.Post,
                        new()
                        {
                            { "sessionToken", _gameSession.UserSession?.SessionToken }
                        })
                    .WithExpectNonSuccessStatusCode(),
                () => new PlayerDataRequest
                {
                    userData = data
                },
                new RequestExecutionParams(wrapWithRetry: false), JsonConvert.SerializeObject
            );
      
        }
        
    }

}
