/*
 * Standalone authentication calls: register, log in with a login token, and refresh with a refresh
 * token, all asynchronous.
 */
using System.Threading.Tasks;
using ColorGarden.Dto.Authentication;

namespace ColorGarden.Authentication.Api
{
    public interface IAuthenticationApi
    {
        Task<RegistrationResponse> StandaloneRegister();
        Task<LoginResponse> StandaloneLogin(string loginToken);
        Task<RefreshResponse> Refresh(string refreshToken);
    }


}
