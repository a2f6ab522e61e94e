/*
 * Shows one craft ingredient slot. SetupComponent binds an id, sprite and color, and SetupCount
 * later updates the counter text and the full flag; both repaint through UpdateColor. Selecting
 * the slot shows the frame and disables the slot's own button. A click reports the stored id
 * through OnComponentSelect. Show subscribes to the button and Hide unsubscribes, so clicks are
 * only reported while the slot is shown.
 */
using System;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
  public class GUIEquipmentCraftComponentView : View
  {
    [Header("Components")]
    [SerializeField] Image _imgBack;
    [SerializeField] Image _imgItem;
    [SerializeField] Image _imgTopBorder;
    [SerializeField] Image _imgBottomBorder;
    [SerializeField] TextMeshProUGUI _lblCounter;
    [SerializeField] Image _imgFrame;
    [SerializeField] UIButtonView _btnSelect;
    [Header("Colors")]
    [SerializeField] Color _clrNormal;
    [SerializeField] Color _clrFull;
    [SerializeField] Color _clrNormalItem;

    Color _primaryColor;
    int _componentID;
    bool _isSelected;

    public Action<int> OnComponentSelect = a => {};
    
    public int ComponentID { get { return _componentID; } }
    public bool IsFull { get; private set; }
    
    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        _isSelected = value;
        if (_imgFrame.gameObject.activeSelf != value)
          _imgFrame.gameObject.SetActive(value);
        // A selected slot cannot be clicked again, so OnComponentSelect fires only for unselected
        // slots.
        _btnSelect.Enable = !_isSelected;
      }
    }
    
    public override void Show(int priority)
    {
      _btnSelect.Command.Clicked += HandleBtnSelectClick;
      // Reapplies the stored selection so the frame and button match it each time the view is
      // shown.
      IsSelected = _isSelected;
      
      base.Show(priority);
    }

    public override void Hide()
    {
      base.Hide();
      _btnSelect.Command.Clicked -= HandleBtnSelectClick;
    }
    
    public void SetupComponent(int componentID, Sprite componentImage, Color itemColor)
    {
      _componentID = componentID;
      _imgItem.sprite = componentImage;
      _primaryColor = itemColor;
      // A newly bound component counts as not full until SetupCount says otherwise.
      IsFull = false;
      UpdateColor();
    }

    public void SetupCount(string countLabel, bool isFull)
    {
      IsFull = isFull;
      _lblCounter.SetText(countLabel);
      UpdateColor();
    }

    void UpdateColor()
    {
      // Borders and background take the item color in both branches; only the counter color and
      // the icon tint depend on IsFull, and the icon becomes plain white once full.
      if (IsFull)
      {
        _lblCounter.color = _clrFull;
        _imgTopBorder.color = _primaryColor;
        _imgBottomBorder.color = _primaryColor;
        _imgBack.color = _primaryColor;
        _imgItem.color = Color.white;
      }
      else
      {
        _lblCounter.color = _clrNormal;
        _imgTopBorder.color = _primaryColor;
        _imgBottomBorder.color = _primaryColor;
        _imgBack.color = _primaryColor;
        _imgItem.color = _clrNormalItem;
      }
    }

    void HandleBtnSelectClick(UISystem.View button)
    {
      OnComponentSelect(_componentID);
    }
  }
}
