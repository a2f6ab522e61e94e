/*
 * The player's common data as the meta server last sent it (its player context): name, level,
 * balance and account type, the order of this session and the battles played (synchronous,
 * asynchronous), which the statistics send.
 */
using Shared.CommonData;

namespace Client.CoreLoop
{
    public class CommonData
    {
        public string PlayerName = string.Empty;
        public int PlayerLevel;
        public Balance Balance = new Balance();
        public AccountType AccountType;
        public int SessionOrderId;
        public int SyncPvpBattles;
        public int AsyncPvpBattles;

        /// <summary>The common data as the meta server's player context tells it.</summary>
        public static CommonData From(Shared.Protocol.PlayerContext.Common common)
        {
            var data = new CommonData();
            data.PlayerName = common.PlayerName ?? string.Empty;
            data.PlayerLevel = common.Level;
            data.Balance.HardBalance = common.HardBalance;
            data.Balance.SoftBalance = common.SoftBalance;
            data.Balance.UncomBalance = common.UncomBalance;
            data.Balance.RareBalance = common.RareBalance;
            data.SessionOrderId = common.SessionOrderId;
            data.SyncPvpBattles = common.SyncPvpWins + common.SyncPvpDefeats + common.SyncPvpLeaves;
            data.AsyncPvpBattles = common.AsyncPvpWins + common.AsyncPvpDefeats;
            return data;
        }
    }

    /// <summary>
    /// The player's currencies.
    /// </summary>
    public class Balance
    {
        public int HardBalance;
        public int SoftBalance;
        public int UncomBalance;
        public int RareBalance;

        public Shared.Meta.Currencies ToCurrencies()
        {
            return new Shared.Meta.Currencies(HardBalance, SoftBalance, UncomBalance, RareBalance);
        }
    }
}
