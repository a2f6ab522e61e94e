/*
 * The design data of inventory items: each item by its id, and the item that stands for each
 * currency.
 */
namespace Shared.CommonData
{
	public interface IInventoryDescriptions
	{
		/// <summary>
		/// The item for the currency, or null when the design data has none.
		/// </summary>
		ICurrencyItemData GetCurrencyItemData(CurrencyItemType type);

		/// <summary>
		/// Null when no item has the id.
		/// </summary>
		IItemData GetItemData(short id);
	}
}
