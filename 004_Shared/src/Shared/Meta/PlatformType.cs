/*
 * Bit flags for client platforms, so Android and Ios can be combined.
 */
namespace Shared.Meta
{
    [System.Flags]
    public enum PlatformType
    {
        Unknown = 0,
        Android = 1,
        Ios = 1 << 1
    }
}
