/*
 * A time zone's offset from GMT in seconds.
 */
namespace Services.DeviceInfo
{
    public struct TimeZoneOffset
    {
        private readonly int mSecondsFromGMT;

        public TimeZoneOffset(int secondsFromGMT)
        {
            mSecondsFromGMT = secondsFromGMT;
        }

        public int GetSecondsFromGMT()
        {
            return mSecondsFromGMT;
        }
    }
}
