/*
 * A modal screen for the artefact black market. It also serves as the controller's command
 * provider for refreshing the market, rerolling it and buying shards. Each command first checks
 * that a price can be computed and that no other command is in flight. It then sends a query, and
 * the response handler shows an alert on failure before clearing the in-flight flag. Prices are
 * computed on the client from product and market data and sent with the request.
 */
using System;
using Meta;
using Client.CoreLoop;
using Meta.Client.Network;
using static Log;
using MetaGame;
using Shared;
using Shared.BinarySerializer;
using Shared.Protocol;
using Shared.Protocol.PlayerContext;
using static Shared.Meta.ItemMall;
using Shared.Meta;
using UISystem;

namespace Client.UI
{
	public class MainMenuBlackMarketScreen : MainMenuBaseScreen, INetworkResponseListener, IBlackMarketCommandsProvider
	{
		/// <summary>
		/// Shared by all three commands, so only one market query runs at a time. Activate also
		/// resets it.
		/// </summary>
		bool _isNetworkCallInProcess;

		ArtefactsBlackMarketWindowController _screenController;

		public MainMenuBlackMarketScreen(IScreenHolder screenHolder, IContextHolder contextHolder) : base(screenHolder, contextHolder)
		{
			_type = ScreenType.ArtefactsBlackMarket;
			_isModal = true;
		}

		void IBlackMarketCommandsProvider.UpdateBlackMarketCommand()
		{
			if (!TryStartCommand())
				return;
			// The refresh query carries no payload.
			ClientMessage msg = _contextHolder.Network.SendQuery(MetaCommand.ArtefactMarket, InGameMessageCode.MsgIdArtefactMarketRefreshRequest, null, this);
			msg.ResponseHandler(response =>
				{
					// Alerts appear only when the response is not OK; the Success case inside does
					// nothing.
					if (!response.IsOk)
					{
						switch (response.ResponseState)
						{
							case Error.Success:
								break;
							default:
								ShowErrorAlert(I2.Loc.ScriptLocalization.Get("errors/generic_error_title"), I2.Loc.ScriptLocalization.Get("errors/generic_error_text"), null);
								break;
						}
					}
					EndCommand();
				});
		}

		void IBlackMarketCommandsProvider.RerollBlackMarketCommand()
		{
			Currencies rerollPrice;
			// When product or market data is missing, the reroll is dropped silently and no
			// request is sent.
			if (!IsRerollPossible(out rerollPrice))
				return;
			if (!TryStartCommand())
				return;
			PurchaseArtefactMarketRerollRequest callRequest = new PurchaseArtefactMarketRerollRequest();
			// The price computed on the client is sent with the request.
			callRequest.Price = rerollPrice;
			ClientMessage msg = _contextHolder.Network.SendQuery(MetaCommand.InGamePurchase, InGameMessageCode.MsgIdPurchaseArtefactMarketRerollRequest, callRequest, this);
			msg.ResponseHandler(response =>
				{
					if (!response.IsOk)
					{
						switch (response.ResponseState)
						{
							case Error.Success:
								break;
							case Error.NotEnoughResources:
							{
								// Here the yes button opens the CrystalStore screen, whereas the
								// shard purchase reloads the item mall on Packs.
								GUIMessageAlertController alert = GUIMessageAlertController.CreateDialogPopup(I2.Loc.ScriptLocalization.Get("warnings/not_enough_resources_title"), StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("artefacts_black_market_screen/reroll_not_resources"), rerollPrice.GetPriceLabel()), I2.Loc.ScriptLocalization.Get("common/buttons/yes_button_text"), I2.Loc.ScriptLocalization.Get("common/buttons/close_button_text"), () => _screenHolder.ShowScreen(ScreenType.CrystalStore), null);
								alert.SwitchToWarningLayout();
								WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.Blocker);
							}
							break;
							default:
								ShowErrorAlert(I2.Loc.ScriptLocalization.Get("errors/generic_error_title"), I2.Loc.ScriptLocalization.Get("errors/generic_error_text"), null);
								break;
						}
					}
					EndCommand();
				});
		}

		void IBlackMarketCommandsProvider.BuyShardsCommand(short slotId, int count, System.Action callback)
		{
			Currencies price;
			// Fails when the slot or its shard cannot be resolved, and then nothing is sent.
			if (!IsBuyShardsPossible(slotId, count, out price))
				return;
			if (!TryStartCommand())
				return;
			PurchaseArtefactMarketSlotRequest callRequest = new PurchaseArtefactMarketSlotRequest();
			callRequest.SlotDescId = slotId;
			callRequest.Count = count;
			callRequest.Price = price;
			ClientMessage msg = _contextHolder.Network.SendQuery(MetaCommand.InGamePurchase, InGameMessageCode.MsgIdPurchaseArtefactMarketSlotRequest, callRequest, this);
			msg.ResponseHandler(response =>
				{
					if (!response.IsOk)
					{
						switch (response.ResponseState)
						{
							case Error.Success:
								break;
							case Error.NotEnoughResources:
							{
								System.Action buyCrystalsCallback = () =>
								{
									ItemMallContext context = new ItemMallContext();
									context.targetSection = ItemMallSectionType.Packs;
									_screenHolder.Reload(ScreenType.ItemMall, context);
								};
								GUIMessageAlertController alert = GUIMessageAlertController.CreateDialogPopup(I2.Loc.ScriptLocalization.warnings.not_enough_resources_title, StringUtil.SafeFormat(Constants.GetLocalizedAlertMessage("warnings/not_enough_resources_to_buy_shard"), TMPro.TextMeshInlineHelper.GetCurrencyImageFormat(Shared.CommonData.CurrencyItemType.ArtefactToken)), I2.Loc.ScriptLocalization.Get("common/buttons/yes_button_text"), I2.Loc.ScriptLocalization.Get("common/buttons/close_button_text"), buyCrystalsCallback, null);
								alert.SwitchToWarningLayout();
								WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.Blocker);
							}
							break;
							default:
								ShowErrorAlert(I2.Loc.ScriptLocalization.Get("errors/generic_error_title"), I2.Loc.ScriptLocalization.Get("errors/generic_error_text"), null);
								break;
						}
					}
					EndCommand();
					// The caller's callback runs after EndCommand whatever the outcome, so it sees
					// the flag already cleared.
					if (callback != null)
						callback();
				});
		}

		protected override BaseWindowController screenController { get { return _screenController; } }

		public override void Init()
		{
			base.Init();
			StructuredProducts structuredProducts = _contextHolder.PlayerData.ProductsData.Get();
			ArtefactMarketReroll reroll = (structuredProducts != null) ? structuredProducts.ArtefactMarketReroll : null;
			// The screen passes itself as the command provider, and the controller's market
			// actions come back to the three commands above.
			_screenController = new ArtefactsBlackMarketWindowController(_contextHolder.PlayerData, _contextHolder.FeatureNotifier, this, _contextHolder.Billing);
		}

		public override void Activate()
		{
			base.Activate();
			_isNetworkCallInProcess = false;
			_contextHolder.ControlFrame.SwitchPromo(false);
			_contextHolder.ControlFrame.SwitchPlayerInfoButton(false);
			_contextHolder.ControlFrame.SwitchTextSlot(false);
			_contextHolder.ControlFrame.SwitchBottomPanel(false);
			_contextHolder.ControlFrame.SwitchToBackButton();
			// Builds a two-part title: the coloured artefacts header followed by the black market
			// header.
			_contextHolder.ControlFrame.SetTitle(StringUtil.SafeFormat("<color=#2F9DE1>{0}</color> {1}", I2.Loc.ScriptLocalization.Get("artefacts_screen/header_title"), I2.Loc.ScriptLocalization.Get("artefacts_black_market_screen/header_title")));
			_contextHolder.ControlFrame.BackButtonHandler += HandleBtnBackClick;
		}

		public override void Deactivate()
		{
			base.Deactivate();
			_contextHolder.ControlFrame.BackButtonHandler -= HandleBtnBackClick;
		}

		void HandleBtnBackClick()
		{
			_screenHolder.HideScreen(_type);
		}

		/// <summary>
		/// Returns false while a command is pending; otherwise it marks one as started. Each true
		/// result must be matched by EndCommand in the response handler.
		/// </summary>
		bool TryStartCommand()
		{
			if (_isNetworkCallInProcess)
				return false;
			_isNetworkCallInProcess = true;
			return true;
		}

		void EndCommand()
		{
			_isNetworkCallInProcess = false;
		}

		/// <summary>
		/// Returns true whenever products and market slots are loaded. The price comes from
		/// ComputePrice using the reroll count and the consecutive restart multiplier. Whether the
		/// player can afford it is decided by the server's reply.
		/// </summary>
		bool IsRerollPossible(out Currencies rerollPrice)
		{
			CommonData commonData = _contextHolder.PlayerData.CommonData.Get();
			Currencies playerCurrencies = commonData.Balance.ToCurrencies();
			StructuredProducts structuredProducts = _contextHolder.PlayerData.ProductsData.Get();
			IArtefactMarketSlots artefactMarketSlots = _contextHolder.PlayerData.BlackMarketData.Get();
			if (structuredProducts != null && artefactMarketSlots != null)
			{
				int countOfRerolls = artefactMarketSlots.CountOfRerolls;
				float marketRestartMultiplier = artefactMarketSlots.ConsecutiveMarketRestartMultiplier;
				Currencies currencies = structuredProducts.ArtefactMarketReroll.ComputePrice(countOfRerolls, marketRestartMultiplier);
				rerollPrice = currencies;
				return true;
			}
			rerollPrice = null;
			return false;
		}

		/// <summary>
		/// Resolves the slot by id and then its shard by the slot's ShardDescId; if any step yields
		/// null, it returns false with a null price. The price comes from the shard using the
		/// slot's Count, the market's purchase multiplier and the requested count.
		/// </summary>
		bool IsBuyShardsPossible(short slotId, int count, out Currencies buyPrice)
		{
			CommonData commonData = _contextHolder.PlayerData.CommonData.Get();
			Currencies playerCurrencies = commonData.Balance.ToCurrencies();
			StructuredProducts structuredProducts = _contextHolder.PlayerData.ProductsData.Get();
			IArtefactMarketSlots artefactMarketSlots = _contextHolder.PlayerData.BlackMarketData.Get();
			if (structuredProducts != null && artefactMarketSlots != null)
			{
				IArtefactMarketSlot artefactMarketSlot = artefactMarketSlots.GetArtefactMarketSlotBySlotId(slotId);
				if (artefactMarketSlot != null)
				{
					ArtefactShard shard = structuredProducts.FindArtefactShard(artefactMarketSlot.ShardDescId);
					if (shard != null)
					{
						Currencies currencies = shard.ComputePrice(artefactMarketSlot.Count, artefactMarketSlots.SlotPurchaseMultiplier, count);
						buyPrice = currencies;
						return true;
					}
				}
			}
			buyPrice = null;
			return false;
		}
	}
}
