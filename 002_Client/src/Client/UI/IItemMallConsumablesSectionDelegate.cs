/*
 * Consumables section delegate. It adds a purchase alert, a purchased check and a bindable server
 * time to the shared section calls.
 */
using Shared.Meta.ItemMall;
using Client.Core;
using System;

namespace Client.UI
{
    public interface IItemMallConsumablesSectionDelegate : IItemMallSectionDelegate
    {
        void ShowPurchaseAlert(LayoutScreenSectionProduct product);
        bool IsProductPurchased(LayoutScreenSectionProduct product);
        IReadOnlyBindType<TimeSpan> GetServerTime();
    }
}
