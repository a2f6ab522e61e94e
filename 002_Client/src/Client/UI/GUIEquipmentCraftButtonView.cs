/*
 * Drives the craft button's look from its enabled state. Enabling it tints the arrow with the
 * enabled color and shows the highlight; disabling it uses the disabled color and hides the
 * highlight.
 */
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
  public class GUIEquipmentCraftButtonView : UIButtonView
  {
    [SerializeField] Image _imgHighlight;
    [SerializeField] Image _imgCraftArrow;
    [SerializeField] Color _clrDisabledArrow;
    [SerializeField] Color _clrEnabledArrow;

    public override bool Enable
    {
      get { return button.interactable; }
      set
      {
        // Interactable and SetActive are only written when they change, while the arrow color is
        // reassigned on every set.
        if (button.interactable != value)
          button.interactable = value;
        
        if (value)
        {
          _imgCraftArrow.color = _clrEnabledArrow;
          if(!_imgHighlight.gameObject.activeSelf)
            _imgHighlight.gameObject.SetActive(true);
        }
        else
        {
          _imgCraftArrow.color = _clrDisabledArrow;
          if(_imgHighlight.gameObject.activeSelf)
            _imgHighlight.gameObject.SetActive(false);
        }
      }
    }
  }
}
