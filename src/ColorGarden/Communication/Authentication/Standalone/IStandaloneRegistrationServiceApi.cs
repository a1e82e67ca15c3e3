/*
 * Registers through the standalone registration service and returns a RegistrationResponse
 * asynchronously.
 */
using System.Threading.Tasks;
using ColorGarden.Dto.Authentication;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IStandaloneRegistrationServiceApi
    {
        Task<RegistrationResponse> Register();
    }
}
