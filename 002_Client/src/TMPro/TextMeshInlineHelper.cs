/*
 * Builds TextMesh Pro rich-text strings: sprite tags for platform and currency icons, and player
 * names or text prefixed with a subscription sprite and tinted by account type. Callers
 * concatenate the returned tags into text shown by a TextMesh Pro component.
 */
using Shared;
using CommonData = Shared.CommonData;

namespace TMPro
{
	public static class TextMeshInlineHelper
	{
		/// <summary>
		/// Each constant is a TextMesh Pro sprite tag naming a sprite to draw inline in the text.
		/// </summary>
		public const string GAMECENTER = "<sprite=gamecenter>";

		public const string FACEBOOK = "<sprite=facebook>";

		public const string GOOGLEPLAY = "<sprite=googleplay>";

		public const string RARE_CURRENCY = "<sprite=rare_currency>";

		public const string HARD_CURRENCY = "<sprite=hard_currency>";

		public const string SOFT_CURRENCY = "<sprite=soft_currency>";

		public const string UNCOM_CURRENCY = "<sprite=uncom_currency>";

		public const string POWDER_CURRENCY = "<sprite=dust_currency>";

		/// <summary>
		/// Subscription accounts get the subscription_1 sprite and a warm tint, and every other
		/// type gets a light blue tint. The nick is inserted unescaped, so any tags inside it are
		/// parsed too.
		/// </summary>
		public static string PlayerNickWithColoredStatus(string nick, CommonData.AccountType type)
		{
			if (type == CommonData.AccountType.Subscription)
			{
				return string.Format("<sprite=subscription_1><color=#fff5d7>{0}</color>", nick);
			}
			return string.Format("<color=#e2f4ff>{0}</color>", nick);
		}

		public static string PlayerNickWithStatus(string nick, CommonData.AccountType type)
		{
			if (type == CommonData.AccountType.Subscription)
			{
				return string.Format("<sprite=subscription_1>{0}", nick);
			}
			return nick;
		}

		public static string PremiumPrefixedText(string text, bool isPremium)
		{
			if (isPremium)
			{
				return string.Format("<sprite=subscription_1>{0}", text);
			}
			return text;
		}

		/// <summary>
		/// Unlisted types yield an empty string rather than null.
		/// </summary>
		public static string GetCurrencyImageFormat(CommonData.CurrencyItemType type)
		{
			string result = null;
			switch (type)
			{
			case CommonData.CurrencyItemType.SoftCurrency:
				result = SOFT_CURRENCY;
				break;
			case CommonData.CurrencyItemType.HardCurrency:
				result = HARD_CURRENCY;
				break;
			case CommonData.CurrencyItemType.Purple:
				result = UNCOM_CURRENCY;
				break;
			case CommonData.CurrencyItemType.Sprinkle:
				result = RARE_CURRENCY;
				break;
			case CommonData.CurrencyItemType.Ingredient:
				result = POWDER_CURRENCY;
				break;
			default:
				result = string.Empty;
				break;
			}
			return result;
		}
	}
}
