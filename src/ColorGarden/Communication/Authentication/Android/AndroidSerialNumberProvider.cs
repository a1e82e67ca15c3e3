using UnityEngine;

namespace ColorGarden.Communication.Authentication.Android
{
    /// <summary>
    /// The device's serial number; the engine offers no other hardware id than its unique identifier.
    /// </summary>
    public class AndroidSerialNumberProvider : IAndroidSerialNumberProvider
    {
        public string GetSerialNumber() => SystemInfo.deviceUniqueIdentifier;
    }
}
