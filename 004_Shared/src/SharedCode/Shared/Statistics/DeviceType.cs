/*
 * Device categories for statistics with fixed values; UNKNOWN is 4, not the last one.
 */
namespace SharedCode.Shared.Statistics
{
    public enum DeviceType
    {
        CONSOLE      = 0,
        PC           = 1,
        MOBILE_PHONE = 2,
        TABLET       = 3,
        UNKNOWN      = 4,
        TV           = 5
    }
}
