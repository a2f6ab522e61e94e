/*
 * The item mall's window (MainMenuItemMallScreen's): its resources section (the store's resource
 * packs from the player's products data, GUIItemMallResourcesSectionController) and the button of
 * the subscription offer. A pack's buy and the subscription button are handed on (OnBuyProduct,
 * OnSubscriptionClicked); the packs are drawn again when the products change.
 */
using System;
using Shared.Meta;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIItemMallScreenController : BaseWindowController
    {
        /// <summary>
        /// Both actions default to no-ops, so they can be invoked without null checks.
        /// </summary>
        public Action<ItemMall.InventoryItem> OnBuyProduct = product => { };
        public Action OnSubscriptionClicked = () => { };

        private readonly IPlayerData _playerData;
        /// <summary>
        /// Made on each show over the view's section and released on hide.
        /// </summary>
        private GUIItemMallResourcesSectionController _resources;

        public GUIItemMallScreenController(IPlayerData playerData)
            : base(null, UISystem.Constants.WindowType.GUI_item_mall_screen)
        {
            _playerData = playerData;
        }

        private GUIItemMallScreenView LocalView
        {
            get { return View as GUIItemMallScreenView; }
        }

        /// <summary>
        /// The section is created before binding because HandleProductsChanged writes into it; the
        /// true argument is passed to Bind with the handler.
        /// </summary>
        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            _resources = new GUIItemMallResourcesSectionController(LocalView.ResourcesSection);
            _resources.OnBuyClicked = product => OnBuyProduct(product);
            LocalView.BtnSubscription.Command.Clicked += HandleSubscriptionClick;
            _playerData.ProductsData.Bind(HandleProductsChanged, true);
        }

        /// <summary>
        /// Detaching comes before Release so no products change reaches a released section; the
        /// field is then nulled until the next show.
        /// </summary>
        public override void OnWindowWillHide()
        {
            _playerData.ProductsData.Detach(HandleProductsChanged);
            LocalView.BtnSubscription.Command.Clicked -= HandleSubscriptionClick;
            _resources.Release();
            _resources = null;
            base.OnWindowWillHide();
        }

        private void HandleProductsChanged(ItemMall.StructuredProducts products)
        {
            // Null products pass null on to the section instead of failing here.
            _resources.SetProducts(products != null ? products.InventoryItems : null);
        }

        private void HandleSubscriptionClick(View sender)
        {
            OnSubscriptionClicked();
        }
    }

    /// <summary>
    /// The window's view: the resources section part that the section controller is built over, and
    /// the subscription button.
    /// </summary>
    public class GUIItemMallScreenView : View
    {
        [SerializeField]
        GUIItemMallResourcesSectionView _resourcesSection;
        [SerializeField]
        UIButtonView _btnSubscription;

        public GUIItemMallResourcesSectionView ResourcesSection { get { return _resourcesSection; } }
        public UIButtonView BtnSubscription { get { return _btnSubscription; } }
    }
}
