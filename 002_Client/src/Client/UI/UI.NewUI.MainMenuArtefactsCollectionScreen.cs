/*
 * A modal screen for the artefact collection. Init creates the window controller and routes its
 * content changes into the frame title. Show registers this screen as the info panel delegate, so
 * upgrade purchases and subscription requests come back here. Activate sets up the control frame
 * and subscribes the back handler, and Deactivate removes it again. Upgrade purchases go out as
 * network queries guarded by a flag, which the response handler clears.
 */
using System;
using System.Text;
using Meta;
using Meta.Client.Network;
using static Log;
using MetaGame;
using Shared;
using Shared.BinarySerializer;
using Shared.Protocol;
using static Shared.Meta.ItemMall;
using UISystem;
using Shared.CommonData;

namespace Client.UI
{
	public class MainMenuArtefactsCollectionScreen : MainMenuBaseScreen, INetworkResponseListener, IArtefactInfoPanelViewDelegate
	{
		/// <summary>
		/// True from sending an upgrade request until its response is handled. Activate also resets
		/// it.
		/// </summary>
		bool _inUpgradeProcess;

		ArtefactsCollectionWindowController _screenController;
		StringBuilder _builder = new StringBuilder();

		public MainMenuArtefactsCollectionScreen(IScreenHolder screenHolder, IContextHolder contextHolder) : base(screenHolder, contextHolder)
		{
			_type = ScreenType.ArtefactsCollection;
			_isModal = true;
		}

		void IArtefactInfoPanelViewDelegate.ShowSubscriptionWindow()
		{
			// The subscription window is shown only when both billing and player data are present;
			// otherwise the call does nothing.
			if (_contextHolder.Billing != null && _contextHolder.PlayerData != null)
			{
				var subscriptionController = new GUIItemMallSubscriptionSectionController(null, _contextHolder.Billing, _contextHolder.PlayerData);
				WindowsPool.Instance.ShowWindow(subscriptionController, UISystem.Constants.WindowsLayer.System);
			}
		}

		void IArtefactInfoPanelViewDelegate.TryToBuyUpgradeForArtefact(short artefactId)
		{
			// A second upgrade tap while a request is pending is ignored.
			if (_inUpgradeProcess)
				return;
			_inUpgradeProcess = true;
			PurchaseArtefactUpgradeRequest request = new PurchaseArtefactUpgradeRequest(artefactId);
			ClientMessage msg = _contextHolder.Network.SendQuery(MetaCommand.InGamePurchase,	InGameMessageCode.MsgIdPurchaseArtefactItemUpgradeRequest, request, this);
			msg.ResponseHandler(response =>
			{
				switch (response.ResponseState)
				{
				case Error.Success:
					_screenController.ShowUpgradeEffect();
					break;
				// The dialog's yes button reloads the item mall on its Packs section; close passes
				// a null action.
				case Error.NotEnoughResources:
				{
					System.Action buyCrystalsCallback = () =>
					{
						ItemMallContext context = new ItemMallContext();
						context.targetSection = ItemMallSectionType.Packs;
						_screenHolder.Reload(ScreenType.ItemMall, context);
					};
					GUIMessageAlertController alert = GUIMessageAlertController.CreateDialogPopup(I2.Loc.ScriptLocalization.warnings.not_enough_resources_title, StringUtil.SafeFormat(I2.Loc.ScriptLocalization.warnings.not_enough_resources_for_upgrade_item, TMPro.TextMeshInlineHelper.GetCurrencyImageFormat(CurrencyItemType.ArtefactToken)), I2.Loc.ScriptLocalization.Get("common/buttons/yes_button_text"), I2.Loc.ScriptLocalization.Get("common/buttons/close_button_text"), buyCrystalsCallback, null);
					alert.SwitchToWarningLayout();
					WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.Blocker);
					break;
				}
				default:
					ShowErrorAlert(I2.Loc.ScriptLocalization.Get("errors/generic_error_title"), I2.Loc.ScriptLocalization.Get("errors/generic_error_text"), null);
					break;
				}
				// The flag is cleared after every response branch, so the next upgrade tap can
				// send a new request.
				_inUpgradeProcess = false;
			});
		}

		protected override BaseWindowController screenController { get { return _screenController; } }

		public override void Init()
		{
			base.Init();
			// The controller is built from PlayerData, so PlayerData must be set before Init.
			_screenController = new ArtefactsCollectionWindowController(_contextHolder.PlayerData.ArtefactsData, _contextHolder.PlayerData.CommonData, _contextHolder.PlayerData.ProductsData, _contextHolder.FeatureNotifier);
			_screenController.OnContentChanged = HandleContentChanged;
		}

		public override void Show()
		{
			base.Show();
			// The delegate is set on every Show, after the base class has shown the window.
			_screenController.SetInfoPanelDelegate(this);
		}

		public override void Activate()
		{
			base.Activate();

			_contextHolder.ControlFrame.SwitchPromo(false);
			_contextHolder.ControlFrame.SwitchPlayerInfoButton(false);
			_contextHolder.ControlFrame.SwitchTextSlot(false);
			_contextHolder.ControlFrame.SwitchBottomPanel(false);
			_contextHolder.ControlFrame.SwitchToBackButton();
			// This subscription is matched by the removal in Deactivate, so repeated activations
			// do not stack handlers.
			_contextHolder.ControlFrame.BackButtonHandler += HandleBtnBackClick;
			_inUpgradeProcess = false;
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

		void HandleContentChanged(string title)
		{
			// The builder is reused between calls and cleared first. For a title "Fire" the result
			// is the coloured localised header, a space, then "Fire".
			_builder.Remove(0, _builder.Length);
			_builder.AppendFormat("<color=#2F9DE1>{0}</color> {1}", I2.Loc.ScriptLocalization.Get("artefacts_collection_screen/header_title"), title);
			_contextHolder.ControlFrame.SetTitle(_builder.ToString());
		}
	}
}
