/*
 * Read-only view of the current player used to enrich statistics: name, the id as a long and as
 * IDLong, Facebook id, sync and async PvP battle counts, level, session order and account type.
 */
using Shared;
using Shared.CommonData;

namespace Services.Statistic
{
    public interface IPlayerInfoProvider
    {
        string PlayerName       { get; }
        long   PlayerID         { get; }
        string FacebookId       { get; }
        int    SyncPvPBattles   { get; }
        int    AsyncPvPBattles  { get; }
        short  PlayerLevel      { get; }
        IDLong<IClient> PlayerIDLong{ get; }
        int           SessionOrderId  { get; }

        AccountType   AccountType     { get; }
    }
}
