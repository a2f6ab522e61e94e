/*
 * View of the artefacts hub, with buttons and notification badges for the laboratory, collection
 * and black market. The translocator has two flags, each driving its own badge, and a shared
 * notification badge that any setter recomputes from both. Its timer is shown and hidden through
 * the timer's parent object.
 */
using System;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public class ArtefactsWindowView : View
    {
        [Header("Laborotory")]
        public UIButtonView laboratoryBtn;
        
        [SerializeField]
        private GameObject _translocatorNotificationBadge;
        
        [SerializeField]
        private GameObject _translocatorCompleteBadge;
        
        [SerializeField]
        private GameObject _translocatorNotActiveBadge;
        
        [SerializeField]
        private TimerLabel _translocatorActiveTimer;
        
        [Header("Collection")]
        public UIButtonView collectionBtn;
        public Image collectionNotificationBadge;
        
        [Header("Black market")]
        public UIButtonView blackMarketBtn;
        public Image blackMarketNotificationBadge;
        
        /// <summary>
        /// Both flags are kept so that either setter can recompute the shared badge from the
        /// current pair.
        /// </summary>
        private bool _isTranslocatorReady;
        private bool _isTranslocatorNotActive;

        public void SetTranslocatorReady(bool value)
        {
            _isTranslocatorReady = value;
            _translocatorCompleteBadge.gameObject.SetActive(_isTranslocatorReady);
            
            UpdateTranslocatorNotificationBadge();
        }
        
        public void SetTranslocatorNotActive(bool value)
        {
            _isTranslocatorNotActive = value;
            _translocatorNotActiveBadge.gameObject.SetActive(_isTranslocatorNotActive);
            
            UpdateTranslocatorNotificationBadge();
        }

        public void HideTranslocatorTimer()
        {
            // The timer's parent is hidden, so the container around the label disappears with it.
            _translocatorActiveTimer.transform.parent.gameObject.SetActive(false);
        }
        
        public void SetTranslocatorTimer(DateTime date, TimeSpan serverDelta)
        {
            _translocatorActiveTimer.transform.parent.gameObject.SetActive(true);
            // The label follows a bound offset; this one is the offset as the controller read it.
            _translocatorActiveTimer.SetDate(date, new BindType<TimeSpan>(serverDelta));
        }

        private void UpdateTranslocatorNotificationBadge()
        {
            // Shown when either flag is set. For example, ready false and not-active true still
            // shows it.
            _translocatorNotificationBadge.gameObject.SetActive(_isTranslocatorReady || _isTranslocatorNotActive);
        }
    }
}
