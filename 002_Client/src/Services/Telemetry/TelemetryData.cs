/*
 * A measurement the client reports to the statistics service (ICommonStatistics.SendTelemetry):
 * what was measured and its data. No measurement is named yet.
 */
namespace Telemetry
{
    public enum TelemetryKey
    {
    }

    public class TelemetryData
    {
    }
}
