/*
 * Describes a player's language code, country code, time zone offset from GMT and platform string,
 * and adds them to the stream in that order. ToString lists the same four fields.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PlayerExtraData : IDataStruct
    {
        /// <summary>
        /// Maximum lengths for the three string fields, 50 each.
        /// </summary>
        public const int COUNTRY_CODE_MAX_LENGTH  = 50;
        public const int LANGUAGE_CODE_MAX_LENGTH = 50;
        public const int UNITY_PLATFORM_MAX_LENGTH = 50;

        /// <summary>
        /// 43200 seconds is 12 hours (43200 / 3600).
        /// </summary>
        public const int TIME_ZONE_MAX_SECONDS    = 43200;

        public string languageCode;
        public string countryCode;
        public int    timeZoneOffsetGMT;
        public string unityPlatform;

        public PlayerExtraData()
        {}

        public PlayerExtraData(string languageCode, string countryCode, int timeZoneOffsetGMT, string unityPlatform)
        {
            this.languageCode = languageCode;
            this.countryCode = countryCode;
            this.timeZoneOffsetGMT = timeZoneOffsetGMT;
            this.unityPlatform = unityPlatform;
        }

        public bool validate()
        {
            return true;
        }

        public override string ToString()
        {
            return string.Format("PlayerExtraData(languageCode={0}, countryCode={1}, timezoneOffsetGMT={2} unityPlatform={3}",
                languageCode, countryCode, timeZoneOffsetGMT, unityPlatform);
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref languageCode);
            dst.Add(ref countryCode);
            dst.Add(ref timeZoneOffsetGMT);
            dst.Add(ref unityPlatform);
            
            return true;
        }
    }
}
