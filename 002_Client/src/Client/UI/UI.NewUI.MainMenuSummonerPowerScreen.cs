namespace Client.UI
{
	/// <summary>
	/// Non-modal screen of the summoner's powers (the main menu's Powers tab): the powers the design
	/// data enables, each unlocked from its account level, and the details of the one chosen.
	/// </summary>
	public class MainMenuSummonerPowerScreen : MainMenuBaseScreen
	{
		GUISummonerPowerScreenController _screenController;
		readonly ISummonerPowerDescriptionProvider _descriptionProvider;

		public MainMenuSummonerPowerScreen(IScreenHolder screenHolder, IContextHolder contextHolder, ISummonerPowerDescriptionProvider descriptionProvider) : base(screenHolder, contextHolder)
		{
			_type = ScreenType.SummonerPowers;
			_isModal = false;
			_descriptionProvider = descriptionProvider;
		}

		protected override UISystem.BaseWindowController screenController { get { return _screenController; } }

		public override void Init()
		{
			base.Init();
			_screenController = new GUISummonerPowerScreenController(_contextHolder.PlayerData, _descriptionProvider.SummonerPowerDescription);
		}

		public override void Activate()
		{
			base.Activate();

			_contextHolder.ControlFrame.SwitchPromo(false);
			_contextHolder.ControlFrame.SwitchPlayerInfoButton(false);
			_contextHolder.ControlFrame.SwitchTextSlot(false);
			_contextHolder.ControlFrame.SwitchBottomPanel(true);
			_contextHolder.ControlFrame.SwitchToHomeButton();
			_contextHolder.ControlFrame.SetTitle(I2.Loc.ScriptLocalization.Get("summoner_power/header_title"));
			_contextHolder.ControlFrame.BackButtonHandler += HandleBtnBackClick;
			// The player's level decides which powers are unlocked: a new level redraws them.
			_contextHolder.PlayerData.CommonData.TypedValueChanged += HandleCommonDataChanged;
		}

		public override void Deactivate()
		{
			_contextHolder.PlayerData.CommonData.TypedValueChanged -= HandleCommonDataChanged;
			_contextHolder.ControlFrame.BackButtonHandler -= HandleBtnBackClick;
			base.Deactivate();
		}

		public override void Hide()
		{
			base.Hide();
			_screenController = null;
		}

		void HandleCommonDataChanged(Client.CoreLoop.CommonData commonData)
		{
			if (_screenController != null && _screenController.IsActive())
				_screenController.UpdateSummonerPowerInfo();
		}

		void HandleBtnBackClick()
		{
			_screenHolder.HideScreen(_type);
		}
	}
}
