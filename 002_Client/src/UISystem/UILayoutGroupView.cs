/*
 * A view that lays its children out in a row or a column: AddChild puts an object at its end.
 */
using UnityEngine;

namespace UISystem
{
    [RequireComponent(typeof(RectTransform))]
    public class UILayoutGroupView : View
    {
        public void AddChild(Transform child)
        {
            child.SetParent(transform, false);
            child.SetAsLastSibling();
        }
    }
}
