/*
 * Supplies the device's Android id as a plain string.
 */
namespace ColorGarden.Communication.Authentication.Android
{
    public interface IAndroidDeviceIdProvider
    {
        string GetAndroidId();
    }
}
