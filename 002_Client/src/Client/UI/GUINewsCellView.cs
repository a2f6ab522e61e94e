/*
 * One news item in the news screen's list (GUINewsScreenController): its title and date, a badge
 * while it is unread and a frame while it is the one shown; touching it shows it.
 */
using System;
using TMPro;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUINewsCellView : UIScrollViewCell
    {
        public Action<GUINewsCellView> OnNewsClicked = cell => { };

        [SerializeField]
        TextMeshProUGUI _lblTitle;
        [SerializeField]
        TextMeshProUGUI _lblDate;
        [SerializeField]
        GameObject _unreadBadge;
        [SerializeField]
        GameObject _selectedFrame;
        [SerializeField]
        UIButtonView _button;

        public int Timestamp { get; private set; }

        public override void Show(int priority)
        {
            base.Show(priority);
            _button.Command.Clicked -= HandleClick;
            _button.Command.Clicked += HandleClick;
        }

        public override void Hide()
        {
            _button.Command.Clicked -= HandleClick;
            base.Hide();
        }

        public void Setup(NewsData news, bool isSelected)
        {
            Timestamp = news.Timestamp;
            _lblTitle.text = news.Title;
            _lblDate.text = news.Date;
            _unreadBadge.SetActive(news.IsNotRead);
            _selectedFrame.SetActive(isSelected);
        }

        private void HandleClick(View sender)
        {
            OnNewsClicked(this);
        }
    }
}
