using Meta.Client.Network;
using MetaGame;
using Shared.Meta;
using Shared.Protocol;
using UISystem;

namespace Client.UI
{
	/// <summary>
	/// Non-modal item mall screen (the main menu's ItemMall tab, or asked for with an
	/// ItemMallContext): its resources section sells the store's resource packs through the meta
	/// server (one purchase at a time; a refusal is told in an alert), its subscription button
	/// opens the subscription offer, as does a context naming the Subscription section.
	/// </summary>
	public class MainMenuItemMallScreen : MainMenuBaseScreen, INetworkResponseListener
	{
		GUIItemMallScreenController _screenController;
		ClientMessage _purchase;

		public MainMenuItemMallScreen(IScreenHolder screenHolder, IContextHolder contextHolder) : base(screenHolder, contextHolder)
		{
			_type = ScreenType.ItemMall;
			_isModal = false;
		}

		protected override BaseWindowController screenController { get { return _screenController; } }

		public override void Init()
		{
			base.Init();
			_screenController = new GUIItemMallScreenController(_contextHolder.PlayerData);
			_screenController.OnBuyProduct = HandleBuyProduct;
			_screenController.OnSubscriptionClicked = ShowSubscription;
		}

		public override void SetupParameters(MainMenuScreenContext context)
		{
			base.SetupParameters(context);
			var itemMallContext = context as ItemMallContext;
			if (itemMallContext != null && itemMallContext.targetSection == ItemMallSectionType.Subscription)
				ShowSubscription();
		}

		public override void Activate()
		{
			base.Activate();
			_contextHolder.ControlFrame.SwitchPromo(false);
			_contextHolder.ControlFrame.SwitchPlayerInfoButton(false);
			_contextHolder.ControlFrame.SwitchTextSlot(false);
			_contextHolder.ControlFrame.SwitchBottomPanel(true);
			_contextHolder.ControlFrame.SwitchToHomeButton();
			_contextHolder.ControlFrame.SetTitle(I2.Loc.ScriptLocalization.Get("item_mall/header_title"));
			_contextHolder.ControlFrame.BackButtonHandler += HandleBtnBackClick;
			_contextHolder.UpdateProducts();
		}

		public override void Deactivate()
		{
			_contextHolder.ControlFrame.BackButtonHandler -= HandleBtnBackClick;
			base.Deactivate();
		}

		public override void Hide()
		{
			base.Hide();
			_screenController.OnBuyProduct = product => { };
			_screenController.OnSubscriptionClicked = () => { };
			_screenController = null;
			_purchase = null;
		}

		void HandleBtnBackClick()
		{
			_screenHolder.HideScreen(_type);
		}

		void ShowSubscription()
		{
			if (_contextHolder.Billing == null)
				return;
			var subscription = new GUIItemMallSubscriptionSectionController(null, _contextHolder.Billing, _contextHolder.PlayerData);
			WindowsPool.Instance.ShowWindow(subscription, UISystem.Constants.WindowsLayer.System);
		}

		void HandleBuyProduct(ItemMall.InventoryItem product)
		{
			// One purchase at a time: a second touch before the answer is dropped.
			if (_purchase != null)
				return;
			ClientMessage message = _contextHolder.Network.SendQuery(MetaCommand.Purchases, (byte)PurchasesSubCommand.PurchaseProduct, new PurchaseProductRequest(product.ProductId, 0), this);
			if (message == null)
				return;
			_purchase = message;
			message.ResponseHandler(response =>
			{
				if (_purchase != message)
					return;
				_purchase = null;
				if (response.IsOk)
					return;
				if (response.ResponseState == Error.NotEnoughResources)
					ShowErrorAlert(I2.Loc.ScriptLocalization.warnings.not_enough_resources_title, I2.Loc.ScriptLocalization.Get("item_mall/not_enough_resources_text"), null);
				else
					ShowErrorAlert(I2.Loc.ScriptLocalization.Get("errors/generic_error_title"), I2.Loc.ScriptLocalization.Get("errors/generic_error_text"), null);
			});
		}
	}
}
