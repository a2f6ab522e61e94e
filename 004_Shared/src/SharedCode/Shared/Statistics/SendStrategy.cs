/*
 * Two modes for sending statistics: OnRecord is zero and OnFlush is one.
 */
namespace SharedCode.Shared.Statistics
{
    public enum SendStrategy
    {
        OnRecord,
        OnFlush,
    }
}
