/*
 * Gives an object of the UI a tooltip: a title and a description, shown by the tooltips of the
 * screen (TooltipsController) when the object is touched and held, on the layer over the
 * screens, and hidden when the finger is lifted.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Client.UI
{
    public class TooltipButton : MonoBehaviour, TooltipsController.ITooltipOwner, IPointerDownHandler, IPointerUpHandler
    {
        public string Title = string.Empty;
        public string Description = string.Empty;

        public void OnPointerDown(PointerEventData eventData)
        {
            TooltipsController tooltips = TooltipsController.Instance;
            if (enabled && tooltips != null)
                tooltips.ShowTooltip(this, Title, Description, transform as RectTransform, UISystem.Constants.WindowsLayer.High, 0f, TooltipPositionSide.Top, true, null);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            TooltipsController tooltips = TooltipsController.Instance;
            if (tooltips != null)
                tooltips.HideTooltip(this, true);
        }
    }
}
