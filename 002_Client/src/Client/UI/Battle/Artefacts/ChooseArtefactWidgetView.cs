/*
 * Passive view of the artefact-choosing window. It holds the filter toggle, tab panel, title, slot
 * row, info panel, close button and table, and exposes them directly or through setter-only
 * properties so the controller can wire its callbacks. Show displays the child views and resets
 * the tabs to the first one on every showing; Hide hides them again.
 */
using UISystem;
using UnityEngine;

namespace Client.UI.Battle.Artefacts
{
    sealed class ChooseArtefactWidgetView : View
    {
        [SerializeField]
        private UIToggleView recommendedToggle;

        [SerializeField]
        private TabPanelView filters;
        public TMPro.TextMeshProUGUI ScreenTitle;

        [SerializeField]
        private ArtefactSlotsView slotsView;

        [SerializeField]
        private ArtefactInfoView artefactInfoView;


        public UIButtonView CloseButton;
        public UIDynamicTable ArtefactsTable;

        [SerializeField]
        private GameObject CloseButtonHighlightContainer;

        /// <summary>
        /// A setter-only property that passes the delegate to the tab panel's Init; the controller
        /// sets it to null when it unsubscribes.
        /// </summary>
        public ITabViewDelegate FiltersDelegate
        {
            set
            {
                filters.Init(value);
            }
        }

        /// <summary>
        /// This replaces the toggle command's handler rather than adding to it, so only one
        /// listener is ever attached.
        /// </summary>
        public UIToggleCommand.OnToggledHandler OnRecommendedValueChanged
        {
            set
            {
                recommendedToggle.Command().Toggled = value;
            }
        }

        public bool IsRecommendedFilterEnabled
        {
            get
            {
                return recommendedToggle.IsSelected;
            }
            set
            {
                recommendedToggle.IsSelected = value;
            }
        }

        public ArtefactSlotsView SlotsView
        {
            get
            {
                return slotsView;
            }
        }

        public ArtefactInfoView ArtefactInfoView
        {
            get
            {
                return artefactInfoView;
            }
        }

        public override void Show(int priority)
        {
            base.Show(priority);

            filters.Show(filters.transform.GetSiblingIndex());
            // Every showing starts on tab 0, which the controller treats as all artefacts.
            filters.SetActiveTab(0);

            artefactInfoView.Show(artefactInfoView.transform.GetSiblingIndex());
            slotsView.Show(slotsView.transform.GetSiblingIndex());
        }

        public override void Hide()
        {
            base.Hide();
            filters.Hide();
            artefactInfoView.Hide();
            slotsView.Hide();
        }

        public void ChangeVisibilityCloseButton(bool value)
        {
            CloseButton.gameObject.SetActive(value);
        }

        public void ChangeVisibilityCloseButtonHighlight(bool value)
        {
            CloseButtonHighlightContainer.SetActive(value);
        }

        /// <summary>
        /// The Activate button lives inside the info view, so both of its setters forward there.
        /// </summary>
        public void ChangeVisibilityActivateButton(bool value)
        {
            artefactInfoView.ChangeVisibilityActivateButton(value);
        }

        public void ChangeVisibilityActivateButtonHighlight(bool value)
        {
            artefactInfoView.ChangeVisibilityActivateButtonHighlight(value);
        }
    }
}
