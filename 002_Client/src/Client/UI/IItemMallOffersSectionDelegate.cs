/*
 * Offers section delegate that stands alone, without the shared section base. Its purchase alert
 * is keyed by a long product Id.
 */
namespace Client.UI
{
	public interface IItemMallOffersSectionDelegate
	{
        void ShowPurchaseAlert(long productId);
	}
}
