/*
 * Drives the match-accept window by passing the countdown, player count and accepted counts on to
 * its GUIAcceptBattleView. A timer or player count set while the window is hidden is stored and
 * applied in OnWindowDidShow. OnWindowDidShow also wires the view's accept button to
 * HandleAcceptLocalClick and vibrates the device when the game config enables it. Hiding the
 * window unhooks the button and resets the timer. A click disables the button and raises
 * AcceptButtonClick.
 */
using System;
using Client.Core;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIAcceptBattleController : BaseWindowController, ITooltipHider
    {
        public Action AcceptButtonClick;

        /// <summary>
        /// A value of -1 means no timer is set, and OnWindowDidShow only applies positive values.
        /// </summary>
        private float _acceptTime;
        private int _playersInMatch;

        private GUIAcceptBattleView _localView;

        public GUIAcceptBattleController() : base(null, UISystem.Constants.WindowType.GUI_accept_battle_screen)
        {
            _acceptTime = -1f;
        }

        /// <summary>
        /// Caches the cast of View on first access. If View is not a GUIAcceptBattleView, the
        /// result stays null and the cast is retried on the next access.
        /// </summary>
        protected GUIAcceptBattleView AcceptBattleView
        {
            get
            {
                if (_localView == null)
                {
                    _localView = View as GUIAcceptBattleView;
                }
                return _localView;
            }
        }

        public override string GetPathToView()
        {
            return "Assets/_DATA/GUI/windows/GUIMatchmaking/GUI_accept_battle_screen.prefab";
        }

        public void SetTime(float timer)
        {
            _acceptTime = timer;

            var view = AcceptBattleView;
            // While the window is inactive the value is only stored, and OnWindowDidShow applies
            // it later.
            if (IsViewActive())
            {
                view.SetTimer(_acceptTime);
            }
        }

        public void SetPlayersCount(int playersInMatchCount)
        {
            _playersInMatch = playersInMatchCount;
        }

        public void UpdateAcceptedHeroes(int acceptedCount)
        {
            var view = AcceptBattleView;
            view.UpdateAcceptedPlayersCount(acceptedCount);
        }

        public void FinalUpdate(int acceptCount)
        {
            var view = AcceptBattleView;
            view.UpdateAcceptedPlayersCount(acceptCount);
            view.UpdateDiscardedCount(acceptCount);
        }

        public override void OnWindowDidShow()
        {
            base.OnWindowDidShow();
            var view = AcceptBattleView;

            if (_acceptTime > 0f)
            {
                view.SetTimer(_acceptTime);
            }
            view.SetPlayersCount(_playersInMatch);

            // Assigning replaces any earlier handler, so showing the window again does not stack
            // handlers.
            view.AcceptButtonClick = HandleAcceptLocalClick;

            if (Director.Instance.GameConfig.matchmakingVibrate.Data)
            {
                Handheld.Vibrate();
            }
        }

        public override void OnWindowWillHide()
        {
            var view = AcceptBattleView;
            // Cleared on hide so the hidden view no longer sends clicks to this controller.
            view.AcceptButtonClick = null;
        }

        public override void OnWindowDidHide()
        {
            base.OnWindowDidHide();

            // Resetting to -1 means a later show without a new SetTime call will not reapply an
            // old countdown.
            _acceptTime = -1f;
            var view = AcceptBattleView;
            view.SetTimer(0f);
        }

        private void HandleAcceptLocalClick()
        {
            var view = AcceptBattleView;
            // The button is disabled before the event is raised, so a second press cannot raise it
            // again; nothing in this controller turns the button back on.
            view.AcceptButtonEnable = false;

            if (AcceptButtonClick != null)
            {
                AcceptButtonClick();
            }
        }
    }
}
