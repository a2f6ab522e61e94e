/*
 * Statistics transport that takes an event type with a JSON payload and can be paused.
 */
namespace Services.Statistic.Gate
{
	public interface IStatisticsTransport
	{
		void Event(string eventType, string eventJson);
		void Pause(bool pause);
	}
}
