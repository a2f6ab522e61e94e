/*
 * The player's common data as the meta server last sent it (its player context): name, level,
 * balance and account type.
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
