/*
 * Registration posts the factory's Android register request to the register RPC through
 * AuthenticationApi.Post, so it shares login's JSON body, retry and session-less settings.
 */
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.Dto.Mapper;
using ColorGarden.Dto.Authentication;
using JellyCommunication.WebApis;

namespace JellyCommunication.WebServices
{
    /// <summary>
    /// Registers a new player by the device's ids.
    /// </summary>
    public class StandaloneAndroidRegistrationServiceApi : IStandaloneRegistrationServiceApi
    {
        private readonly IRequestConveyor _conveyor;
        private readonly AndroidRegisterRequestFactory _requestFactory;

        public StandaloneAndroidRegistrationServiceApi(IRequestConveyor conveyor,
            AndroidRegisterRequestFactory requestFactory)
        {
            _conveyor = conveyor;
            _requestFactory = requestFactory;
        }

        /// <summary>
        /// The factory method is passed as the body callback, so the request is built when that
        /// callback is invoked and not when Register runs.
        /// </summary>
        public Task<RegistrationResponse> Register() =>
            AuthenticationApi.Post<RegistrationResponse>(_conveyor, "register", _requestFactory.Create);
    }
}
