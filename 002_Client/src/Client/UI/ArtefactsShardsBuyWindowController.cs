/*
 * Shows one black-market artefact-shard slot and sends buy requests for it. On show it wires the
 * view's callbacks, subscribes to four player-data bindings, caches their current values and draws
 * the slot data it was built with. On hide it detaches the same handlers and clears the view. Any
 * binding update stores the new value and rebuilds the slot view data from all four caches; if the
 * rebuilt data no longer matches the same slot, the window closes itself. A purchase disables both
 * buy buttons until the command provider calls back.
 */
using System;
using Client.CoreLoop;
using Shared;
using Shared.CommonData;
using Shared.Meta;
using static Shared.Meta.ItemMall;
using Shared.Protocol.PlayerContext;
using UISystem;
using TimeSpan = System.TimeSpan;

namespace Client.UI
{
    public class ArtefactsShardsBuyWindowController : BaseWindowController
    {
        private readonly IReadOnlyBindType<IArtefactsData> _userArtefactsBind;
        private readonly IReadOnlyBindType<IArtefactMarketSlots> _blackMartetBind;
        private readonly IReadOnlyBindType<StructuredProducts> _itemMallProductsBind;
        private readonly IReadOnlyBindType <TimeSpan> _serverTimeDeltaBind;
        private readonly IReadOnlyBindType<CommonData> _playerCommonDataBind;

        private BlackMarketSlotViewData _slotData;
        private IArtefactsData _userArtefactsData;
        private IArtefactMarketSlots _blackMartetData;
        private StructuredProducts _itemMallProductsData;
        private CommonData _playerCommonData;

        private IBlackMarketCommandsProvider _blackMarketCommandsProvider;

        /// <summary>
        /// slotData is the starting snapshot; it stays on screen until an update rebuilds and
        /// replaces it.
        /// </summary>
        public ArtefactsShardsBuyWindowController(BlackMarketSlotViewData slotData, IPlayerData playerData, IBlackMarketCommandsProvider blackMarketCommandsProvider) 
            : base(null, UISystem.Constants.WindowType.GUI_2_34_artefact_shard_buy_window)
        {
            _userArtefactsBind = playerData.ArtefactsData;
            _blackMartetBind = playerData.BlackMarketData;
            _itemMallProductsBind = playerData.ProductsData;
            _serverTimeDeltaBind = playerData.ServerTimeDelta;
            _playerCommonDataBind = playerData.CommonData;
            _blackMarketCommandsProvider = blackMarketCommandsProvider;

            _slotData = slotData;
        }

        private ArtefactsShardsBuyWindowView _localView;

        /// <summary>
        /// Cast once from the base View and cached; it is null if the loaded view is of another
        /// type.
        /// </summary>
        private ArtefactsShardsBuyWindowView localView
        {
            get
            {
                if (_localView == null)
                {
                    _localView = View as ArtefactsShardsBuyWindowView;
                }
                return _localView;
            }
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            localView.OnCloseCallback = OnClose;
            localView.OnBuyOneCallback = OnBuyOne;
            localView.OnBuyAllCallback = OnBuyAll;

            _userArtefactsBind.Bind(OnPlayerArtefactsUpdate);
            _blackMartetBind.Bind(OnUpdateBlackMarket);
            _itemMallProductsBind.Bind(OnUpdateItemMall);
            _playerCommonDataBind.Bind(OnCommonDataUpdate);

            // All four values are cached because UpdateContent reads every one of them, whichever
            // binding fired.
            _userArtefactsData = _userArtefactsBind.Get();
            _blackMartetData = _blackMartetBind.Get();
            _itemMallProductsData = _itemMallProductsBind.Get();
            _playerCommonData = _playerCommonDataBind.Get();
            
            // The first draw uses the constructor's snapshot as is, without a rebuild.
            localView.SetData(_slotData);
        }

        public override void OnWindowWillHide()
        {
            base.OnWindowWillHide();
            
            // Detaching the same handlers passed to Bind stops a hidden window from redrawing or
            // closing on later updates.
            _userArtefactsBind.Detach(OnPlayerArtefactsUpdate);
            _blackMartetBind.Detach(OnUpdateBlackMarket);
            _itemMallProductsBind.Detach(OnUpdateItemMall);
            _playerCommonDataBind.Detach(OnCommonDataUpdate);

            _userArtefactsData = null;
            _blackMartetData = null;
            _itemMallProductsData = null;
            
            localView.Clear();
        }

        public override string GetPathToView()
        {
            return "Assets/_DATA/GUI/windows/2_34_artefact_shard_buy_window/GUI_2_34_artefact_shard_buy_window.prefab";
        }

        private void OnClose()
        {
            WindowsPool.Instance.HideWindow(this);
        }

        private void OnBuyOne()
        {
            Buy(1);
        }

        private void OnBuyAll()
        {
            // Buy-all sends one command for the slot's current maximum. For example, if that
            // maximum is 5, Buy(5) runs, and the view's buy-all label shows the same 5.
            Buy(_slotData.GetMaxAvalibleToPurchaseCount());
        }

        private void Buy(int count)
        {
            _blackMarketCommandsProvider.BuyShardsCommand(_slotData.blackMarketSlot.DescId, count, OnBuyCallback);
            // Buttons stay disabled until OnBuyCallback runs, so repeated clicks can't queue more
            // commands while one is pending.
            localView.SetBuyBtnsActive(false);
        }
        
        private void OnBuyCallback()
        {
            localView.SetBuyBtnsActive(true);
        }

        private void UpdateContent()
        {
            // The slot's DescId is the key for looking the slot up in the market data and for the
            // buy command.
            short descId = _slotData.blackMarketSlot.DescId;
            int playerLevel = _playerCommonData.PlayerLevel;
            AccountType accountType = _playerCommonData.AccountType;
            
            IArtefactMarketSlot artefactMarketSlotBySlotId = _blackMartetData.GetArtefactMarketSlotBySlotId(descId);
            IArtefactData artefactDescription = _userArtefactsData.ArtefactsDescriptions.GetDescriptionByShard(artefactMarketSlotBySlotId.ShardDescId);
            
            IArtefactShardItemData artefactShardData = _userArtefactsData.GetArtefactShardData(artefactDescription);
            IArtefact artefactData = _userArtefactsData.GetArtefact(artefactDescription.Id);
            ArtefactShard artefactShard = _itemMallProductsData.FindArtefactShard(artefactShardData.Id);
            
            var updatedData = new BlackMarketSlotViewData(playerLevel, artefactShardData, artefactDescription, artefactData, artefactMarketSlotBySlotId, accountType, artefactShard, _blackMartetData.SlotPurchaseMultiplier);
            // If the rebuilt data is for another slot, the window closes and the view keeps its
            // last data.
            if (!updatedData.IsSameSlot(_slotData))
            {
                OnClose();
                return;
            }
            _slotData = updatedData;
            
            localView.SetData(_slotData);
        }

        private void OnPlayerArtefactsUpdate(IArtefactsData userArtefactsData)
        {
            _userArtefactsData = userArtefactsData;
            UpdateContent();
        }
        
        private void OnUpdateBlackMarket(IArtefactMarketSlots blackMartetData)
        {
            _blackMartetData = blackMartetData;
            UpdateContent();
        }
        
        private void OnUpdateItemMall(StructuredProducts structuredProducts)
        {
            _itemMallProductsData = structuredProducts;
            UpdateContent();
        }

        private void OnCommonDataUpdate(CommonData commonData)
        {
            // Only level and account type are compared, because they are the only common-data
            // fields UpdateContent reads. Other changes just update the cache.
            bool needToUpdate = _playerCommonData.PlayerLevel != commonData.PlayerLevel
                                || _playerCommonData.AccountType != commonData.AccountType;

            _playerCommonData = commonData;

            if (needToUpdate)
            {
                UpdateContent();
            }
        }
    }
}
