/*
 * Fetches the advertising id asynchronously, as a task of string.
 */
using System.Threading.Tasks;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IAdvertisingIdProvider
    {
        Task<string> GetAdvertisingId();
    }
}
