using UnityEngine;

namespace ColorGarden.Communication.Authentication.Android
{
    /// <summary>
    /// The device's id as the engine reports it (on Android, its ANDROID_ID).
    /// </summary>
    public class AndroidDeviceIdProvider : IAndroidDeviceIdProvider
    {
        public string GetAndroidId() => SystemInfo.deviceUniqueIdentifier;
    }
}
