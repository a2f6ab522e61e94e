/*
 * Battle kinds for statistics, numbered differently from the flags in Shared.Meta.BattleType.
 */
namespace SharedCode.Shared.Statistics
{
    public enum BattleType
    {
        AsyncPVE = 0,
        AsyncPVP = 1,
        SyncPVP = 2
    }
}
