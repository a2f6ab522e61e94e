/*
 * Shows the news screen in the main menu as a non-modal screen. Init builds a
 * GUINewsScreenController from the context holder and its News source. Activate sets up the shared
 * control frame: background and return button on, player info button and left panel off, a home
 * button and a localized header. Hide drops the controller, so Init has to run again before the
 * screen is shown another time.
 */
using Client.Core;
using UISystem;

namespace Client.UI
{
    public class MainMenuNewsScreen : MainMenuBaseScreen
    {
        

        private GUINewsScreenController _screenController;

        #region constructor
        public MainMenuNewsScreen(IScreenHolder screenHolder, IContextHolder contextHolder)
            : base(screenHolder, contextHolder)
        {
            _type = ScreenType.News;            
            _isModal = false;
        }

        #endregion

        #region overrides

        protected override BaseWindowController screenController
        {
            get { return _screenController; }
        }

        /// <summary>
        /// First stage of initialization - before initialization of other screens
        /// </summary>
        public override void Init()
        {
            base.Init();

            _screenController = new GUINewsScreenController(_contextHolder, _contextHolder.News);
        }

        public override void Hide()
        {
            base.Hide();
            // From here on, screenController returns null until the next Init creates a new
            // controller.
            _screenController = null;
        }

        public override void Activate()
        {
            base.Activate();

            _contextHolder.ControlFrame.SwitchBackground(true);
            _contextHolder.ControlFrame.SwitchPlayerInfoButton(false);
            _contextHolder.ControlFrame.SwitchLeftPanel(false);
            _contextHolder.ControlFrame.SwitchReturnButton(true);

            _contextHolder.ControlFrame.SwitchToHomeButton();
            _contextHolder.ControlFrame.SetTitle(I2.Loc.ScriptLocalization.Get("news_screen/news_header_label_text"));
        }

        #endregion        
    }
}
