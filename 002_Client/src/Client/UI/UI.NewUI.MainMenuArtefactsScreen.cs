/*
 * A non-modal hub screen for artefacts. Its window controller's three clicks open the
 * Translocator, collection and black market screens. Hide detaches those handlers and drops the
 * controller, so Init has to run again before the screen is shown.
 */
using Meta;

namespace Client.UI
{
	public class MainMenuArtefactsScreen : MainMenuBaseScreen
	{
		ArtefactsWindowController _screenController;

		public MainMenuArtefactsScreen(IScreenHolder screenHolder, IContextHolder contextHolder) : base(screenHolder, contextHolder)
		{
			_type = ScreenType.Artefacts;
			_isModal = false;
		}

		protected override UISystem.BaseWindowController screenController { get { return _screenController; } }

		public override void Init()
		{
			base.Init();			
			_screenController = new ArtefactsWindowController(_contextHolder.FeatureNotifier, _contextHolder.PlayerData.ArtefactResearch, _contextHolder.PlayerData.ServerTimeDelta);
			_screenController.OnBlackMarketClick = HandleBlackMarketClick;
			_screenController.OnCollectionClick = HandleColectionClick;
			_screenController.OnLaboratoryClick = HandleLaboratoryClick;
		}

		public override void Activate()
		{
			base.Activate();

			_contextHolder.ControlFrame.SwitchPromo(false);
			_contextHolder.ControlFrame.SwitchPlayerInfoButton(false);
			_contextHolder.ControlFrame.SwitchTextSlot(false);
			_contextHolder.ControlFrame.SwitchBottomPanel(true);
			_contextHolder.ControlFrame.SwitchToHomeButton();
			_contextHolder.ControlFrame.SetTitle(I2.Loc.ScriptLocalization.Get("artefacts_screen/header_title"));
			_contextHolder.ControlFrame.BackButtonHandler += HandleBtnBackClick;
		}

		public override void Deactivate()
		{
			// Here the back handler is removed before base.Deactivate runs.
			_contextHolder.ControlFrame.BackButtonHandler -= HandleBtnBackClick;
			base.Deactivate();
		}

		public override void Hide()
		{
			base.Hide();
			// No-op delegates replace the screen's handlers, so later clicks from the old
			// controller do nothing.
			_screenController.OnBlackMarketClick = () =>
			{
			};
			_screenController.OnCollectionClick = () =>
			{
			};
			_screenController.OnLaboratoryClick = () =>
			{
			};
			// From here until the next Init, screenController returns null.
			_screenController = null;
		}

		void HandleBtnBackClick()
		{
			_screenHolder.HideScreen(_type);
		}

		void HandleLaboratoryClick()
		{
			_screenHolder.ShowScreen(ScreenType.Translocator);
		}

		void HandleColectionClick()
		{
			_screenHolder.ShowScreen(ScreenType.ArtefactsCollection);
		}

		void HandleBlackMarketClick()
		{
			_screenHolder.ShowScreen(ScreenType.ArtefactsBlackMarket);
		}
	}
}
