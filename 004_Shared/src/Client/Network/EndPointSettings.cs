/*
 * Timeouts of a client end point, in milliseconds: how long connecting may take, and how long the
 * server may stay silent before the connection counts as lost.
 */
namespace Client.Network
{
    public struct EndPointSettings
    {
        public int disconnectTimeout;
        public int connectTimeout;
    }
}
