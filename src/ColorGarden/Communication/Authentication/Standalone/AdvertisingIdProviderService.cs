using System.Threading;
using System.Threading.Tasks;
using Infra.Core;

namespace ColorGarden.Communication.Authentication.Standalone
{
    /// <summary>
    /// Fetches the advertising id once at start, then gives it synchronously (null before that).
    /// </summary>
    public class AdvertisingIdProviderService : IService, IAdvertisingIdProviderService
    {
        private readonly IAdvertisingIdProvider _advertisingIdProvider;
        private string _advertisingId;

        public AdvertisingIdProviderService(IAdvertisingIdProvider advertisingIdProvider)
        {
            _advertisingIdProvider = advertisingIdProvider;
        }

        public async Task Initialize(CancellationToken token)
        {
            _advertisingId = await _advertisingIdProvider.GetAdvertisingId();
        }

        public string GetAdvertisingId() => _advertisingId;
    }
}
