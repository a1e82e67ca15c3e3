/*
 * Supplies the Android device serial number as a plain string.
 */
namespace ColorGarden.Communication.Authentication.Android
{
    public interface IAndroidSerialNumberProvider
    {
        string GetSerialNumber();
    }
}
