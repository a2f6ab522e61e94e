/*
 * The player's common data as the game keeps it: name, account level and the balances of the
 * four currencies, as the meta server's PlayerContext.Common tells them.
 */
namespace Client.UI
{
	public class CommonData
	{
		public string PlayerName = string.Empty;
		public int PlayerLevel;
		public int HardBalance;
		public int SoftBalance;
		public int UncomBalance;
		public int RareBalance;

		public CommonData()
		{
		}

		public CommonData(Shared.Protocol.PlayerContext.Common common)
		{
			PlayerName = common.PlayerName ?? string.Empty;
			PlayerLevel = common.Level;
			HardBalance = common.HardBalance;
			SoftBalance = common.SoftBalance;
			UncomBalance = common.UncomBalance;
			RareBalance = common.RareBalance;
		}
	}
}
