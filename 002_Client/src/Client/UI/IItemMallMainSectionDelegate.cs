/*
 * Main section delegate. It routes hero, skin and inventory promo clicks, shows purchase alerts,
 * checks purchases and exposes server time as a bindable TimeSpan.
 */
using Client.CoreLoop;
using Shared.CommonData;
using Shared.Meta;
using Shared.Meta.ItemMall;
using System;
using Client.Core;

namespace Client.UI
{
	public interface IItemMallMainSectionDelegate : IItemMallSectionDelegate
	{
		/// <summary>
		/// This method takes an int hero Id, while the promo handlers below take short.
		/// </summary>
		UnitDescription GetHeroDesciption(int heroID);	

		void HandleHeroPromoClick(short heroID);
		void HandleSkinPromoClick(short heroID, short skinID);
		void HandleInventoryItemPromoClick(short productID);

		void ShowPurchaseAlert(LayoutScreenSectionProduct product);
        bool IsProductPurchased(LayoutScreenSectionProduct product);
        IReadOnlyBindType<TimeSpan> GetServerTime();
	}
}
