/*
 * Main-menu section button whose enabled state also sets its look. An enabled button collapses to
 * its icon with the normal color; a disabled one expands with its section name, highlight and
 * selected color. Pressing and releasing keep that pairing, and the notification badge is toggled
 * separately.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UISystem;


namespace Client.UI
{
  public class GUIMainMenuStateButtonView : UIButtonView
  {
    [SerializeField]    MainMenuButtonType _type;
    [SerializeField]    bool _modal;

    [SerializeField]    Image _imgNotificationBadge;
    [SerializeField]    TextMeshProUGUI _lblSectionName;
    [SerializeField]    Image _imgHighlight;
    [SerializeField]    Image _imgIcon;

    public MainMenuButtonType Type { get { return _type; } }
    public bool IsModal { get { return _modal; } }
    
    public void SwitchNotificationBadge(bool shouldShow)
    {
      // With no badge assigned there is nothing to toggle.
      if (_imgNotificationBadge == null)
        return;
      
      if (_imgNotificationBadge.enabled != shouldShow)
        _imgNotificationBadge.enabled = shouldShow;
    }   


    public override bool Enable
    {
      get { return button.interactable; }
      set
      {
        if (button.interactable != value)
          button.interactable = value;
        
        // While the object is inactive only the interactable flag changes; the collapse or expand
        // runs on a later set.
        if(isActiveAndEnabled && gameObject.activeSelf)
          if (value)
            Collapse();
          else
            Expand();        
      }
    }

    [ContextMenu("Expand")]
    void Expand()
    {
      _lblSectionName.enabled = true;
      _imgHighlight.enabled = true;
      ApplySelectedColor(true);
    }

    [ContextMenu("Collapse")]
    void Collapse()
    {
      _lblSectionName.enabled = false;
      _imgHighlight.enabled = false;
      ApplyNormalColor(true);
    }

    void PressedCollapsed()
    {
      _lblSectionName.enabled = false;
      _imgHighlight.enabled = false;
      
      base.OnPressed();
    }

    public override void OnPressed()
    {
      // Disabled buttons, and buttons not using the pressed color, ignore the press and skip
      // base.OnPressed entirely.
      if (UsePressedColor && Enable)
        PressedCollapsed();
    }

    public override void OnReturnToNormalFromPressed()
    {
      base.OnReturnToNormalFromPressed();

      // After the base resets the press, this restores the collapsed or expanded look that matches
      // Enable.
      if (UsePressedColor)
      {
        if(Enable)
          Collapse();
        else
          Expand();
      }
    }
  }
}
