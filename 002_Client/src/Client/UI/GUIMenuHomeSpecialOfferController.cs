/*
 * Drives the home-screen special offer widget. On show it takes the first offer from the player's
 * offer list, hooks up the offer button, and starts a countdown to that offer's expiry that writes
 * into the view's timer label. On hide it unhooks the button and stops the timer. A click builds a
 * separate special offer window controller with the same offer and services and shows it on the
 * blocker layer.
 */
using Client.CoreLoop;
using Services.Billing;
using Services.Statistic;
using UISystem;

namespace Client.UI
{
    public class GUIMenuHomeSpecialOfferController : BaseWindowController
    {
        private GUIMenuHomeSpecialOfferView _localView;
        /// <summary>
        /// Casts the base View on first use and caches the result. The constructor already stores
        /// the view it was given, so the cast runs only if that view was null.
        /// </summary>
        private GUIMenuHomeSpecialOfferView localView
        {
            get
            {
                if (_localView == null)
                    _localView = View as GUIMenuHomeSpecialOfferView;

                return _localView;
            }
        }

        private IPlayerData _playerData;
        private IBillingManager _billingManager;
        private IStatisticProvider _statisticProvider;
        private IOfferData _targetOffer;

        private TimerLabelWidget _timeLabelWidget;

        public GUIMenuHomeSpecialOfferController(IPlayerData playerData, IBillingManager billing, IStatisticProvider statistics, GUIMenuHomeSpecialOfferView targetView) :
            base(null, UISystem.Constants.WindowType.GUI_offer_widget)
        {
            _localView = targetView;
            View = localView;
            _playerData = playerData;
            _billingManager = billing;
            _statisticProvider = statistics;

            _timeLabelWidget = new TimerLabelWidget();
        }
        
        

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            
            // Only the first offer is used; the loop exits after one item.
            foreach (var offer in _playerData.Offers.Get().Offers)
            {
                _targetOffer = offer;
                break;
            }

            localView.specialOfferBtn.Command.Clicked += OnOfferClick;

            // The callback ignores the lessThanDay flag and writes the formatted time straight
            // into the label.
            _timeLabelWidget.Activate(_playerData.ServerTimeDelta, _targetOffer.ExpireDate,
                (string time, bool lessThanDay) => { localView.specialOfferTimer.text = time; });
        }

        public override void OnWindowDidHide()
        {
            localView.specialOfferBtn.Command.Clicked -= OnOfferClick;

            _timeLabelWidget.Disable();

            base.OnWindowDidHide();
        }

        private void OnOfferClick(View view)
        {
            GUISpecialOfferController controller = new GUISpecialOfferController(
                _targetOffer,
                _playerData.ServerTimeDelta,
                _billingManager,
                _playerData.Offers,
                _statisticProvider);
            
            WindowsPool.Instance.ShowWindow(controller, UISystem.Constants.WindowsLayer.Blocker);
        }
    }
}
