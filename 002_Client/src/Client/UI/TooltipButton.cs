/*
 * Gives an object of the UI a tooltip: a title and a description, shown by the tooltips of the
 * screen when the object is touched and held.
 */
using UnityEngine;

namespace Client.UI
{
    public class TooltipButton : MonoBehaviour
    {
        public string Title = string.Empty;
        public string Description = string.Empty;
    }
}
