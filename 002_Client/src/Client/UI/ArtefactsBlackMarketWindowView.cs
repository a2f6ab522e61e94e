/*
 * Displays the black market. It forwards reroll, help and slot clicks to Action fields that the
 * controller assigns, shows the reroll price and runs a countdown that ticks once per second. Slot
 * cards are cloned from a hidden sample, kept in _slots and reused by index. Show reapplies the
 * cached timer and slot data. Hide unsubscribes the buttons, stops the ticking and hides every
 * card.
 */
using System;
using System.Collections.Generic;
using Shared;
using TMPro;
using UISystem;
using UnityEngine;
using Client.Core;
using static Shared.Meta.ItemMall;
using TimeSpan = System.TimeSpan;

namespace Client.UI
{
    public class ArtefactsBlackMarketWindowView : View
    {
        public Action RerollCallback;
        public Action<BlackMarketSlotViewData> OnSlotClickCallback;
        public Action OnBtnHelpCallback;

        [SerializeField]
        [Header("Reroll elements")]
        private UIButtonView _rerollBtn;
        [SerializeField]
        private TextMeshProUGUI _priceLabel;
        [SerializeField]
        private TextMeshProUGUI _timerLabel;

        [SerializeField]
        [Header("Slots")]
        private GameObject _slotsContainer;
        [SerializeField]
        private ArtefactsBlackMarketCardView _slotCardSample;

        [SerializeField]
        [Header("Button help")]
        private UIButtonView _helpButton;

        /// <summary>
        /// These cache the last timer and slot inputs so that Show can apply them again.
        /// </summary>
        private DateTime _rerollDate;
        private TimeSpan _serverTimeDelta;
        private List<BlackMarketSlotViewData> _slotsData;
        private readonly List<ArtefactsBlackMarketCardView> _slots = new List<ArtefactsBlackMarketCardView>();

        public override void Show(int priority)
        {
            base.Show(priority);

            // The sample stays inactive so it never appears as a card; clones are activated one by
            // one in SetSlotsData.
            _slotCardSample.gameObject.SetActive(false);
            SetTimer(_rerollDate, _serverTimeDelta);
            if (_slotsData != null)
            {
                SetSlotsData(_slotsData);
            }
            _rerollBtn.Command.Clicked += OnRerollClick;
            _helpButton.Command.Clicked += OnBtnHelpClick;
        }

        public override void Hide()
        {
            _helpButton.Command.Clicked -= OnBtnHelpClick;
            _rerollBtn.Command.Clicked -= OnRerollClick;
            Director.Instance.GlobalScheduler.UnscheduleAllByTarget(this);
            HideAllSlots();

            base.Hide();
        }

        public void SetPriceLabel(string priceLabel)
        {
            _priceLabel.text = priceLabel;
        }

        /// <summary>
        /// The old tick is removed before a new one is scheduled, so repeated calls do not stack.
        /// The immediate UpdateTimer fills the label before the first tick.
        /// </summary>
        public void SetTimer(DateTime resetTime, TimeSpan serverTimeDelta)
        {
            Director.Instance.GlobalScheduler.Unschedule(UpdateTimer, false);

            _rerollDate = resetTime;
            _serverTimeDelta = serverTimeDelta;
            UpdateTimer();
            Director.Instance.GlobalScheduler.ScheduleUpdate(UpdateTimer, 1f);
        }

        /// <summary>
        /// Sorts the caller's list in place: non-special slots come first (false sorts before
        /// true), then ascending DescId. For example, special 5, normal 7 and normal 3 become
        /// normal 3, normal 7, special 5.
        /// </summary>
        public void SetSlotsData(List<BlackMarketSlotViewData> slotsData)
        {
            _slotsData = slotsData;
            HideAllSlots();

            _slotsData.Sort((a, b) => {
                var r = a.blackMarketSlot.IsSpecial.CompareTo(b.blackMarketSlot.IsSpecial);
                if (r == 0) {
                    r = a.blackMarketSlot.DescId.CompareTo(b.blackMarketSlot.DescId);
                }

                return r;
            });
            for (int i = 0, count = slotsData.Count; i < count; i++)
            {
                var slot = GetSlotByIndex(i);
                slot.SetData(_slotsData[i]);
                slot.gameObject.SetActive(true);
                slot.OnClick = OnSlotClick;
            }
        }

        public void Clear()
        {
            RerollCallback = null;
            OnSlotClickCallback = null;
            OnBtnHelpCallback = null;
            _slotsData = null;
        }

        #region UICallBacks

        private void OnBtnHelpClick(View view)
        {
            OnBtnHelpCallback?.Invoke();
        }

        private void OnRerollClick(View view)
        {
            RerollCallback?.Invoke();
        }

        private void OnSlotClick(BlackMarketSlotViewData slotData)
        {
            OnSlotClickCallback?.Invoke(slotData);
        }

        #endregion UICallBacks

        #region UItools

        /// <summary>
        /// The pool grows by only one card per call, which works because SetSlotsData asks for
        /// indices in order from 0. New clones start inactive like the sample.
        /// </summary>
        private ArtefactsBlackMarketCardView GetSlotByIndex(int index)
        {
            ArtefactsBlackMarketCardView slotCard = null;

            if (_slots.Count <= index)
            {
                var container = (GameObject)Instantiate(_slotCardSample.gameObject, _slotsContainer.transform);
                slotCard = container.GetComponent<ArtefactsBlackMarketCardView>();
                _slots.Add(slotCard);
                return slotCard;
            }

            return _slots[index];
        }

        private void UpdateTimer()
        {
            var now = UnixTime.UnixTimeNowServer(_serverTimeDelta);
            var timeToReset = _rerollDate - now;
            // A reset time that has already passed is shown as zero instead of a negative span.
            if (timeToReset.TotalSeconds < 0)
            {
                timeToReset = new TimeSpan(0, 0, 0);
            }

            // Hours is only the hour component of the span, so 26 hours left renders as 02:00:00.
            _timerLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeToReset.Hours, timeToReset.Minutes, timeToReset.Seconds);
        }

        /// <summary>
        /// Cards are cleared and deactivated but kept in _slots for reuse.
        /// </summary>
        private void HideAllSlots()
        {
            for (int i = 0; i < _slots.Count; i++)
            {
                _slots[i].Clear();
                _slots[i].gameObject.SetActive(false);
            }
        }

        #endregion UItools
    }
}
