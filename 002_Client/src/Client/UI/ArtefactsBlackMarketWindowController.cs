/*
 * Runs the black market window. On show it wires the view callbacks, binds five player data
 * sources and takes a snapshot of each. It then builds the slot view data, the reroll price and
 * the countdown, and schedules one timed call that asks the commands provider for fresh market
 * data once the reroll time has passed. Each bind callback stores its new value and rebuilds what
 * depends on it, and a market update also reschedules the timed call. On hide, the scheduled
 * calls, view callbacks and binds are all released. Slot clicks lead to a buy window, a
 * subscription section or a sold-out alert, depending on the slot's state.
 */
using System;
using System.Collections.Generic;
using Client.CoreLoop;
using Client.Core;
using UISystem;
using FeaturesNotification;
using I2.Loc;
using Services.Billing;
using Shared;
using Shared.CommonData;
using Shared.Meta;
using static Shared.Meta.ItemMall;
using Shared.Protocol.PlayerContext;
using UnityEngine;
using AccountType = Shared.CommonData.AccountType;
using TimeSpan = System.TimeSpan;

namespace Client.UI
{
    public class ArtefactsBlackMarketWindowController : BaseWindowController
    {
        /// <summary>
        /// Bind sources taken from IPlayerData in the constructor; they are attached on show and
        /// detached on hide.
        /// </summary>
        private readonly IReadOnlyBindType<IArtefactsData> _userArtefactsBind;
        private readonly IReadOnlyBindType<IArtefactMarketSlots> _blackMartetBind;
        private readonly IReadOnlyBindType<StructuredProducts> _itemMallProductsBind;
        private readonly IReadOnlyBindType<TimeSpan> _serverTimeDeltaBind;
        private readonly IReadOnlyBindType<CommonData> _playerCommonDataBind;
        private readonly IFeatureAvailabilityNotifier _featureNotifier;

        /// <summary>
        /// Latest values, filled on show and by each bind callback. Only the first three are
        /// cleared on hide; OnWindowWillShow reads all five again anyway.
        /// </summary>
        private IArtefactsData _userArtefactsData;
        private IArtefactMarketSlots _blackMartetData;
        private StructuredProducts _itemMallProductsData;
        private TimeSpan _serverTimeDelta;
        private CommonData _playerCommonData;
        private IPlayerData _playerData;
        private IBillingManager _billingManager;

        /// <summary>
        /// A single list is reused: it is cleared on each rebuild and handed to the view, which
        /// sorts it in place.
        /// </summary>
        private readonly List<BlackMarketSlotViewData> _slotsData = new List<BlackMarketSlotViewData>();
        private IBlackMarketCommandsProvider _blackMarketCommandsProvider;

        public ArtefactsBlackMarketWindowController(IPlayerData playerData, IFeatureAvailabilityNotifier featureNotifier, IBlackMarketCommandsProvider blackMarketCommandsProvider, IBillingManager billingManager) : base(null, UISystem.Constants.WindowType.GUI_2_33_black_market_screen)
        {
            IsFullScreen = true;

            _userArtefactsBind = playerData.ArtefactsData;
            _blackMartetBind = playerData.BlackMarketData;
            _itemMallProductsBind = playerData.ProductsData;
            _serverTimeDeltaBind = playerData.ServerTimeDelta;
            _playerCommonDataBind = playerData.CommonData;
            _featureNotifier = featureNotifier;
            _blackMarketCommandsProvider = blackMarketCommandsProvider;
            _playerData = playerData;
            _billingManager = billingManager;
        }

        private ArtefactsBlackMarketWindowView _localView;
        /// <summary>
        /// Casts View lazily and caches the result; it is null if View is some other type.
        /// </summary>
        private ArtefactsBlackMarketWindowView localView
        {
            get
            {
                if (_localView == null)
                {
                    _localView = View as ArtefactsBlackMarketWindowView;
                }
                return _localView;
            }
        }

        #region WindowControllerCallbacks

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();

            localView.RerollCallback = OnTryReroll;
            localView.OnSlotClickCallback = OnSlotClick;
            localView.OnBtnHelpCallback = OnBtnHelp;
            // The starting values come from the Get calls below and are applied together through
            // one UpdateContent.
            _userArtefactsBind.Bind(OnPlayerArtefactsUpdate, false);
            _blackMartetBind.Bind(OnUpdateBlackMarket, false);
            _itemMallProductsBind.Bind(OnUpdateItemMall, false);
            _serverTimeDeltaBind.Bind(OnUpdateServerTimeDelta, false);
            _playerCommonDataBind.Bind(OnCommonDataUpdate, false);

            _userArtefactsData = _userArtefactsBind.Get();
            _blackMartetData = _blackMartetBind.Get();
            _itemMallProductsData = _itemMallProductsBind.Get();
            _serverTimeDelta = _serverTimeDeltaBind.Get();
            _playerCommonData = _playerCommonDataBind.Get();
            UpdateContent();

            // The reset call is scheduled on show and rescheduled when market data changes, so
            // the fresh NextRerollTime from an update moves it.
            SetResetTimer();
        }

        public override void OnWindowDidShow()
        {
            base.OnWindowDidShow();

            _featureNotifier.SetBlackMarketShown();
        }

        public override void OnWindowWillHide()
        {
            // Removes the reset call scheduled by SetResetTimer. localView.Clear then drops the
            // view's callbacks, so clicks after hiding reach nothing.
            Director.Instance.GlobalScheduler.UnscheduleAllByTarget(this);
            localView.Clear();

            _userArtefactsBind.Detach(OnPlayerArtefactsUpdate);
            _blackMartetBind.Detach(OnUpdateBlackMarket);
            _itemMallProductsBind.Detach(OnUpdateItemMall);
            _serverTimeDeltaBind.Detach(OnUpdateServerTimeDelta);
            _playerCommonDataBind.Detach(OnCommonDataUpdate);
            _userArtefactsData = null;
            _blackMartetData = null;
            _itemMallProductsData = null;

            base.OnWindowWillHide();
        }

        public override string GetPathToView()
        {
            return "Assets/_DATA/GUI/windows/2_33_black_market_screen/GUI_2_33_black_market_screen.prefab";
        }

        #endregion WindowControllerCallbacks

        #region UICallBacks

        private void OnBtnHelp()
        {
            BaseWindowController contr = new HelpInfoPopupController(ScriptLocalization.Get("artefacts_black_market_screen/help_title"), ScriptLocalization.Get("artefacts_black_market_screen/help_message"));
            WindowsPool.Instance.ShowWindow(contr, UISystem.Constants.WindowsLayer.High);
        }

        /// <summary>
        /// Uses the same price formula as SetPrice, but the label is rendered in white for the
        /// dialog. Unlike SetPrice it needs market data and ArtefactMarketReroll to be present.
        /// Confirming sends RerollBlackMarketCommand; closing does nothing.
        /// </summary>
        private void OnTryReroll()
        {
            Currencies rerollPrice = _itemMallProductsData.ArtefactMarketReroll.ComputePrice(_blackMartetData.CountOfRerolls, _blackMartetData.ConsecutiveMarketRestartMultiplier);
            var dialogController = GUIMessageAlertController.CreateDialogPopup(
                                                            ScriptLocalization.Get("artefacts_black_market_screen/reroll_alert_title"),
                                                            StringUtil.SafeFormat(ScriptLocalization.Get("artefacts_black_market_screen/reroll_alert_message"), rerollPrice.GetPriceLabel(false, "FFFFFF")),
                                                            ScriptLocalization.Get("common/buttons/confirm"),
                                                            ScriptLocalization.Get("common/buttons/close_button_text"),
                                                            () => _blackMarketCommandsProvider.RerollBlackMarketCommand(),
                                                            null
                                                            );
            WindowsPool.Instance.ShowWindow(dialogController, UISystem.Constants.WindowsLayer.Blocker);
        }

        /// <summary>
        /// The buy window is registered as a child controller. PremiumLocked opens the subscription
        /// section only when both the billing manager and the player data are set. Sold-out states
        /// and any state not listed show the sold-out alert.
        /// </summary>
        private void OnSlotClick(BlackMarketSlotViewData slotData)
        {
            switch (slotData.marketSlotState)
            {
                case BlackMarketSlotViewState.BaseAvalible:
                case BlackMarketSlotViewState.PremiumAvalible:
                    var buyWindow = new ArtefactsShardsBuyWindowController(slotData, _playerData, _blackMarketCommandsProvider);
                    RegisterChildController(buyWindow);
                    WindowsPool.Instance.ShowWindow(buyWindow, UISystem.Constants.WindowsLayer.High);
                    break;
                case BlackMarketSlotViewState.PremiumLocked:
                    if (_billingManager != null && _playerData != null) {
                        var subsController = new GUIItemMallSubscriptionSectionController(null, _billingManager, _playerData);
                        WindowsPool.Instance.ShowWindow(subsController, UISystem.Constants.WindowsLayer.System);
                    }
                    break;
                case BlackMarketSlotViewState.PremiumSoldOut:
                case BlackMarketSlotViewState.BaseSoldOut:
                default:
                    {
                        var alertController = GUIMessageAlertController.CreateAlert(ScriptLocalization.Get("warnings/black_market_slot_soldout_title"),
                               ScriptLocalization.Get("warnings/black_market_slot_soldout_message"),
                               ScriptLocalization.Get("common/buttons/close_button_text"),
                               null);
                        alertController.SwitchToSuccessLayout();
                        WindowsPool.Instance.ShowWindow(alertController, UISystem.Constants.WindowsLayer.Blocker);
                    }
                    break;
            }
        }

        #endregion UICallBacks

        #region UI methods

        /// <summary>
        /// Called by most bind updates, so slots, price and countdown are always rebuilt together.
        /// </summary>
        private void UpdateContent()
        {
            GenerateCardSlotsData();
            SetPrice();
            SetTimer();
        }

        /// <summary>
        /// If any input is missing, the previous price label is left as it was.
        /// </summary>
        private void SetPrice()
        {
            if (_blackMartetData == null || _itemMallProductsData == null || _itemMallProductsData.ArtefactMarketReroll == null)
            {
                return;
            }

            Currencies rerollPrice = _itemMallProductsData.ArtefactMarketReroll.ComputePrice(_blackMartetData.CountOfRerolls, _blackMartetData.ConsecutiveMarketRestartMultiplier);
            localView.SetPriceLabel(rerollPrice.GetPriceLabel(false, null));
        }

        /// <summary>
        /// Converts NextRerollTime from Unix time; the view then ticks the countdown itself.
        /// </summary>
        private void SetTimer()
        {
            if (_blackMartetData == null)
            {
                return;
            }
            localView.SetTimer(UnixTime.UnixTimeToDateTime(_blackMartetData.NextRerollTime), _serverTimeDelta);
        }

        /// <summary>
        /// The cast truncates toward zero, so the extra second makes the call land at or after the
        /// reset time. For example, 90.4 s to go becomes 90 + 1 = 91 s.
        /// </summary>
        private void SetResetTimer()
        {
            if (_blackMartetData == null)
            {
                return;
            }

            DateTime now = UnixTime.UnixTimeNowServer(_serverTimeDelta);
            TimeSpan timeToReset = UnixTime.UnixTimeToDateTime(_blackMartetData.NextRerollTime) - now;
            int timeSeconds = (int)timeToReset.TotalSeconds + 1;
            Director.Instance.GlobalScheduler.Schedule(new Action(TimeOutCallNewData), timeSeconds);
        }

        /// <summary>
        /// When there is no market or no slot list, an empty list is still sent so the view hides
        /// all cards. Otherwise common data, artefact data and product data must all be set.
        /// </summary>
        private void GenerateCardSlotsData()
        {
            _slotsData.Clear();

            if (_blackMartetData == null || _blackMartetData.Slots == null)
            {
                localView.SetSlotsData(_slotsData);
                return;
            }

            int playerLevel = _playerCommonData.PlayerLevel;
            AccountType accauntType = _playerCommonData.AccountType;
            var isSubscriptionEnabled = BillingManager.IsSubscriptionEnabled();

            foreach (IArtefactMarketSlot marketSlot in _blackMartetData.Slots)
            {
                // Because && binds tighter than ||, a slot is skipped when it has no shard
                // (ShardDescId 0), or when it is special and subscriptions are disabled.
                if (marketSlot.ShardDescId == 0 || marketSlot.IsSpecial && !isSubscriptionEnabled)
                {
                    continue;
                }

                // Chained lookups run from the slot's shard id to the artefact description, then
                // to the player's shard data and artefact, then to the item mall product for that
                // shard.
                IArtefactData artefactDescription = _userArtefactsData.ArtefactsDescriptions.GetDescriptionByShard(marketSlot.ShardDescId);
                var artefactShardData = _userArtefactsData.GetArtefactShardData(artefactDescription);
                Client.CoreLoop.IArtefact artefactData = _userArtefactsData.GetArtefact(artefactDescription.Id);
                var artefactShardProduct = _itemMallProductsData.FindArtefactShard(artefactShardData.Id);

                var slotData = new BlackMarketSlotViewData(playerLevel, artefactShardData, artefactDescription, artefactData, marketSlot, accauntType, artefactShardProduct, _blackMartetData.SlotPurchaseMultiplier);
                _slotsData.Add(slotData);
            }

            localView.SetSlotsData(_slotsData);
        }

        private void OnPlayerArtefactsUpdate(IArtefactsData userArtefactsData)
        {
            _userArtefactsData = userArtefactsData;
            UpdateContent();
        }

        /// <summary>
        /// Clearing all of this controller's scheduled calls before SetResetTimer leaves exactly
        /// one pending reset call, timed from the new NextRerollTime.
        /// </summary>
        private void OnUpdateBlackMarket(IArtefactMarketSlots blackMartetData)
        {
            _blackMartetData = blackMartetData;
            UpdateContent();
            Director.Instance.GlobalScheduler.UnscheduleAllByTarget(this);
            SetResetTimer();
        }

        private void OnUpdateItemMall(StructuredProducts structuredProducts)
        {
            _itemMallProductsData = structuredProducts;
            UpdateContent();
        }

        /// <summary>
        /// The server delta only affects the countdown, so slots and price are not rebuilt.
        /// </summary>
        private void OnUpdateServerTimeDelta(TimeSpan serverTimeDelta)
        {
            _serverTimeDelta = serverTimeDelta;
            SetTimer();
        }

        /// <summary>
        /// The old values are compared before they are overwritten, and a rebuild happens only when
        /// player level or account type changed, since those are the parts the slot data take. A
        /// previous snapshot must exist.
        /// </summary>
        private void OnCommonDataUpdate(CommonData commonData)
        {
            bool levelChanged = _playerCommonData.PlayerLevel != commonData.PlayerLevel || _playerCommonData.AccountType != commonData.AccountType;
            _playerCommonData = commonData;
            if (levelChanged)
                UpdateContent();
        }

        /// <summary>
        /// If the request brings new market data through the bind, OnUpdateBlackMarket schedules
        /// the next reset call.
        /// </summary>
        private void TimeOutCallNewData()
        {
            _blackMarketCommandsProvider.UpdateBlackMarketCommand();
        }
        #endregion UI methods
    }
}
