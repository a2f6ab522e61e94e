/*
 * Unity view for the artefact collection screen. It holds the tab filter panel, the dynamic
 * scroll, the info panel and the help button, and gives the controller thin pass-through methods.
 * Show resets the tabs and scroll and subscribes to the help click; Hide unsubscribes and hides
 * the children before the base hide.
 */
using System;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class ArtefactsCollectionWindowView : View
    {
        /// <summary>
        /// Effect names that the controller preloads into the scene pool; an empty name turns off
        /// preloading for that effect.
        /// </summary>
        [Header("Effects")]
        public string canUpgradeFx;
        public string onUpgradeFx;

        [Header("Elements")]

        [SerializeField]
        private TabPanelView _filters;
        [SerializeField]
        private UIDynamicScrollView _scroll;
        [SerializeField]
        private ArtefactInfoPanelView _infoPanel;
        
        [Header("Button help")]
        [SerializeField]
        private UIButtonView _helpButton;

        public Action OnBtnHelpCallback;

        public override void Show(int priority)
        {
            base.Show(priority);
            // The tab panel is shown with its own sibling index as priority and the scroll with
            // this view's priority, and both are reset on every show.
            _filters.Show(_filters.transform.GetSiblingIndex());
            _filters.ResetActiveTab();
            _scroll.Show(GetPriority());
            _scroll.Reset();
            // Subscribed on each Show and paired with the removal in Hide.
            _helpButton.Command.Clicked += OnBtnHelpClick;
        }

        public override void Hide()
        {
            _helpButton.Command.Clicked -= OnBtnHelpClick;
            _filters.Hide();
            _scroll.Hide();
            _infoPanel.Hide();
            base.Hide();
        }

#region setup
        public void SetupDelegates(ITabViewDelegate tabDelegate, IScrollViewDataSource scrollDataSource, IScrollViewDelegate scrollDelegate)
        {
            _filters.Init(tabDelegate);
            _scroll.Setup(scrollDelegate, scrollDataSource);
        }

        public void SetInfoPanelDelegate(IArtefactInfoPanelViewDelegate targetDelegate)
        {
            _infoPanel.SetDelegate(targetDelegate);
        }
#endregion
        
        public void SwitchToTab(int index)
        {
            _filters.SetActiveTab(index);
        }

        public void SetArtefactForInfoPanel(ArtefactViewData artefactViewData, bool showPremiumIfNeeded)
        {
            _infoPanel.SetArtefactData(artefactViewData, showPremiumIfNeeded);
        }

#region ScrollView
        public void ClearScroll()
        {
            _scroll.Clear();
        }

        public void ReloadScrollData()
        {
            _scroll.ReloadData();
        }

        public void ResetScroll()
        {
            _scroll.Reset();
        }

        public void ScrollToIndex(int index)
        {
            _scroll.ScrollToIndex(index);
        }

        public void UpdateItemCellAtIndex(int index)
        {
            _scroll.UpdateCellAtIndex(index);
        }
        
        public UIScrollViewCell GetCellByIndex(int index)
        {
            return _scroll.GetCellForIndex(index);
        }
#endregion
        
        
        private void OnBtnHelpClick(View view)
        {
            // Forwards only when the controller has set a callback; the controller clears it when
            // the window hides.
            if (OnBtnHelpCallback != null)
            {
                OnBtnHelpCallback();
            }
        }
    }
}
