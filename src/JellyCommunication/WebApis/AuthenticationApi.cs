/*
 * Registration goes through the injected registration service, which calls back into Post here
 * with its own body factory. Login and refresh post an anonymous object holding their token. Post
 * puts every call on the Authentication communicator with a body placement and POST, marks it as
 * expecting non-success status codes, and gives the conveyor Json.NET's serializer and the JSON
 * media type to write the body.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using ColorGarden.Authentication.Api;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Dto.Authentication;
using Core.Http;
using Newtonsoft.Json;
using static ColorGarden.Communication.Communicators.ServerCommunicator;

namespace JellyCommunication.WebApis
{
    /// <summary>
    /// The server's auth RPCs (register, login, refresh); they need no session and are retried when
    /// the server does not answer.
    /// </summary>
    public class AuthenticationApi : IAuthenticationApi
    {
        /// <summary>
        /// Built once and reused by all three RPCs.
        /// </summary>
        private static readonly RequestExecutionParams SessionLessWithRetry =
            new RequestExecutionParams(wrapWithRetry: true, ignoreSessionRestore: true);

        private readonly IRequestConveyor _conveyor;
        private readonly IStandaloneRegistrationServiceApi _registrationServiceApi;

        public AuthenticationApi(IRequestConveyor conveyor, IStandaloneRegistrationServiceApi registrationServiceApi)
        {
            _conveyor = conveyor;
            _registrationServiceApi = registrationServiceApi;
        }

        /// <summary>
        /// The registration service supplies its own request body rather than one built here.
        /// </summary>
        public Task<RegistrationResponse> StandaloneRegister() => _registrationServiceApi.Register();

        /// <summary>
        /// The parameter name becomes the JSON key ({"loginToken": ...}), so renaming the parameter
        /// changes what the server receives.
        /// </summary>
        public Task<LoginResponse> StandaloneLogin(string loginToken) =>
            Post<LoginResponse>(_conveyor, "login", () => new { loginToken });

        public Task<RefreshResponse> Refresh(string refreshToken) =>
            Post<RefreshResponse>(_conveyor, "refresh", () => new { refreshToken });

        /// <summary>
        /// Internal so the registration service can post through it. The body is a factory passed
        /// on unevaluated, so it is not built when Post runs. Expecting non-success status codes
        /// lets an error status whose body carries an error be read as an error response, when the
        /// communicator supports that.
        /// </summary>
        internal static Task<T> Post<T>(IRequestConveyor conveyor, string rpcMethod, Func<object> body) where T : class
        {
            return conveyor.MakeRequest<T>(
                new RpcAddress(Authentication, rpcMethod, RequestPlacement.Body, HttpMethod.Post)
                    .WithExpectNonSuccessStatusCode(),
                body, SessionLessWithRetry, JsonConvert.SerializeObject, "application/json");
        }
    }
}
