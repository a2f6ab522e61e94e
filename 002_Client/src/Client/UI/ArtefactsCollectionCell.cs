/*
 * Holds one scroll-view row of artefact slot views and relays slot clicks through OnCellClick with
 * the cell and the clicked slot. It fills slots with view data, registers feature badge listeners
 * and marks the selected slot. It also starts or removes tap effects, registering each effect with
 * the owning window. Slot click handlers are attached in Awake and removed in OnDestroy.
 */
using System;
using FeaturesNotification;
using UnityEngine;
using UISystem;

namespace Client.UI
{
    public class ArtefactsCollectionCell : UIScrollViewCell
    {
        public int rowIndex;
        public ArtefactCollectionSlotView[] slots;
        
        /// <summary>
        /// Starts as a no-op so invoking it without subscribers does not throw.
        /// </summary>
        public Action<ArtefactsCollectionCell, ArtefactCollectionSlotView> OnCellClick = (a, b) => { };

        private void Awake()
        {
            for (int i = 0, cnt = slots.Length; i < cnt; ++i)
            {
                slots[i].Command.Clicked += OnSlotClick;
            }
        }

        private void OnDestroy()
        {
            for (int i = 0, cnt = slots.Length; i < cnt; ++i)
            {
                slots[i].Command.Clicked -= OnSlotClick;
            }
        }

        public void UnregisterFeatureBadges(IFeatureAvailabilityNotifier featureNotifier)
        {
            for (int i = 0; i < slots.Length; ++i)
            {
                featureNotifier.Unregister(slots[i]);
            }
        }

        public void SetSlotData(int index, ArtefactViewData data, bool isSelected, IFeatureAvailabilityNotifier featureNotifier = null)
        {
            // Indexes beyond the slot array are ignored; null data hides the slot after the slot
            // is given the null.
            if(index >= slots.Length)
                return;
            
            slots[index].SetArtefactViewData(data, isSelected);
            slots[index].gameObject.SetActive(data != null);

            if (data != null)
            {
                if (featureNotifier != null)
                {
                    // Old listeners are removed first so a reused slot doesn't keep badges of the
                    // artefact it showed before. The two registrations differ only in the second
                    // key element and the badge callback.
                    featureNotifier.Unregister(slots[index]);
                    featureNotifier.RegisterFeatureListener(slots[index], slots[index].OnBadgeNewSet,     FeatureAvailabilityNotifier.Feature.Artefacts, new int[] { 3, 1, data.artefactData.Id });
                    featureNotifier.RegisterFeatureListener(slots[index], slots[index].OnBadgeUpgradeSet, FeatureAvailabilityNotifier.Feature.Artefacts, new int[] { 3, 2, data.artefactData.Id });
                }
                else
                {
                    // Without a notifier both badges are cleared.
                    slots[index].OnBadgeNewSet(false);
                    slots[index].OnBadgeUpgradeSet(false);
                }
            }
        }

        public void SetSelected(ArtefactViewData data)
        {
            for (int i = 0, cnt = slots.Length; i < cnt; ++i)
            {
                // Compares by reference, so only the exact same view data instance is selected,
                // not a new instance for the same artefact.
                slots[i].SetSelected(slots[i].artefactViewData == data);
            }
        }

        public ArtefactCollectionSlotView GetSlotByData(ArtefactViewData data)
        {
            for (int i = 0; i < slots.Length; ++i)
            {
                if (slots[i].artefactViewData == data)
                {
                    return slots[i];
                }
            }
            return null;
        }
        
        public void ShowTapEffect(ArtefactsCollectionWindowView rootWindowView, ArtefactViewData data)
        {
            for (int i = 0, cnt = slots.Length; i < cnt; ++i)
            {
                // Each slot's previous on-tap effect is removed before a new one is tried. The
                // loop stops at the first slot that returns an effect, so at most one plays and
                // later slots are untouched.
                var hideEffect = slots[i].HideOnTapEffect();
                if(hideEffect != null)
                    rootWindowView.UnregisterFX(hideEffect);
                
                var effectView = slots[i].ShowOnTapEffect(rootWindowView.onUpgradeFx, data);
                if (effectView != null)
                {
                    rootWindowView.RegisterNewFX(effectView);
                    effectView.PlayEffect();
                    break;
                }

            }
            rootWindowView.UpdateFxPriority();
        }
        
        public void RegisterEffects(ArtefactsCollectionWindowView rootWindowView)
        {
            for (int i = 0, cnt = slots.Length; i < cnt; ++i)
            {
                // Every slot that returns a tap-me effect gets it registered and played.
                var effectView = slots[i].ShowTapMeEffect(rootWindowView.canUpgradeFx);
                if (effectView != null)
                {
                    rootWindowView.RegisterNewFX(effectView);
                    effectView.PlayEffect();
                }
            }
            rootWindowView.UpdateFxPriority();
        }

        public void UnregisterEffects(ArtefactsCollectionWindowView rootWindowView)
        {
            // Removes both effect kinds from every slot; priority is not recomputed here.
            for (int i = 0, cnt = slots.Length; i < cnt; ++i)
            {
                var hideEffect = slots[i].HideTapMeEffect();
                if(hideEffect != null)
                    rootWindowView.UnregisterFX(hideEffect);
                
                hideEffect = slots[i].HideOnTapEffect();
                if(hideEffect != null)
                    rootWindowView.UnregisterFX(hideEffect);
            }
        }

        private void OnSlotClick(View view)
        {
            // A sender that is not a slot view reaches handlers as null.
            OnCellClick((this), (view as ArtefactCollectionSlotView));
        }
    }
}
