/*
 * The player profile screen (ScreenType.PlayerProfile): opened over the screen that asked for it
 * (modal; the friends screen's profile button, the home screen's player-info button for the
 * player's own) with the player's id (PlayerProfileContext), its
 * window (GUIPlayerProfileScreenController) shows that player's rates, asked through a
 * ProfileInfoProvider of its own.
 */
using UISystem;

namespace Client.UI
{
    public class PlayerProfileContext : MainMenuScreenContext
    {
        public long playerId;
    }

    public class MainMenuPlayerProfileScreen : MainMenuBaseScreen
    {
        private GUIPlayerProfileScreenController _screenController;

        public MainMenuPlayerProfileScreen(IScreenHolder screenHolder, IContextHolder contextHolder)
            : base(screenHolder, contextHolder)
        {
            _type = ScreenType.PlayerProfile;
            _isModal = true;
        }

        protected override BaseWindowController screenController
        {
            get { return _screenController; }
        }

        public override void Init()
        {
            base.Init();
            _screenController = new GUIPlayerProfileScreenController(new ProfileInfoProvider(_contextHolder));
        }

        public override void SetupParameters(MainMenuScreenContext context)
        {
            var profile = context as PlayerProfileContext;
            if (profile != null)
                _screenController.ShowPlayer(profile.playerId);
        }

        public override void Hide()
        {
            base.Hide();
            _screenController = null;
        }
    }
}
