/*
 * The small stick of an ability button that aims: an underlay and a nub that follows the touch
 * within the underlay (at most maxOffset pixels from its centre), shown while the button is held,
 * tinted when the aim is in the cancel zone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MobaUI
{
    public class MiniJoystickUi : MonoBehaviour
    {
        public enum MiniJoystickState
        {
            Normal,
            CanCancel,
        }

        public RectTransform RectTransformUnderlay;
        public RectTransform RectTransformNub;
        [SerializeField] private Image _underlayImage;
        [SerializeField] private Color _normalColor = Color.white;
        [SerializeField] private Color _cancelColor = Color.red;

        private int _maxOffset;

        public MiniJoystickState State { get; private set; }

        public void Init(int maxOffset)
        {
            _maxOffset = maxOffset;
            Hide();
        }

        public void Show()
        {
            RectTransformUnderlay.gameObject.SetActive(true);
            RectTransformNub.gameObject.SetActive(true);
        }

        public void Hide()
        {
            RectTransformUnderlay.gameObject.SetActive(false);
            RectTransformNub.gameObject.SetActive(false);
            RectTransformNub.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Moves the nub to the touch offset, kept within the underlay; returns where the nub is.
        /// </summary>
        public Vector2 SetTouchOffset(Vector2 offset)
        {
            if (offset.magnitude > _maxOffset)
                offset = offset.normalized * _maxOffset;
            RectTransformNub.anchoredPosition = offset;
            return offset;
        }

        public void SetState(MiniJoystickState state)
        {
            State = state;
            _underlayImage.color = state == MiniJoystickState.CanCancel ? _cancelColor : _normalColor;
        }
    }
}
