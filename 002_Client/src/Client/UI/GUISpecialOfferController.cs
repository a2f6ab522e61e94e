/*
 * Controller for the special offer popup. When the window shows, it fills in the timer, prices and
 * banner, listens for button clicks and for changes to the list of live offers, and sends a
 * statistics event marking the view. When it hides, it undoes these subscriptions and cancels
 * banner loads that are still pending. A buy click sends a click event, buys the in-app product
 * through the billing manager, asks the meta server to accept the offer and then to send all
 * products, and closes the window once that last reply arrives.
 */
using IO.Swagger.Model;
using JetBrains.Annotations;
using Shared.CommonData;
using Shared.Protocol.Offers;
using System.Collections.Generic;
using System;
using WWWLoading;
using UnityEngine;
using UISystem;
using Client.CoreLoop;
using Client.Network;
using Services.Billing;
using Meta.Client.Network;
using MetaGame;
namespace Client.UI
{
    public class GUISpecialOfferController : BaseWindowController, INetworkResponseListener, IBackActionHandler
    {
        private IOfferData _offerData;
        private Services.Statistic.IStatisticProvider _statistics;
        private IReadOnlyBindType<TimeSpan> _serverTimeOffset;
        private IBillingManager _billingManager;
        /// <summary>
        /// Bindable list of all live offers. It is watched while the window is shown, so the window
        /// closes when its own offer disappears from the list.
        /// </summary>
        private IReadOnlyBindType<ISpecialOffersData> _allOffersContainer;
        /// <summary>
        /// Holds the result of the lazy cast in localView and stays null until the property is
        /// first read.
        /// </summary>
        private GUISpecialOfferView _localView;
        /// <summary>
        /// Banner sprite cache. It is pruned on each show to the banners of current offers, and its
        /// memory part is cleared on hide.
        /// </summary>
        private DataCache _dataCache;
        /// <summary>
        /// Banner loads that had not finished when started, kept so OnWindowDidHide can cancel
        /// them. The list is created on the first banner request.
        /// </summary>
        private List<CancellableObjectLoadOperation<Sprite>> _loadAsyncSprites;

        public GUISpecialOfferController(IOfferData offerData, IReadOnlyBindType<TimeSpan> serverTimeOffset, IBillingManager billingManager, IReadOnlyBindType<ISpecialOffersData> allOffersContainer, Services.Statistic.IStatisticProvider statisticProvider) : base(null, UISystem.Constants.WindowType.GUI_special_offer_window)
        {
            _offerData = offerData;
            _statistics = statisticProvider;
            _serverTimeOffset = serverTimeOffset;
            _billingManager = billingManager;
            _allOffersContainer = allOffersContainer;
            _dataCache = new DataCache("SpecialOffer");
        }

        /// <summary>
        /// The back action follows the close path, so it also calls ConfirmShow before hiding.
        /// </summary>
        bool IBackActionHandler.HandleBackAction()
        {
            OnCloseClick(null);
            return true;
        }

        private GUISpecialOfferView localView
        {
            get
            {
                // View must be a GUISpecialOfferView; otherwise the cast gives null.
                if (_localView == null)
                {
                    _localView = View as GUISpecialOfferView;
                }

                return _localView;
            }
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();

            // ExpireDate is Unix time. The timer gets it as a DateTime together with the server
            // offset binding.
            localView.offerTimer.SetDate(Shared.UnixTime.UnixTimeToDateTime(_offerData.ExpireDate), _serverTimeOffset);

            // The buttons are re-enabled on every show because OnBuyInApp disables them while a
            // purchase is being accepted.
            localView.closeButton.Enable = true;
            localView.buyButton.Enable = true;

            // These are paired with the removals in OnWindowDidHide, so repeated show and hide
            // cycles keep one handler each.
            localView.closeButton.Command.Clicked += OnCloseClick;
            localView.buyButton.Command.Clicked += OnBuyClick;

            // The spinner stays up and the banner hidden until OnSpriteLoaded succeeds. With no
            // banner URL, that state remains.
            localView.spinner.SetActive(true);
            localView.offerBanner.gameObject.SetActive(false);

            // Without a matching billing product, both labels show dashes instead of prices.
            var product = _billingManager.GetProductById(_offerData.InAppProductId);
            if (product != null)
            {
                localView.currentValue.text = product.GetValidPriceText();
                // The second label shows the product price multiplied by 10.
                localView.previousValue.text = product.GetMultipliedPriceText(10f);
            }
            else
            {
                localView.currentValue.text = "--";
                localView.previousValue.text = "---";
            }

            // Keeps cache entries only for banners of offers still listed, so stale banners are
            // dropped before this one loads.
            var offersList = _allOffersContainer.Get().Offers;
            var activeOffersBannersList = new List<string>();
            foreach (var offer in offersList)
            {
                activeOffersBannersList.Add(offer.Banner);
            }
            _dataCache.RemoveFromCacheUnusedData(activeOffersBannersList);

            if (!string.IsNullOrEmpty(_offerData.Banner))
            {
                if (_loadAsyncSprites == null)
                {
                    _loadAsyncSprites = new List<CancellableObjectLoadOperation<Sprite>>();
                }
                List<string> urlSet = new List<string> { _offerData.Banner };
                // A load that finishes at once is not tracked; only pending loads are kept for
                // cancellation.
                var res = DataLoader.LoadAsync<Sprite>(_dataCache, urlSet, OnSpriteLoaded);
                if (!res.isDone)
                {
                    _loadAsyncSprites.Add(res);
                }
            }
            // This subscription is removed again in OnWindowDidHide.
            _allOffersContainer.Bind(OnOffersChange, true);
            // IsClick false marks this event as a view of the offer. OnBuyClick sends the same
            // event with IsClick true.
            var evnt = new SpecialOfferEvent
            {
                CurrentLanguage = LocalizationController.CurrentLanguage,
                InAppProductId = _offerData.InAppProductId,
                ProductTag = (_offerData.Product == null) ? null : _offerData.Product.Name,
                IsClick = false
            };
            _statistics.CommonStatistic.SendEvent(evnt, Services.Statistic.StatisticExtraDataFlags.PlayerId |
                                                        Services.Statistic.StatisticExtraDataFlags.PlayerName | Services.Statistic.StatisticExtraDataFlags.PlayerLevel |
                                                        Services.Statistic.StatisticExtraDataFlags.SessionOrderId);

        }

        public override void OnWindowDidHide()
        {
            localView.closeButton.Command.Clicked -= OnCloseClick;
            localView.buyButton.Command.Clicked -= OnBuyClick;
            _allOffersContainer.Detach(OnOffersChange);
            _dataCache.ClearMemoryCache();
            if ((_loadAsyncSprites != null) && (_loadAsyncSprites.Count > 0))
            {
                // Pending banner loads are cancelled and the list emptied, so nothing carries over
                // into the next show.
                for (int i = 0; i < _loadAsyncSprites.Count; i++)
                {
                    _loadAsyncSprites[i].Cancel();
                }
                _loadAsyncSprites.Clear();
            }
            base.OnWindowDidHide();
        }

        public override string GetPathToView()
        {
            return "Assets/_DATA/GUI/windows/Popup/SpecialOffer/GUI_special_offer_window.prefab";
        }

        /// <summary>
        /// Closes the window once its offer ID is missing from the updated list. For example, a
        /// list with offers 3 and 5 hides the window for offer 4.
        /// </summary>
        private void OnOffersChange(ISpecialOffersData offers)
        {
            foreach (var item in offers.Offers)
            {
                if (item.OfferId == _offerData.OfferId)
                {
                    return;
                }
            }

            WindowsPool.Instance.HideWindow(this);
        }

        /// <summary>
        /// ConfirmShow runs on every exit through the window's controls: close, back and buy.
        /// </summary>
        private void OnCloseClick(View view)
        {
            _offerData.ConfirmShow();
            WindowsPool.Instance.HideWindow(this);
        }

        private void OnBuyClick(View view)
        {
            var evnt = new SpecialOfferEvent
            {
                CurrentLanguage = LocalizationController.CurrentLanguage,
                InAppProductId = _offerData.InAppProductId,
                ProductTag = (_offerData.Product == null) ? null : _offerData.Product.Name,
                IsClick = true
            };
            _statistics.CommonStatistic.SendEvent(evnt, Services.Statistic.StatisticExtraDataFlags.PlayerId |
                                                        Services.Statistic.StatisticExtraDataFlags.PlayerName | Services.Statistic.StatisticExtraDataFlags.PlayerLevel |
                                                        Services.Statistic.StatisticExtraDataFlags.SessionOrderId);

            _offerData.ConfirmShow();
            // A non-empty in-app product ID selects the billing path.
            if (!string.IsNullOrEmpty(_offerData.InAppProductId))
            {
                BuyInApp();
            }
            else
            {
                BuyProduct();
            }
        }

        private void BuyInApp()
        {
            // A missing billing manager only logs an error; the window stays open with its buttons
            // enabled.
            if (_billingManager == null)
            {
                Log.e("Created offer window with inapp product, without billing.");
                return;
            }
            _billingManager.BuyProduct(_offerData.InAppProductId, OnBuyInApp);
        }

        /// <summary>
        /// When isSuccess is false nothing changes, and the buttons stay usable.
        /// </summary>
        private void OnBuyInApp(bool isSuccess, string answer)
        {
            if (isSuccess)
            {
                AcceptOfferRequest offerRequest = new AcceptOfferRequest();
                offerRequest.OfferId = _offerData.OfferId;
                var reqMessage = NetworkLayer.Instance.MetaNetwork.SendQuery(MetaCommand.ACCEPT_SPECIAL_OFFER, 1, offerRequest, this);
                reqMessage.ResponseHandler(OnOfferAccept);
                // The buttons stay disabled until the server answers. OnOfferAccept re-enables
                // them on failure; otherwise the window hides after the product refresh.
                localView.closeButton.Enable = false;
                localView.buyButton.Enable = false;
            }
        }

        private void BuyProduct()
        {
            Log.e("Not implemented!");
        }

        private void OnOfferAccept(ClientMessage message)
        {
            // After acceptance the product list is requested again, and its reply closes the
            // window.
            if (message.IsOk)
            {
                var reqMessage = NetworkLayer.Instance.MetaNetwork.SendQuery(MetaCommand.PLAYER_GET_VERY_ALL_PRODUCT, 1, null, this);
                reqMessage.ResponseHandler(OnGetAllProducts);
            }
            else
            {
                localView.closeButton.Enable = true;
                localView.buyButton.Enable = true;
            }
        }

        private void OnGetAllProducts(ClientMessage message)
        {
            // Closes the window whatever the reply contains.
            WindowsPool.Instance.HideWindow(this);
        }

        private void OnSpriteLoaded(CancellableObjectLoadOperation<Sprite> operation, string originalUrl, string url, Sprite data, object userState, string error)
        {
            // The operation is removed first, so even a failed load leaves the pending list.
            // Remove does nothing for a load that finished at once and was never added.
            _loadAsyncSprites.Remove(operation);
            if (!string.IsNullOrEmpty(error))
            {
                // On error the spinner keeps running and ConfirmLoad is not called.
                Log.e("Can't load file by url " + url);
                return;
            }
            localView.spinner.SetActive(false);
            localView.offerBanner.gameObject.SetActive(true);
            localView.offerBanner.sprite = data;
            _offerData.ConfirmLoad();
        }
    }
}
