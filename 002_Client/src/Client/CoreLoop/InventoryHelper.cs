/*
 * How the UI shows a unit stat an item raises (an RpgParameter): its icon, its localized name and
 * its value (rates such as life steal or critical chance as a percent, the others as a whole
 * number with its sign).
 */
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
					return (value >= 0 ? "+" : "") + (value * 100f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "%";
				default:
					return (value >= 0 ? "+" : "") + value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
