/*
 * IsMatch is true when value holds every flag of compareTo: ANY.IsMatch(Android) is true,
 * Android.IsMatch(ANY) false.
 */
using Shared.Meta;


namespace Shared.Meta
{
    public static class PlatformTypeHelper
    {
        public const PlatformType ANY = PlatformType.Android | PlatformType.Ios;

        public static bool IsMatch(this PlatformType value, PlatformType compareTo)
        {
            return (value & compareTo) == compareTo;
        }
    }
}
