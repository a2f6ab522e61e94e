namespace Shared.Meta
{
    [System.Flags]
    public enum BattleType : byte {
        SyncPVP =  1,
        AsyncPVP = 1 << 1, //2
        AsyncPVE = 1 << 2, //4
        // The battles the matchmaker makes with other players, where an idle player is flagged AFK.
        Auto = SyncPVP,
    }
}
