/*
 * Synchronous counterpart that returns the advertising id directly as a string.
 */
namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IAdvertisingIdProviderService
    {
        string GetAdvertisingId();
    }
}
