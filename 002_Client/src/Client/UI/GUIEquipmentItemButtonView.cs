/*
 * Item slot button for the equipment list. SetupItem binds the id and icon, the other setup calls
 * color the frame and pick a sub-level badge, and a click reports the id through OnItemSelect.
 * Selection and Interactable together decide whether the inner button is enabled. Show and Hide
 * add and remove the click subscription in pairs.
 */
using System;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
  public class GUIEquipmentItemButtonView : View
  {
    [SerializeField] Image _imgBack;
    [SerializeField] Image _imgIcon;
    [SerializeField] Image _imgTopBorder;
    [SerializeField] Image _imgBottomBorder;
    [SerializeField] Image _imgNotificationBadge;
    [SerializeField] UIButtonView _btnSelect;

    [Header("Item level")]
    [SerializeField] GameObject _objLevelPanel;    
    [SerializeField] Image _imgLeftLevelEdge;
    [SerializeField] Image _imgRightLevelEdge;
    [SerializeField] Image _imgSubLevel;
    /// <summary>
    /// Badge sprites, indexed by sub-level minus one.
    /// </summary>
    [SerializeField] Sprite[] _imgSubLevels;

    int _itemID;
    bool _isSelected;
    
    public Action<int> OnItemSelect = a => {};

    public int ItemID
    {
      get { return _itemID; }
    }
    
    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        _isSelected = value;        
        // The button is disabled only when the item is both selected and not interactable. For
        // example, selected with Interactable false gives false, while any unselected item stays
        // clickable.
        _btnSelect.Enable = !_isSelected || _interactable;
        _btnSelect.State = ButtonState.None; //HACK: to update image
        _btnSelect.State = _isSelected ? ButtonState.Selected : ButtonState.Unselected;
      }
    }

    bool _interactable = true;
    public bool Interactable
    {
      get { return _interactable; }
      set
      {
        _interactable = value;
        _btnSelect.Enable = !_isSelected || _interactable;
      }
    }

    public override void Show(int priority)
    {
      _btnSelect.Command.Clicked += HandleSelectClick;
      base.Show(priority);
    }

    public override void Hide()
    {
      base.Hide();
      _btnSelect.Command.Clicked -= HandleSelectClick;
    }
    
    public void SetupItem(int itemID, Sprite itemImage)
    {
      _itemID = itemID;
      _imgIcon.sprite = itemImage;
    }

    public void SetupItemLevelColor(Color itemColor)
    {
      _imgBack.color = itemColor;
      _imgTopBorder.color = itemColor;
      _imgBottomBorder.color = itemColor;
      _imgLeftLevelEdge.color = itemColor;
      _imgRightLevelEdge.color = itemColor;
    }

    public void SetupItemSubLevel(int subLevel)
    {
      Sprite sprite = null;
      // Sub-level 1 maps to element 0. Zero, negative values, values past the array length and
      // null entries all hide the level panel; with three sprites, sub-level 4 hides it.
      if (subLevel > 0 && subLevel <= _imgSubLevels.Length)
        sprite = _imgSubLevels[subLevel - 1];

      if (sprite == null)
      {
        if (_objLevelPanel.activeSelf)
          _objLevelPanel.SetActive(false);
      }
      else
      {
        _imgSubLevel.sprite = sprite;
        if (!_objLevelPanel.activeSelf)
          _objLevelPanel.SetActive(true);
      }
    }
    
    public void SwitchNotificationBadge(bool shoudlShow)
    {
      // The badge reference is optional; with none assigned the call does nothing.
      if (_imgNotificationBadge != null)
        _imgNotificationBadge.enabled = shoudlShow;
    }

    void HandleSelectClick(UISystem.View button)
    {
      OnItemSelect(_itemID);
    }
  }
}
