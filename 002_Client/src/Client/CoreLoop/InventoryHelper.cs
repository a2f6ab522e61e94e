/*
 * How the UI shows a unit stat an item raises (an RpgParameter): its icon, its localized name and
 * its value (rates such as life steal or critical chance as a percent, the others as a number;
 * no plus sign: the stat rows' patterns, StatElementView's, add it); and the rewards a
 * RewardsResponse holds.
 */
using System.Collections.Generic;
using Shared.Meta;
using Shared.Protocol.Rewards;
using RpgParameter = Shared.Battle.Common.RpgParameter;

namespace Client.CoreLoop
{
	public static class InventoryHelper
	{
		private const string PARAM_ICON_PATH = "Assets/_CONTENT/GUI/Stats/{0}.png";
		private const string PARAM_NAME_KEY = "stats/{0}";

		public static string GetRPGParamIconPath(RpgParameter parameter)
		{
			return string.Format(PARAM_ICON_PATH, parameter);
		}

		public static string GetRPGParamName(RpgParameter parameter)
		{
			return I2.Loc.ScriptLocalization.Get(string.Format(PARAM_NAME_KEY, parameter));
		}

		public static string GetRPGParamValue(RpgParameter parameter, float value)
		{
			switch (parameter)
			{
				case RpgParameter.LifeSteal:
				case RpgParameter.SpellVamp:
				case RpgParameter.Tenacity:
				case RpgParameter.AttackSpeed:
				case RpgParameter.CriticalStrikeChance:
				case RpgParameter.CriticalStrikeDamage:
				case RpgParameter.CooldownReduction:
					return (value * 100f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "%";
				default:
					return value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The rewards, one a line: a currency (its subtype a RewardResourcesSubtype) as the shop
		/// writes a price, an inventory item as its count and name, experience as Constants'
		/// EXPERIENCE_REWARD_FORMAT.
		/// </summary>
		public static string GetRewardsText(RewardsResponse rewards)
		{
			var lines = new List<string>();
			foreach (RewardInfo[] part in new[] { rewards.BaseRewards, rewards.WinRewards, rewards.PlayerLevelUpRewards })
			{
				foreach (RewardInfo reward in part ?? new RewardInfo[0])
				{
					var resource = (RewardResourcesSubtype)reward.Subtype;
					switch (reward.Type)
					{
						case RewardType.Resources:
							lines.Add(new Currencies(resource == RewardResourcesSubtype.Hard ? reward.Value : 0, resource == RewardResourcesSubtype.Soft ? reward.Value : 0,
								resource == RewardResourcesSubtype.Uncom ? reward.Value : 0, resource == RewardResourcesSubtype.Rare ? reward.Value : 0).GetPriceLabel());
							break;
						case RewardType.InventoryItem:
							lines.Add(reward.Value + " " + I2.Loc.ScriptLocalization.Get("item_mall/item_" + reward.Subtype + "_name"));
							break;
						case RewardType.HeroExperience:
						case RewardType.PlayerExperience:
							lines.Add(string.Format(Constants.EXPERIENCE_REWARD_FORMAT, reward.Value));
							break;
					}
				}
			}
			return string.Join("\n", lines);
		}
	}
}
