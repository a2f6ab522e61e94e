/*
 * Controls the after-battle scoreboard. Before showing it sets the win/lose result from IsVictory;
 * on show it subscribes to the continue button and plays the view's animation; after hide it
 * unsubscribes. Continue clicks go to ClickContinueDelegate when one is set.
 */
using System;
using Client.CoreLoop;
using UISystem;

namespace Client.UI
{
    public class GUIScoreboardAfterbattleScreenController : GUIBaseScoreBoardController
    {
        public Action ClickContinueDelegate;
        
        /// <summary>
        /// Read in OnWindowWillShow, so it must be set before the window shows.
        /// </summary>
        public bool IsVictory;

        public GUIScoreboardAfterbattleScreenController(bool gameWithBots, IArtefactsData artefactsData) : 
            base(null, UISystem.Constants.WindowType.GUI_4_7_scoreboardafterbattle, gameWithBots, artefactsData)
        {
            needUpdateTime = false;
        }

        private GUIScoreboardAfterbattleScreenView _localView;

        private GUIScoreboardAfterbattleScreenView LocalView
        {
            get
            {
                if (_localView == null)
                {
                    _localView = View as GUIScoreboardAfterbattleScreenView;
                }
                return _localView;
            }
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);
            // This subscription is paired with the removal in OnWindowDidHide.
            LocalView.BtnContinue.Command.Clicked += OnClickBtnContinue;
            LocalView.Show();
        }
        
        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            LocalView.WinLose.SetResult(IsVictory);
        }
        
        public override void OnWindowDidHide()
        {
            base.OnWindowDidHide();
            
            LocalView.BtnContinue.Command.Clicked -= OnClickBtnContinue;
        }

        private void OnClickBtnContinue(View button)
        {
            // With no delegate assigned, a continue click does nothing.
            if (ClickContinueDelegate != null)
            {
                ClickContinueDelegate();
            }
        }
    }
}
