/*
 * View for the language rooms popup: it hooks the close buttons while shown and passes their
 * clicks to Closed, and it sizes the window's height to the room count before resetting its scroll
 * list. SetupDelegates must be called before ResetScroll, because the resize reads the cell count
 * from the data source stored there.
 */
using System;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class LanguageRoomsPopupView : View
    {
        [Header("Language Rooms Popup")]
        [SerializeField] UIButtonView[] closeButtons;
        [SerializeField] RectTransform windowRectTransform;
        [SerializeField] UIDynamicScrollView scroll;
        [SerializeField] float maxCellCount = 6.5f;
        [SerializeField] float additionalHeight = 1f;
        [SerializeField] float cellHeight = 1f;
        public Action Closed;
        private IScrollViewDataSource scrollDataSource;

        public void SetupDelegates(IScrollViewDataSource scrollDataSource, IScrollViewDelegate scrollDelegate)
        {
            this.scrollDataSource = scrollDataSource;
            scroll.Setup(scrollDelegate, scrollDataSource, null);
        }

        public void ReloadScrollData()
        {
            scroll.ReloadData();
        }

        public void ResetScroll()
        {
            RefreshSize();
            scroll.Reset();
        }

        public override void Show(int priority)
        {
            // Subscribing on show and unsubscribing on hide keeps each close button's handler
            // attached only once per showing.
            for (int i = 0, length = closeButtons.Length; i < length; i++)
            {
                closeButtons[i].Command.Clicked += OnClose;
            }

            base.Show(priority);
        }

        public override void Hide()
        {
            for (int i = 0, length = closeButtons.Length; i < length; i++)
            {
                closeButtons[i].Command.Clicked -= OnClose;
            }

            base.Hide();
        }

        private void OnClose(View sender)
        {
            Closed();
        }

        /// <summary>
        /// Height is min(count, maxCellCount) * cellHeight + additionalHeight. With cellHeight 80
        /// and additionalHeight 40, ten rooms are capped at 6.5 rows for 560, while three rooms
        /// give 280; only the y size changes.
        /// </summary>
        private void RefreshSize()
        {
            var count = scrollDataSource.GetCellsCount();
            var targetCellHeight = Mathf.Min(count, maxCellCount);
            targetCellHeight *= cellHeight;
            targetCellHeight += additionalHeight;
            var rt = windowRectTransform;
            var sizeDelta = rt.sizeDelta;
            sizeDelta.y = targetCellHeight;
            rt.sizeDelta = sizeDelta;

        }
    }
}
