/*
 * Core loop states, numbered implicitly from zero in declaration order, so inserting a member
 * shifts the value of every member after it.
 */
namespace Client.CoreLoop
{
    public enum CoreLoopState
    {
        LoadExtraData,
        GDPRRequest,
        Init,
        Loading,
        MainMenu,
        BattleLoading,
        PVEMenuState,
        Lobby,
        SyncLobby,
        Battle,
        Polygon,
        Authorization,
        MetaServerConnect,
        ApplicationQuit,
        BattleResults
    }
}
