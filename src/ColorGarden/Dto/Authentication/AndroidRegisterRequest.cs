namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// Body of the registration: the device's ids and platform.
    /// </summary>
    public class AndroidRegisterRequest
    {
        public string deviceId;
        public string serialNumber;
        public string advertisingId;
        public string platform;
    }
}
