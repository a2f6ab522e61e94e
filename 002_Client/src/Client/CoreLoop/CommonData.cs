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
    }
}
