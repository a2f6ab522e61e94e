/*
 * The move stick: a screen area that takes a touch. A press starts it (OnPress), a drag moves it
 * and, while the finger is held away from where it went down, every frame reports the move
 * (OnMove with the power, 0 to 1 over maxRadius pixels, and the direction), a release ends it
 * (OnRelease); a touch released without moving past the dead zone
 * is a tap on the screen (OnTap). While not Idle-able (Disabled or Locked) it reports nothing.
 */
using Client.Control.Internal;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Client.Control
{
    public class TapJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField] private int _id;
        [SerializeField] private float _maxRadius = 100f;
        [SerializeField] private float _deadZone = 10f;

        private ITapJoystickHandler _handler;
        private Vector2 _downPosition;
        private Vector2 _direction;
        private float _power;

        public InternalJoystickState State { get; private set; }

        public void Init(ITapJoystickHandler handler)
        {
            _handler = handler;
        }

        public void SetLocked(bool locked)
        {
            if (locked)
            {
                if (State == InternalJoystickState.Moved || State == InternalJoystickState.Pressed)
                    _handler.OnCancel(_id);
                State = InternalJoystickState.Locked;
            }
            else if (State == InternalJoystickState.Locked)
            {
                State = InternalJoystickState.Idle;
            }
        }

        public void ResetJoystick()
        {
            if (State != InternalJoystickState.Locked)
                State = InternalJoystickState.Idle;
            _power = 0f;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_handler == null || State == InternalJoystickState.Locked)
                return;
            _downPosition = eventData.position;
            State = InternalJoystickState.Pressed;
            _handler.OnPress(_id);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (State != InternalJoystickState.Pressed && State != InternalJoystickState.Moved)
                return;
            Vector2 offset = eventData.position - _downPosition;
            if (State == InternalJoystickState.Pressed && offset.magnitude < _deadZone)
                return;
            State = InternalJoystickState.Moved;
            _direction = offset.normalized;
            _power = Mathf.Clamp01(offset.magnitude / _maxRadius);
            _handler.OnMove(_id, _power, _direction, false);
        }

        private void Update()
        {
            if (State == InternalJoystickState.Moved)
                _handler.OnMove(_id, _power, _direction, false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (State == InternalJoystickState.Pressed)
                _handler.OnTap(_id, eventData.position);
            else if (State == InternalJoystickState.Moved)
                _handler.OnRelease(_id, _power, _direction);
            else
                return;
            State = InternalJoystickState.Idle;
            _power = 0f;
        }
    }
}
