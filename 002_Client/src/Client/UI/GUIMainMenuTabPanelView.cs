/*
 * Tab panel for the main menu in which the selected tab is also disabled, so it cannot be tapped
 * again while it is active.
 */
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace Client.UI
{
  public class GUIMainMenuTabPanelView : TabPanelView
  {
    protected override void OnTabTapped(UIButtonView button)
    {
      // Drop tab traping when we trying to open content that is forbedden to open 
      if (_extendedDelegate != null && !_extendedDelegate.OnContentWillChange())
        return;
            
      // Tabs are matched with Equals. A button not in the array leaves the active index unchanged
      // but still enables and unselects every tab.
      for (int i = 0; i < _tabButtons.Length; i++) 
      {
        if (_tabButtons[i].Equals(button)) 
        {
          _activeTabIndex = i;
          _tabButtons[i].Enable = false;
          _tabButtons[i].State = ButtonState.Selected;
        } 
        else
        {
          _tabButtons[i].Enable = true;
          _tabButtons[i].State = ButtonState.Unselected;
        }
      }
            
      _delegate?.OnContentChanged(_activeTabIndex);
    }
  }
}
