/*
 * The item mall's resources section: the store's inventory items for sale (the resource packs,
 * e.g. mission tokens), each a slot with its name and price and a buy button; a buy asks for the
 * product (OnBuyClicked). The section is part of the item mall window's view (made with it).
 */
using System;
using Shared.Meta;
using TMPro;
using UISystem;
using UnityEngine;

namespace Client.UI {
    public class GUIItemMallResourcesSectionController : GUIItemMallSectionController {
        GUIItemMallResourcesSectionView _localView;
        ItemMall.InventoryItem[] _products = new ItemMall.InventoryItem[0];

        public Action<ItemMall.InventoryItem> OnBuyClicked = product => { };

        public GUIItemMallResourcesSectionController (View localView) : base(UISystem.Constants.WindowType.ResourcesSection) {
            _localView = localView as GUIItemMallResourcesSectionView;
            View = _localView;
        }

        GUIItemMallResourcesSectionView localView {
            get {
                if (_localView == null) {
                    _localView = View as GUIItemMallResourcesSectionView;
                }
                return _localView;
            }
        }

        /// <summary>
        /// The products shown, a slot each (slots beyond them hidden, products beyond the slots
        /// left out).
        /// </summary>
        public void SetProducts(ItemMall.InventoryItem[] products) {
            _products = products ?? new ItemMall.InventoryItem[0];
            GUIItemMallResourceSlotView[] slots = localView.Slots;
            for (int i = 0; i < slots.Length; i++) {
                slots[i].Command.Clicked -= HandleBuyClick;
                bool used = i < _products.Length;
                slots[i].gameObject.SetActive(used);
                if (!used) {
                    continue;
                }
                ItemMall.InventoryItem product = _products[i];
                string price = product.Prices != null && product.Prices.Length > 0 ? product.Prices[0].GetPriceLabel() : string.Empty;
                slots[i].Setup(I2.Loc.ScriptLocalization.Get("item_mall/item_" + product.ItemId + "_name"), price);
                slots[i].Command.Clicked += HandleBuyClick;
            }
        }

        /// <summary>The slots stop asking for products.</summary>
        public void Release() {
            foreach (GUIItemMallResourceSlotView slot in localView.Slots) {
                slot.Command.Clicked -= HandleBuyClick;
            }
        }

        void HandleBuyClick(View sender) {
            int index = Array.IndexOf(localView.Slots, sender as GUIItemMallResourceSlotView);
            if (index >= 0 && index < _products.Length) {
                OnBuyClicked(_products[index]);
            }
        }
    }

    public class GUIItemMallResourcesSectionView : View {
        [SerializeField]
        GUIItemMallResourceSlotView[] _slots;

        public GUIItemMallResourceSlotView[] Slots { get { return _slots; } }
    }

    /// <summary>One product of the resources section: its name, its price; touching it buys it.</summary>
    public class GUIItemMallResourceSlotView : UIButtonView {
        [SerializeField]
        TextMeshProUGUI _lblName;
        [SerializeField]
        TextMeshProUGUI _lblPrice;

        public void Setup(string name, string price) {
            _lblName.text = name;
            _lblPrice.text = price;
        }
    }
}
