/*
 * Adds equipment item, component and craft clicks to the hero info panel delegate. Crafting
 * reports its outcome later through a bool callback.
 */
using System;
using UISystem;
using FeaturesNotification;

namespace Client.UI
{
    public interface IEquipmentPanelDelegate : IHeroInfoPanelDelegate
    {
        void OnItemButtonClicked(int itemID);
        void OnComponentButtonClicked(int componentID);
        void OnCraftButtonClicked(int itemID, Action<bool> callback);
        IFeatureAvailabilityNotifier GetFeatureNotifier();
    }
}
