/*
 * Platforms reported to statistics, each with a fixed number from 0 to 21. ANDROID and IOS are
 * plain entries beside their device-specific ones, and UNKNOWN takes the last value, 21.
 */
namespace SharedCode.Shared.Statistics
{
    public enum Platform
    {
        IOS_MOBILE = 0,
        IOS_TABLET = 1,
        IOS_TV = 2,
        ANDROID = 3,
        ANDROID_MOBILE = 4,
        ANDROID_TABLET = 5,
        ANDROID_CONSOLE = 6,
        WINDOWS_MOBILE = 7,
        WINDOWS_TABLET = 8,
        BLACKBERRY_MOBILE = 9,
        BLACKBERRY_TABLET = 10,
        FACEBOOK = 11,
        WEB = 12,
        PC_CLIENT = 13,
        MAC_CLIENT = 14,
        PS3 = 15,
        PS4 = 16,
        PSVITA = 17,
        XBOX360 = 18,
        XBOXONE = 19,
        IOS = 20,
        UNKNOWN = 21,
    }
}
