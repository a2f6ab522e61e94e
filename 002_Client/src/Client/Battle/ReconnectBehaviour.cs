/*
 * Three reconnect outcomes with explicit numeric values 0, 1 and 2.
 */
namespace Client.Battle
{
    public enum ReconnectBehaviour
    {
        NoReconnect = 0,
        Reconnect = 1,
        PlayerInactive = 2,
    }
}
