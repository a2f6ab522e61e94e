/*
 * Byte-backed profiler event kinds: AnyValue is 0 and TimeSpan is 1.
 */
namespace RemoteProfiler
{
	public enum EventType : byte
	{
		AnyValue,
		TimeSpan
	}
}
