/*
 * Shows up to two recommended artefacts and a button that opens the artefact-choosing widget, and
 * reports clicks outward through two public Action fields. Show wires the click handlers and shows
 * both child views, and Hide unhooks the button. SetArtefacts fills or hides each slot, plays a
 * sound and starts a timer that fades both descriptions after 25 seconds. HideArtefacts hides both
 * slots and cancels that timer. Activation effects are restarted by switching the effect objects
 * off and on, after the line effect has been aimed and stretched toward a source transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UISystem;
using UnityEngine;
using Shared;
using Shared.CommonData;
using Utils;
using I2.Loc;
using DG.Tweening;

namespace Client.UI.Battle.Artefacts
{
    sealed class ArtefactsView : View
    {
        /// <summary>
        /// Seconds that CreateHideDescriptionsCoroutine waits before fading both descriptions.
        /// </summary>
        private const float HIDE_DESCRIPTIONS_DELAY = 25.0f;

        /// <summary>
        /// Both callbacks are null-checked before they are invoked, so leaving them unassigned only
        /// drops the click.
        /// </summary>
        public Action OnOpenWidgetButtonClicked;
        public Action<short> OnArtefactButtonClicked;

        [SerializeField]
        private UIButtonView button;
        [SerializeField]
        private RecommendedArtefactView artefactView1;
        [SerializeField]
        private RecommendedArtefactView artefactView2;
        [SerializeField]
        private EffectView heroEffectView;
        [SerializeField]
        private EffectView activateArtefactLinesEffectView;
        [SerializeField]
        private GameObject fastSelectContainer;
        [SerializeField]
        private GameObject fastSelectHighlightContainer;
        [SerializeField]
        private GameObject collectionHighlightContainer;

        /// <summary>
        /// Width of the line art at X scale 1. SetArtefactLinesTransform divides a distance by it,
        /// so a distance of 590 gives an X scale of 0.5.
        /// </summary>
        [SerializeField]
        private float linesWidthInPixels = 1180.0f;
        /// <summary>
        /// Wwise event posted by PlaySoundOnArtefactsBecomeVisible; an empty or null value skips
        /// the sound.
        /// </summary>
        [SerializeField]
        private string RecommendedArtefactsBecomeAvailableSound = "default_tap";

        /// <summary>
        /// Handle to the pending fade, kept so that a new SetArtefacts or HideArtefacts call can
        /// stop it first.
        /// </summary>
        private Coroutine hideDescriptionsCoroutine = null;
        private Coroutine heroEffectCoroutine = null;

        public override void Show(int priority)
        {
            base.Show(priority);
            // Subscribed with += and removed with -= in Hide, so Show and Hide must alternate or
            // the handler is attached twice.
            button.Command.Clicked += OnButtonClicked;
            // These are plain assignments that replace any earlier handler, which is why Hide does
            // not clear them.
            artefactView1.OnClick = OnArtefactClicked;
            artefactView2.OnClick = OnArtefactClicked;

            // Each child view is shown with its sibling index as its priority.
            artefactView1.Show(artefactView1.transform.GetSiblingIndex());
            artefactView2.Show(artefactView2.transform.GetSiblingIndex());
        }

        public override void Hide()
        {
            base.Hide();
            button.Command.Clicked -= OnButtonClicked;
            artefactView1.Hide();
            artefactView2.Hide();
        }

        private void OnButtonClicked(View button)
        {
            if (OnOpenWidgetButtonClicked != null)
            {
                OnOpenWidgetButtonClicked();
            }
        }

        private void OnArtefactClicked(RecommendedArtefactView artefactView)
        {
            if (OnArtefactButtonClicked != null)
            {
                // Passes the clicked view's DescID, so the listener receives an artefact id rather
                // than the view.
                OnArtefactButtonClicked(artefactView.DescID);
            }
        }

        public void ActivateArtefact(short descID)
        {
            // Hides both slots first, which also cancels the description fade timer.
            HideArtefacts();

            // Any id that does not match the first view falls through to the second view's
            // transform, including an id that matches neither.
            Transform t = descID == artefactView1.DescID ? artefactView1.transform : artefactView2.transform;
            PlayActivateArtefactEffectFromTransform(t);
        }

        public void PlayActivateArtefactFXFromChooseArtefactWidgetButton()
        {
            PlayActivateArtefactEffectFromTransform(button.transform);
        }

        private void PlayActivateArtefactEffectFromTransform(Transform transform)
        {
            SetArtefactLinesTransform(transform);
            // Switching the object off before on makes the activation fire again even if the
            // effect object was already active.
            activateArtefactLinesEffectView.gameObject.SetActive(false);
            activateArtefactLinesEffectView.gameObject.SetActive(true);

            heroEffectView.gameObject.SetActive(false);
            heroEffectView.gameObject.SetActive(true);
        }

        private void SetArtefactLinesTransform(Transform transform)
        {
            activateArtefactLinesEffectView.transform.position = transform.position;

            // With a null camera the world position is used directly as the screen point.
            // Vector2.Angle is unsigned, from 0 to 180 degrees, so a point at (100,100) gives 45
            // and a rotation of 225 degrees.
            Vector2 localPointPositionInArtefactLinesWidget = RectTransformUtility.WorldToScreenPoint(null, activateArtefactLinesEffectView.transform.position);
            Quaternion rotation = Quaternion.Euler(0, 0, Vector2.Angle(Vector2.right, localPointPositionInArtefactLinesWidget) + 180);
            activateArtefactLinesEffectView.transform.rotation = rotation;

            // localPosition.magnitude is the distance from the parent's origin to the source, so
            // only the X scale stretches the lines to that length; Y and Z keep their previous
            // values.
            float scaleX = activateArtefactLinesEffectView.transform.localPosition.magnitude / linesWidthInPixels;
            var initialScale = activateArtefactLinesEffectView.transform.localScale;
            activateArtefactLinesEffectView.transform.localScale = new Vector3(scaleX, initialScale.y, initialScale.z);
        }

        /// <summary>
        /// A slot is filled only when its data IsValid (DescID is not -1), otherwise it is hidden.
        /// The sound and the timer run on every call, even when both slots are invalid.
        /// </summary>
        public void SetArtefacts(RecommendedArtefactData recommendedArtefact1, RecommendedArtefactData recommendedArtefact2)
        {
            if (recommendedArtefact1.IsValid)
            {
                artefactView1.SetArtefact(recommendedArtefact1);
            }
            else
            {
                artefactView1.HideArtefact();
            }

            if (recommendedArtefact2.IsValid)
            {
                artefactView2.SetArtefact(recommendedArtefact2);
            }
            else
            {
                artefactView2.HideArtefact();
            }

            PlaySoundOnArtefactsBecomeVisible();
            StartHideDescriptionsTimer();
        }

        private void PlaySoundOnArtefactsBecomeVisible()
        {
            if (!string.IsNullOrEmpty(RecommendedArtefactsBecomeAvailableSound))
            {
                AkSoundEngine.PostEvent(RecommendedArtefactsBecomeAvailableSound, gameObject);
            }
        }

        private void StartHideDescriptionsTimer()
        {
            // Cancelling first keeps at most one fade pending, so every call restarts the full 25
            // seconds.
            CancelHideDescriptionsTimer();
            hideDescriptionsCoroutine = StartCoroutine(CreateHideDescriptionsCoroutine());
        }

        private void CancelHideDescriptionsTimer()
        {
            if (hideDescriptionsCoroutine != null)
            {
                StopCoroutine(hideDescriptionsCoroutine);
            }
        }

        private IEnumerator CreateHideDescriptionsCoroutine()
        {
            // WaitForSeconds counts scaled time, so a changed Time.timeScale stretches or shortens
            // this delay.
            yield return new WaitForSeconds(HIDE_DESCRIPTIONS_DELAY);
            artefactView1.FadeOutDescription();
            artefactView2.FadeOutDescription();
        }

        public void HideArtefacts()
        {
            CancelHideDescriptionsTimer();
            artefactView1.HideArtefact();
            artefactView2.HideArtefact();
        }

        /// <summary>
        /// Each of these four setters only switches one object on or off; the open-collection
        /// button is hidden by disabling its whole GameObject.
        /// </summary>
        public void ChangeVisibilityFastSelectContainer(bool value)
        {
            fastSelectContainer.SetActive(value);
        }

        public void ChangeVisibilityOpenCollectionButton(bool value)
        {
            button.gameObject.SetActive(value);
        }

        public void ChangeVisibilityFastSelectHighlight(bool value)
        {
            fastSelectHighlightContainer.SetActive(value);
        }

        public void ChangeVisibilityCollectionButtonHighlight(bool value)
        {
            collectionHighlightContainer.SetActive(value);
        }
    }
}
