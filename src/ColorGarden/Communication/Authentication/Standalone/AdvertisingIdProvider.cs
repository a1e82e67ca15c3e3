using System.Threading.Tasks;
using UnityEngine;

namespace ColorGarden.Communication.Authentication.Standalone
{
    /// <summary>
    /// Gets the advertising id; the engine's device identifier stands for it.
    /// </summary>
    public class AdvertisingIdProvider : IAdvertisingIdProvider
    {
        public Task<string> GetAdvertisingId() => Task.FromResult(SystemInfo.deviceUniqueIdentifier);
    }
}
