/*
 * Contract for a sink that accepts telemetry data records.
 */
using Telemetry;

namespace Services.Statistic
{
    public interface ITelemetryConsumer
    {
        void ConsumeTelemetryData(TelemetryData telemetry);
    }
}
