/*
 * A row of tab buttons of which one is chosen. Init names the delegate told of each choice (an
 * ITabViewExtendedDelegate is also asked first, and may refuse it). The tab buttons are those
 * listed in _tabButtons, or, when none are listed, the buttons below the panel in their order. A
 * tap on a tab chooses it (OnTabTapped): the chosen tab shows selected and can no longer be
 * tapped, the others unselected, and the delegate gets its index. SetActiveTab chooses a tab by
 * code, ResetActiveTab the first one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UISystem
{
    public class TabPanelView : View
    {
        [SerializeField]
        protected UIButtonView[] _tabButtons;

        protected int _activeTabIndex;
        protected ITabViewDelegate _delegate;
        protected ITabViewExtendedDelegate _extendedDelegate;

        private readonly HashSet<UIButtonView> _listened = new HashSet<UIButtonView>();

        public int ActiveTabIndex { get { return _activeTabIndex; } }

        public UIButtonView[] TabButtons
        {
            get
            {
                if (_tabButtons == null || _tabButtons.Length == 0)
                {
                    _tabButtons = GetComponentsInChildren<UIButtonView>(true);
                }
                return _tabButtons;
            }
        }

        public void Init(ITabViewDelegate tabDelegate)
        {
            _delegate = tabDelegate;
            _extendedDelegate = tabDelegate as ITabViewExtendedDelegate;
            foreach (UIButtonView tab in TabButtons)
            {
                if (_listened.Add(tab))
                {
                    UIButtonView button = tab;
                    button.Command.Clicked += sender => OnTabTapped(button);
                }
            }
        }

        public void SetActiveTab(int index)
        {
            if (index >= 0 && index < TabButtons.Length)
            {
                OnTabTapped(TabButtons[index]);
            }
        }

        public void ResetActiveTab()
        {
            SetActiveTab(0);
        }

        protected virtual void OnTabTapped(UIButtonView button)
        {
            if (_extendedDelegate != null && !_extendedDelegate.OnContentWillChange())
                return;

            for (int i = 0; i < _tabButtons.Length; i++)
            {
                bool chosen = _tabButtons[i] == button;
                if (chosen)
                {
                    _activeTabIndex = i;
                }
                _tabButtons[i].Enable = !chosen;
                _tabButtons[i].State = chosen ? ButtonState.Selected : ButtonState.Unselected;
            }

            if (_delegate != null)
            {
                _delegate.OnContentChanged(_activeTabIndex);
            }
        }
    }
}
