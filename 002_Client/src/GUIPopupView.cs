using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UISystem;

/// <summary>
/// Popup view
/// </summary>
public class GUIPopupView : View {
    #region Constant
    private const float INITIAL_BUTTON_OFFSET = 56f;
    private const float BUTTON_WIDTH = 328f;
    #endregion

    #region Member
    [Header("Back")]
    /// <summary>
    /// Left button slot (including border)
    /// </summary>
    [SerializeField]
    private RectTransform _rtLeftButtonSlot;

    /// <summary>
    /// Left border
    /// </summary>
    [SerializeField]
    private RectTransform _rtLeftBorder;

    /// <summary>
    /// Border with button slot
    /// </summary>
    [SerializeField]
    private GameObject _objBorderWithButtonSlot;

    /// <summary>
    /// Border without button slot
    /// </summary>
    [SerializeField]
    private GameObject _objFullBorder;

    [Header("Buttons")]
    /// <summary>
    /// Button content
    /// </summary>
    [SerializeField]
    private RectTransform _rtButtonContent;

    /// <summary>
    /// Label of accept button
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _lblAcceptButton;

    /// <summary>
    /// Accept button
    /// </summary>
    [SerializeField]
    private UIButtonView _btnAccept;

    /// <summary>
    /// Label of cancel button
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _lblCancelButton;

    /// <summary>
    /// Cancel button
    /// </summary>
    [SerializeField]
    private UIButtonView _btnCancel;

    /// <summary>
    /// Label of discard button
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _lblDiscardButton;

    /// <summary>
    /// Discard button
    /// </summary>
    [SerializeField]
    private UIButtonView _btnDiscard;

    [Header("Title")]
    /// <summary>
    /// Title label
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _lblTitle;

    /// <summary>
    /// Border under title offset for align
    /// </summary>
    [SerializeField]
    private float _titleBorderOffset;

    /// <summary>
    /// Position for compact title
    /// </summary>
    [SerializeField]
    private RectTransform _rtCompactTitlePosition;

    /// <summary>
    /// Image used to display highlight for title
    /// </summary>
    [SerializeField]
    private Image _imgTitleHightlight;

    [Header("Content")]
    /// <summary>
    /// Body label
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _lblMessage;

    /// <summary>
    /// Icon image
    /// </summary>
    [SerializeField]
    private Image _imgIcon;

    /// <summary>
    /// Is this popup has button slot?
    /// </summary>
    private bool _showButtonSlot;

    /// <summary>
    /// Is this title in compact mode?
    /// </summary>
    private bool _isCompactTitle;

    /// <summary>
    /// Acept callback
    /// </summary>
    private Action _onAcceptCallback = delegate {};

    /// <summary>
    /// Discard callback
    /// </summary>
    private Action _onDiscardCallback = delegate {};

    /// <summary>
    /// Cancel callback
    /// </summary>
    private Action _onCancelCallback = delegate{};

    /// <summary>
    /// Button count
    /// </summary>
    private int _btnCount;
    #endregion

    #region Property
    /// <summary>
    /// Button slot visibility
    /// </summary>
    public bool ShowButtonSlot {
        get { return _showButtonSlot; }
        set {
            _showButtonSlot = value;

            UpdateButtonSlot();
        }
    }
    #endregion

    void Awake() {
        // update button slot to update UI
        UpdateButtonSlot();
    }

    #region Overridden from View
    /// <summary>
    /// Overrides View.Show()
    /// </summary>
    /// <param name="priority">Priority</param>
    public override void Show(int priority) {
        base.Show(priority);

        _btnAccept.Command.Clicked += HandeButtonAcceptClick;
        _btnCancel.Command.Clicked += HandleButtonCancelClick;
        _btnDiscard.Command.Clicked += HandleButtonDiscardClick;
    }

    /// <summary>
    /// Overrides View.Hide()
    /// </summary>
    public override void Hide() {
        _btnAccept.Command.Clicked -= HandeButtonAcceptClick;
        _btnCancel.Command.Clicked -= HandleButtonCancelClick;
        _btnDiscard.Command.Clicked -= HandleButtonDiscardClick;

        _btnAccept.gameObject.SetActive(false);
        _btnCancel.gameObject.SetActive(false);
        _btnDiscard.gameObject.SetActive(false);

        _onAcceptCallback = delegate{};
        _onDiscardCallback = delegate{};
        _onCancelCallback = delegate{};

        _btnCount = 0;

        base.Hide();
    }
    #endregion

    /// <summary>
    /// Setup popup
    /// </summary>
    /// <param name="title">Title</param>
    /// <param name="message">Message</param>
    /// <param name="icon">Icon</param>
    public void Setup(string title, string message, Sprite icon = null) {
        // always disable icon first
        _imgIcon.gameObject.SetActive(false);

        // update title
        if (!string.IsNullOrEmpty(title)) {
            _lblTitle.text = title;
        }

        if (!string.IsNullOrEmpty(message)) {
            _lblMessage.text = message;
        }

        // update icon
        if (icon != null) {
            _imgIcon.sprite = icon;
            _imgIcon.gameObject.SetActive(true);
        }
    }

    public void SetTitleHighlightColor(Color c) {

        _imgTitleHightlight.color = c;
    }

    /// <summary>
    /// Setup popup buttons
    /// </summary>
    /// <param name="acceptButton">Accept label</param>
    /// <param name="acceptCallback">Accept callback</param>
    /// <param name="cancelButton">Cancel label</param>
    /// <param name="cancelCallback">Cancel callback</param>
    /// <param name="discardButton">Discard label</param>
    /// <param name="discardCallback">Discard callback</param>
    public void SetupButtons(string acceptButton = "", Action acceptCallback = null, string cancelButton = "", Action cancelCallback = null, string discardButton = "", Action discardCallback = null) {
        // remove current list buttons
        _btnCount = 0;
        _btnAccept.gameObject.SetActive(false);
        _btnCancel.gameObject.SetActive(false);
        _btnDiscard.gameObject.SetActive(false);

        // update new buttons
        if (!string.IsNullOrEmpty(acceptButton)) {
            _lblAcceptButton.text = acceptButton;
            _btnAccept.gameObject.SetActive(true);
            _btnCount++;
        }

        if (!string.IsNullOrEmpty(cancelButton)) {
            _lblCancelButton.text = cancelButton;
            _btnCancel.gameObject.SetActive(true);
            _btnCount++;
        }

        if (!string.IsNullOrEmpty(discardButton)) {
            _lblDiscardButton.text = discardButton;
            _btnDiscard.gameObject.SetActive(true);
            _btnCount++;
        }

        _onAcceptCallback = acceptCallback != null ? acceptCallback : delegate {};
        _onCancelCallback = cancelCallback != null ? cancelCallback : delegate {};
        _onDiscardCallback = discardCallback != null ? discardCallback : delegate {};

        UpdateButtonSlot();
    }

    /// <summary>
    /// Setup accept button
    /// </summary>
    /// <param name="acceptButton">Title</param>
    /// <param name="acceptCallback">Callback</param>
    public void SetupAcceptButton(string acceptButton, Action acceptCallback) {
        _lblAcceptButton.text = acceptButton;

        _onAcceptCallback = acceptCallback != null ? acceptCallback : delegate {};

        if (!_btnAccept.gameObject.activeSelf) {
            _btnAccept.gameObject.SetActive(true);
            _btnCount++;
        }

        // move this button to 1st place
        _btnAccept.transform.SetAsFirstSibling();

        UpdateButtonSlot();
    }

    /// <summary>
    /// Setup discard button
    /// </summary>
    /// <param name="discardButton">Title</param>
    /// <param name="discardCallback">Callback</param>
    public void SetupDiscardButton(string discardButton, Action discardCallback) {
        _lblDiscardButton.text = discardButton;

        _onDiscardCallback = discardCallback != null ? discardCallback : delegate {};

        if (!_btnDiscard.gameObject.activeSelf) {
            _btnDiscard.gameObject.SetActive(true);
            _btnCount++;
        }

        // move this button to 1st place
        _btnDiscard.transform.SetAsFirstSibling();

        UpdateButtonSlot();
    }

    /// <summary>
    /// Setup cancel button
    /// </summary>
    /// <param name="cancelButton">Title</param>
    /// <param name="cancelCallback">Callback</param>
    public void SetupCancelButton(string cancelButton, Action cancelCallback) {
        _lblCancelButton.text = cancelButton;

        _onCancelCallback = cancelCallback != null ? cancelCallback : delegate {};

        if (!_btnCancel.gameObject.activeSelf) {
            _btnCancel.gameObject.SetActive(true);
            _btnCount++;
        }

        // move this button to 1st place
        _btnCancel.transform.SetAsFirstSibling();

        UpdateButtonSlot();
    }

    /// <summary>
    /// Change title position
    /// </summary>
    /// <param name="compact">Compact?</param>
    public void ChangeTitlePosition(bool compact) {
        _isCompactTitle = compact;

        if (compact) {
            _imgTitleHightlight.rectTransform.localPosition = _rtCompactTitlePosition.localPosition;
        }
        else {
            _imgTitleHightlight.rectTransform.anchoredPosition = Vector2.zero;
        }
    }
        
    /// <summary>
    /// Button Accept click callback
    /// </summary>
    /// <param name="button">Not using</param>
    private void HandeButtonAcceptClick(View button) {
        // execute callback
        _onAcceptCallback();
    }

    /// <summary>
    /// Button Cancel click callback
    /// </summary>
    /// <param name="button">Not using</param>
    private void HandleButtonCancelClick(View button) {
        // execute callback
        _onCancelCallback();
    }

    /// <summary>
    /// Button Discard click callback
    /// </summary>
    /// <param name="button">Not using</param>
    private void HandleButtonDiscardClick(View button) {
        // execute callback
        _onDiscardCallback();
    }

    /// <summary>
    /// Update button slot
    /// </summary>
    private void UpdateButtonSlot() {
        if (_showButtonSlot) {
            // change border
            _objBorderWithButtonSlot.SetActive(true);
            _objFullBorder.SetActive(false);

            // update left border size
            Vector2 borderOffsetMax = _rtLeftBorder.offsetMax;
            borderOffsetMax.x = INITIAL_BUTTON_OFFSET - BUTTON_WIDTH * _btnCount;
            _rtLeftBorder.offsetMax = borderOffsetMax;

            // update left button slot
            Vector2 buttonSlotOffsetMin = _rtLeftButtonSlot.offsetMin;
            buttonSlotOffsetMin.x = INITIAL_BUTTON_OFFSET - BUTTON_WIDTH * _btnCount;
            _rtLeftButtonSlot.offsetMin = buttonSlotOffsetMin;

            // update display pivot
            _rtButtonContent.pivot = new Vector2(1f, 0.5f);
        }
        else {
            // change border
            _objBorderWithButtonSlot.SetActive(false);
            _objFullBorder.SetActive(true);

            // update display pivot
            _rtButtonContent.pivot = new Vector2(1f, 0f);
        }
    }

    #region FSM Logging
    /// <summary>
    /// Overrides: ToString function to show more information
    /// </summary>
    /// <returns>Print string</returns>
    public override string ToString() {
        var result = string.Empty;
        if (_lblTitle != null) {
            result = _lblTitle.text + ":";
        }
        if (_lblMessage != null) {
            result += _lblMessage.text;
        }
        return result;
    }
    #endregion
}
