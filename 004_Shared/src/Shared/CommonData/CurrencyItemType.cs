/*
 * The currencies an inventory item can stand for. Hard and soft currency go by two names each.
 */
namespace Shared.CommonData
{
	public enum CurrencyItemType : byte
	{
		Hard,
		Soft,
		Uncom,
		Rare,
		Purple,
		Sprinkle,
		Ingredient,
		ArtefactToken,
		MISSION_TOKENS,
		HardCurrency = Hard,
		SoftCurrency = Soft,
	}
}
