/*
 * Controls the artefacts hub screen. Its laboratory, collection and black market buttons forward
 * clicks to public actions that the owner assigns. Feature notifications toggle badges and the
 * translocator state on the view. ShowWindow registers four listeners on the Artefacts feature,
 * binds the research data and subscribes the button clicks, and HideWindow undoes all three before
 * the base hide. While research has started, the view shows a timer built from the research
 * completion time and the server time delta; otherwise the timer is hidden.
 */
using System;
using FeaturesNotification;
using Shared;
using Shared.Meta;
using Shared.Protocol.PlayerContext;
using TimeSpan = System.TimeSpan;

namespace Client.UI
{
    public class ArtefactsWindowController : UISystem.BaseWindowController, FeaturesNotification.IPlayerFeatureUser
    {
        /// <summary>
        /// These start as empty lambdas so the click handlers can invoke them without a null check.
        /// </summary>
        public Action OnLaboratoryClick = () => { };
        public Action OnCollectionClick = () => { };
        public Action OnBlackMarketClick = () => { };

        private readonly FeaturesNotification.IFeatureAvailabilityNotifier _featureNotifier;
        private readonly IReadOnlyBindType<IArtefactResearch> _artefactResearchBinding;
        /// <summary>
        /// Offset between server and local time, read each time the research timer is set.
        /// </summary>
        private readonly IReadOnlyBindType<TimeSpan> _serverTimeDeltaBinding;

        public ArtefactsWindowController(FeaturesNotification.IFeatureAvailabilityNotifier featureNotifier,
                                        IReadOnlyBindType<IArtefactResearch> artefactResearchBinding,
                                        IReadOnlyBindType<TimeSpan> serverTimeDeltaBinding)
            : base(null, UISystem.Constants.WindowType.GUI_2_30_artefacts_screen)
        {
            _featureNotifier = featureNotifier;
            _artefactResearchBinding = artefactResearchBinding;
            _serverTimeDeltaBinding = serverTimeDeltaBinding;
        }

        private ArtefactsWindowView _localView;
        /// <summary>
        /// Cached cast of View, retried while View is not an ArtefactsWindowView.
        /// </summary>
        private ArtefactsWindowView localView
        {
            get
            {
                if (_localView == null)
                {
                    _localView = View as ArtefactsWindowView;
                }
                return _localView;
            }
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);

            // Each handler is registered for the Artefacts feature with its own one-element id
            // array, and Unregister(this) in HideWindow removes all four at once.
            _featureNotifier.RegisterFeatureListener(this, OnTranslocatorCompleteChange, FeaturesNotification.FeatureAvailabilityNotifier.Feature.Artefacts,
                                                     new int[] { 2 });
            _featureNotifier.RegisterFeatureListener(this, OnTranslocatorAvailableChange, FeaturesNotification.FeatureAvailabilityNotifier.Feature.Artefacts,
                                                     new int[] { 1 });
            _featureNotifier.RegisterFeatureListener(this, OnCollectionNotifChange, FeaturesNotification.FeatureAvailabilityNotifier.Feature.Artefacts,
                                                     new int[] { 3 });
            _featureNotifier.RegisterFeatureListener(this, OnBlackMarketNotifChange, FeaturesNotification.FeatureAvailabilityNotifier.Feature.Artefacts,
                                                     new int[] { 4 });

            // The research binding stays attached while the window is shown and is detached in
            // HideWindow.
            _artefactResearchBinding.Bind(OnArtefactResearchChanged, true);
            
            localView.laboratoryBtn.Command.Clicked += HandleLaboratoryClick;
            localView.collectionBtn.Command.Clicked += HandleCollectionClick;
            localView.blackMarketBtn.Command.Clicked += HandleBlackMarketClick;
        }
        
        public override void HideWindow()
        {
            // Listeners, click handlers and the binding are all released before the base hide.
            _featureNotifier.Unregister(this);
            
            localView.laboratoryBtn.Command.Clicked -= HandleLaboratoryClick;
            localView.collectionBtn.Command.Clicked -= HandleCollectionClick;
            localView.blackMarketBtn.Command.Clicked -= HandleBlackMarketClick;
            
            _artefactResearchBinding.Detach(OnArtefactResearchChanged);
            
            base.HideWindow();
        }
        
        public override string GetPathToView()
        {
            return "Assets/_DATA/GUI/windows/2_30_artefacts_screen/GUI_2_30_artefacts_screen.prefab";
        }

        private void HandleLaboratoryClick(UISystem.View view)
        {
            OnLaboratoryClick();
        }

        private void HandleCollectionClick(UISystem.View view)
        {
            OnCollectionClick();
        }

        private void HandleBlackMarketClick(UISystem.View view)
        {
            OnBlackMarketClick();
        }

        private void OnTranslocatorCompleteChange(bool isActive)
        {
            localView.SetTranslocatorReady(isActive);
        }

        private void OnTranslocatorAvailableChange(bool isActive)
        {
            localView.SetTranslocatorNotActive(isActive);
        }

        private void OnCollectionNotifChange(bool isActive)
        {
            // Badge visibility follows the notifier's flag directly.
            localView.collectionNotificationBadge.enabled = isActive;
        }

        private void OnBlackMarketNotifChange(bool isActive)
        {
            localView.blackMarketNotificationBadge.enabled = isActive;
        }

        private void OnArtefactResearchChanged(IArtefactResearch artefactResearch)
        {
            // The timer is shown only for non-null research whose status is Started; any other
            // case, including null data, hides it.
            if (artefactResearch != null && artefactResearch.Research != null && 
                artefactResearch.Research.Status == ArtefactResearchStatus.Started)
            {
                // CompleteTime is Unix time converted to DateTime, and the view receives it
                // together with the current server time delta.
                DateTime startTime = UnixTime.UnixTimeToDateTime(artefactResearch.Research.CompleteTime);
                TimeSpan serverTimeDelta = _serverTimeDeltaBinding.Get();
                localView.SetTranslocatorTimer(startTime, serverTimeDelta);
                return;
            }

            localView.HideTranslocatorTimer();
        }
    }
}
