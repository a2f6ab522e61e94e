using UnityEngine;
using UnityEngine.EventSystems;

namespace Polygon
{
    /// <summary>
    /// Serialized drag speeds and the collision flag are kept for the inspector. The drag handlers
    /// do nothing.
    /// </summary>
    public class RenderwareControlWidget : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private float yawDragSpeedMultiplier;

        [SerializeField]
        private float pitchDragSpeedMultiplier;

        [SerializeField]
        private float dollyDragSpeedMultiplier;

        [SerializeField]
        private bool useCollisionClick; 

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
