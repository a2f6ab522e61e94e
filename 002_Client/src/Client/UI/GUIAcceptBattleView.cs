/*
 * The view of the accept-battle window (GUIAcceptBattleController): the seconds left to accept
 * the battle found, counting down; how many of the team's players accepted and how many did not
 * once the acceptance is over; and the accept button, whose tap goes to AcceptButtonClick.
 */
using System;
using TMPro;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIAcceptBattleView : View
    {
        [SerializeField]
        TextMeshProUGUI _lblTimer;
        [SerializeField]
        TextMeshProUGUI _lblAccepted;
        [SerializeField]
        TextMeshProUGUI _lblDiscarded;
        [SerializeField]
        UIButtonView _btnAccept;

        public Action AcceptButtonClick;

        private float _timeLeft;
        private int _playersCount;

        public bool AcceptButtonEnable
        {
            set { _btnAccept.Enable = value; }
        }

        public override void Show(int priority)
        {
            base.Show(priority);
            _btnAccept.Enable = true;
            _btnAccept.Command.Clicked += HandleAcceptClick;
            _lblDiscarded.text = string.Empty;
        }

        public override void Hide()
        {
            _btnAccept.Command.Clicked -= HandleAcceptClick;
            base.Hide();
        }

        /// <summary>
        /// Seconds left to accept; 0 or less shows none.
        /// </summary>
        public void SetTimer(float seconds)
        {
            _timeLeft = seconds;
            ShowTime();
        }

        public void SetPlayersCount(int playersCount)
        {
            _playersCount = playersCount;
            UpdateAcceptedPlayersCount(0);
        }

        public void UpdateAcceptedPlayersCount(int acceptedCount)
        {
            _lblAccepted.text = string.Format("{0}/{1}", acceptedCount, _playersCount);
        }

        /// <summary>
        /// The players of the team who did not accept, of those who did.
        /// </summary>
        public void UpdateDiscardedCount(int acceptedCount)
        {
            _lblDiscarded.text = Math.Max(0, _playersCount - acceptedCount).ToString();
        }

        private void Update()
        {
            if (_timeLeft <= 0f)
            {
                return;
            }
            _timeLeft -= Time.deltaTime;
            ShowTime();
        }

        private void ShowTime()
        {
            _lblTimer.text = _timeLeft > 0f ? Mathf.CeilToInt(_timeLeft).ToString() : string.Empty;
        }

        private void HandleAcceptClick(View button)
        {
            if (AcceptButtonClick != null)
            {
                AcceptButtonClick();
            }
        }
    }
}
