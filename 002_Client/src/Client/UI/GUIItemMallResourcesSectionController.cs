using Shared.Meta.Perk;
using Shared.Meta.ItemMall;
using UISystem;
using Shared.Meta.Items;

namespace Client.UI {
    public class GUIItemMallResourcesSectionController : GUIItemMallSectionController {
        GUIItemMallResourcesSectionView _localView;

        public GUIItemMallResourcesSectionController (View localView) : base(Constants.WindowType.ResourcesSection) {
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
    }

    public class GUIItemMallResourcesSectionView : View {
    }
}
