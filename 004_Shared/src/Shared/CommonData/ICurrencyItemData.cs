/*
 * The inventory item that stands for a currency.
 */
namespace Shared.CommonData
{
	public interface ICurrencyItemData : IItemData
	{
		CurrencyItemType CurrencyType { get; }
	}
}
