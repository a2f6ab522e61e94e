/*
 * Reports the device's time zone offset from GMT and its country code.
 */
namespace Services.DeviceInfo
{
    public interface IDeviceInfo
    {
        TimeZoneOffset GetTimeZoneSecondsFromGMT();
        string GetCountryCode();
    }
}
