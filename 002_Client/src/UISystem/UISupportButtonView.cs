/*
 * Button with a new-messages badge. The badge starts at zero scale, pops in with an elastic tween
 * when messages arrive, and is hidden when the button is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem {

    [RequireComponent(typeof(Button))]
    public class UISupportButtonView: UIButtonView {

        private static float IMAGE_TWEEN_DURATION = 0.7f;

        [SerializeField]
        private Image mNewMessages;

        [SerializeField]
        private Image mGlowBackGround;
        
        protected override void Awake() {
            base.Awake();
            SetLocalScaleToZero();
        }
        /// <summary>
        /// Only disables the badge image. Its scale stays at one until the next arrival resets it.
        /// </summary>
        public override void OnClicked() {
            base.OnClicked();
            mNewMessages.enabled = false;
        }

        private void SetLocalScaleToZero() {
            mNewMessages.rectTransform.localScale = Vector3.zero;
        }

        public void OnNewMessagesRecieved(int count) {
            mNewMessages.enabled = true;
            // Resetting the scale to zero first makes every arrival replay the full pop, even when
            // the badge is already showing.
            SetLocalScaleToZero();
            mNewMessages.rectTransform.DOScale(Vector3.one, IMAGE_TWEEN_DURATION).SetEase(Ease.OutElastic);
        }
    }
}
