/*
 * Read-only network statistics: host name, two ping integers, an incoming Kb figure and a protocol
 * string.
 */
namespace Client.Network
{
    public interface INetworkStatData
    {
        string HostName { get; }
        int Ping { get; }
        int Ping2 { get; }
        double IncomingKb { get; }
        string Protocol { get; }
    }
}
