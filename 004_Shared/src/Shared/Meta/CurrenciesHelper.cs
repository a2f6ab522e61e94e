/*
 * Reads a currency bundle in a fixed priority order (hard, soft, uncommon, rare). It uses that
 * order to pick the single value to show and the icon tag, and it lists the bundle's nonzero
 * amounts together with their inventory item data.
 */
using System.Collections.Generic;
using Shared.CommonData;

namespace Shared.Meta
{
	public static class CurrenciesHelper
	{
		private const string HARD_ICON_TEXT_TAG = "hard_currency";
		private const string SOFT_ICON_TEXT_TAG = "soft_currency";
		private const string UNCOM_ICON_TEXT_TAG = "uncom_currency";
		private const string RARE_ICON_TEXT_TAG = "rare_currency";
		
		/// <summary>
		/// Returns the first positive amount in priority order, so a bundle with 10 hard and 50
		/// soft gives 10. It returns 0 when no amount is positive.
		/// </summary>
		public static int GetValue(this ICurrencies currencies)
		{
			if (currencies.HardValue > 0)
				return currencies.HardValue;
			if (currencies.SoftValue > 0)
				return currencies.SoftValue;
			if (currencies.UncomValue > 0)
				return currencies.UncomValue;
			if (currencies.RareValue > 0)
				return currencies.RareValue;
			return 0;
		}

		/// <summary>
		/// The price as the shop writes it: the value of GetValue and the currency's icon tag
		/// (TextMesh Pro's sprite tag), the icon before the value, or after it with iconAfter; the
		/// value coloured when colorHex ("FFFFFF") is given.
		/// </summary>
		public static string GetPriceLabel(this ICurrencies currencies, bool iconAfter = false, string colorHex = null)
		{
			string value = GetValue(currencies).ToString();
			if (!string.IsNullOrEmpty(colorHex))
				value = "<color=#" + colorHex + ">" + value + "</color>";
			string icon = "<sprite name=\"" + GetIconTextTag(currencies) + "\">";
			return iconAfter ? value + " " + icon : icon + " " + value;
		}

		/// <summary>
		/// A null bundle gets the hard tag, and a bundle with no positive amount gets the soft tag.
		/// </summary>
		public static string GetIconTextTag(ICurrencies currencies)
		{
			if (currencies == null)
				return HARD_ICON_TEXT_TAG;
			if (currencies.HardValue > 0)
				return HARD_ICON_TEXT_TAG;
			if (currencies.SoftValue > 0)
				return SOFT_ICON_TEXT_TAG;
			if (currencies.UncomValue > 0)
				return UNCOM_ICON_TEXT_TAG;
			if (currencies.RareValue > 0)
				return RARE_ICON_TEXT_TAG;
			return SOFT_ICON_TEXT_TAG;
		}

		/// <summary>
		/// Lazily yields up to four pairs in priority order. It skips a currency whose item
		/// description is missing or whose amount is zero, but a negative amount is still yielded.
		/// </summary>
		public static IEnumerable<KeyValuePair<ICurrencyItemData, int>> EnumerateItems(ICurrencies currencies, IInventoryDescriptions inventoryDescriptions)
		{
			var hardItemAndCount = GetItemAndCount(currencies.HardValue, CurrencyItemType.Hard, inventoryDescriptions);
			if (hardItemAndCount.Key != null && hardItemAndCount.Value != 0)
				yield return hardItemAndCount;

			var softItemAndCount = GetItemAndCount(currencies.SoftValue, CurrencyItemType.Soft, inventoryDescriptions);
			if (softItemAndCount.Key != null && softItemAndCount.Value != 0)
				yield return softItemAndCount;

			var uncomItemAndCount = GetItemAndCount(currencies.UncomValue, CurrencyItemType.Uncom, inventoryDescriptions);
			if (uncomItemAndCount.Key != null && uncomItemAndCount.Value != 0)
				yield return uncomItemAndCount;

			var rareItemAndCount = GetItemAndCount(currencies.RareValue, CurrencyItemType.Rare, inventoryDescriptions);
			if (rareItemAndCount.Key != null && rareItemAndCount.Value != 0)
				yield return rareItemAndCount;
		}

		/// <summary>
		/// When inventoryDescriptions has no item for the type, returns (null, 0), which makes the
		/// caller skip that currency.
		/// </summary>
		private static KeyValuePair<ICurrencyItemData, int> GetItemAndCount(int currencyValue, CurrencyItemType currencyType, IInventoryDescriptions inventoryDescriptions)
		{
			var item = inventoryDescriptions.GetCurrencyItemData(currencyType);
			if (item != null)
				return new KeyValuePair<ICurrencyItemData, int>(item, currencyValue);
			else
				return new KeyValuePair<ICurrencyItemData, int>(null, 0);
		}
	}
}
