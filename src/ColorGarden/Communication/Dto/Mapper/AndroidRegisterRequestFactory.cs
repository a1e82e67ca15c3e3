/*
 * Builds the registration body from three id providers and the engine's platform name. The
 * advertising id is read synchronously from IAdvertisingIdProviderService, so it is null unless
 * that service's Initialize has finished before Create runs.
 */
using ColorGarden.Communication.Authentication.Android;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Dto.Authentication;
using UnityEngine;

namespace ColorGarden.Communication.Dto.Mapper
{
    /// <summary>
    /// Fills a registration request from the device's ids.
    /// </summary>
    public class AndroidRegisterRequestFactory
    {
        private readonly IAndroidDeviceIdProvider _deviceIdProvider;
        private readonly IAndroidSerialNumberProvider _serialNumberProvider;
        private readonly IAdvertisingIdProviderService _advertisingIdProviderService;

        public AndroidRegisterRequestFactory(IAndroidDeviceIdProvider deviceIdProvider,
            IAndroidSerialNumberProvider serialNumberProvider,
            IAdvertisingIdProviderService advertisingIdProviderService)
        {
            _deviceIdProvider = deviceIdProvider;
            _serialNumberProvider = serialNumberProvider;
            _advertisingIdProviderService = advertisingIdProviderService;
        }

        public AndroidRegisterRequest Create()
        {
            // Each call reads the providers afresh. With AndroidDeviceIdProvider and
            // AndroidSerialNumberProvider, deviceId and serialNumber hold the same value, and
            // platform is the RuntimePlatform name, such as Android.
            return new AndroidRegisterRequest
            {
                deviceId = _deviceIdProvider.GetAndroidId(),
                serialNumber = _serialNumberProvider.GetSerialNumber(),
                advertisingId = _advertisingIdProviderService.GetAdvertisingId(),
                platform = Application.platform.ToString()
            };
        }
    }
}
