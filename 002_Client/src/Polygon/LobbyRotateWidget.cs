using UnityEngine;
using UnityEngine.EventSystems;

namespace Polygon
{
    /// <summary>
    /// Turns the lobby model about the vertical axis as the finger drags across the widget;
    /// ResetTarget turns it back as it stood and lets it go.
    /// </summary>
    public class LobbyRotateWidget : MonoBehaviour, IBeginDragHandler, IDragHandler
    {
        [SerializeField]
        float _degreesPerPixel = 0.5f;

        Transform _target;
        Quaternion _targetStartRotation;
        Vector2 _lastPosition;

        public Transform Target
        {
            set
            {
                ResetTarget();
                _target = value;
                if (_target != null)
                {
                    _targetStartRotation = _target.localRotation;
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _lastPosition = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_target != null)
            {
                _target.Rotate(0f, -(eventData.position.x - _lastPosition.x) * _degreesPerPixel, 0f);
            }
            _lastPosition = eventData.position;
        }

        public void ResetTarget()
        {
            if (_target != null)
            {
                _target.localRotation = _targetStartRotation;
                _target = null;
            }
        }
    }
}
