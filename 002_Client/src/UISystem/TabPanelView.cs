/*
 * A row of tab buttons: one is the active tab. Tapping a tab makes it the active one (the others
 * show unselected) and tells the delegate its index; an extended delegate may refuse the change
 * first. SetActiveTab makes a tab active from code, ResetActiveTab the first one.
 */
using UnityEngine;

namespace UISystem
{
    public class TabPanelView : View
    {
        [SerializeField]
        protected UIButtonView[] _tabButtons = new UIButtonView[0];

        protected int _activeTabIndex;
        protected ITabViewDelegate _delegate;
        protected ITabViewExtendedDelegate _extendedDelegate;

        public int ActiveTabIndex { get { return _activeTabIndex; } }

        public void Init(ITabViewDelegate tabDelegate)
        {
            _delegate = tabDelegate;
            _extendedDelegate = tabDelegate as ITabViewExtendedDelegate;
            for (int i = 0; i < _tabButtons.Length; i++)
            {
                _tabButtons[i].Command.Clicked -= OnTabClicked;
                if (tabDelegate != null)
                    _tabButtons[i].Command.Clicked += OnTabClicked;
            }
        }

        public void SetActiveTab(int index)
        {
            if (index >= 0 && index < _tabButtons.Length)
                OnTabTapped(_tabButtons[index]);
        }

        public void ResetActiveTab()
        {
            SetActiveTab(0);
        }

        private void OnTabClicked(View button)
        {
            OnTabTapped(button as UIButtonView);
        }

        protected virtual void OnTabTapped(UIButtonView button)
        {
            if (_extendedDelegate != null && !_extendedDelegate.OnContentWillChange())
                return;
            for (int i = 0; i < _tabButtons.Length; i++)
            {
                if (_tabButtons[i].Equals(button))
                {
                    _activeTabIndex = i;
                    _tabButtons[i].State = ButtonState.Selected;
                }
                else
                {
                    _tabButtons[i].State = ButtonState.Unselected;
                }
            }
            if (_delegate != null)
                _delegate.OnContentChanged(_activeTabIndex);
        }
    }
}
