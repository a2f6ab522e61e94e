/*
 * The design data of inventory items: the item that stands for each currency.
 */
namespace Shared.CommonData
{
	public interface IInventoryDescriptions
	{
		/// <summary>
		/// The item for the currency, or null when the design data has none.
		/// </summary>
		ICurrencyItemData GetCurrencyItemData(CurrencyItemType type);
	}
}
