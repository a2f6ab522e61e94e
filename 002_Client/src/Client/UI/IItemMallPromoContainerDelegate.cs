
/*
 * Fills a promo page for a given index and reacts when a page is shown.
 */
namespace Client.UI
{
	public interface IItemMallPromoContainerDelegate
	{
        void UpdatePageForIndex(GUIItemMallPromoPageView page, int pageIndex);
        void HandlePageView(GUIItemMallPromoPageView page);
	}
}
