/*
 * Shows an ability popup with icon, header and overview text, forwarding clicks on a fullscreen
 * close button to ClickClose while visible.
 */
using System;
using Client;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

public class GUIPopupAbilityView : View
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private TextMeshProUGUI _header;
    [SerializeField]
    private TextMeshProUGUI _overview;
    [SerializeField]
    private UIButtonView _closeButtonFullscreen;

    /// <summary>
    /// Starts as an empty delegate so HandleCloseClick can invoke it with no subscriber without a
    /// null check.
    /// </summary>
    public Action ClickClose = () => { };

    private string _iconPath;

    public override void Show(int priority)
    {
        base.Show(priority);
        
        // Removing first keeps repeated Show calls from attaching the handler twice.
        _closeButtonFullscreen.Command.Clicked -= HandleCloseClick;
        _closeButtonFullscreen.Command.Clicked += HandleCloseClick;
    }

    public override void Hide()
    {
        _closeButtonFullscreen.Command.Clicked -= HandleCloseClick;

        base.Hide();
    }

    public void SetupData(string iconPath, string header, string overview)
    {
        // The cached path skips reloading the sprite when the same icon is set again.
        if (_iconPath != iconPath)
        {
            _icon.sprite = ResourceSystem.Instance.LoadAsset<Sprite>(iconPath);
            _iconPath = iconPath;
        }

        if (_header.text != header)
        {
            _header.text = header;
        }

        if (_overview.text != overview)
        {
            _overview.text = overview;
        }
    }

    void HandleCloseClick(View button) => ClickClose();
}
