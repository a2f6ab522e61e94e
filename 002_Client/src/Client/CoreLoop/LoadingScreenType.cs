/*
 * Loading screen variants for PvE, synchronous PvP and asynchronous PvP.
 */
namespace Client.CoreLoop
{
    public enum LoadingScreenType
    {
        PVE,
        SyncPVP,
        AsyncPVP
    }
}
