/*
 * Statistics gate: Send takes a client event plus flags choosing extra data; SendTelemetry
 * forwards keyed telemetry.
 */
using IO.Swagger.Model;
using Telemetry;

namespace Services.Statistic.Gate
{
	public interface IStatisticsSender
	{
        void Send(ClientEvent clientEvent, StatisticExtraDataFlags flags = StatisticExtraDataFlags.None);
		void SendTelemetry(TelemetryKey key, TelemetryData data);
	}
}
