/*
 * The device's time zone offset from GMT (at this moment, daylight saving included) and the
 * country its region settings name.
 */
using System;
using System.Globalization;

namespace Services.DeviceInfo
{
    public class DeviceInfo : IDeviceInfo
    {
        public TimeZoneOffset GetTimeZoneSecondsFromGMT()
        {
            return new TimeZoneOffset((int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds);
        }

        /// <summary>The two-letter ISO code; empty when the region settings name no country.</summary>
        public string GetCountryCode()
        {
            try
            {
                return RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
