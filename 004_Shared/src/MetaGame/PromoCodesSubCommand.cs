/*
 * Byte codes for promo code requests; max comes last, so its value is 2.
 */
namespace MetaGame
{
	public enum PromoCodesSubCommand : byte
	{
		Undefined,
		Activate,
		max
	}
}
