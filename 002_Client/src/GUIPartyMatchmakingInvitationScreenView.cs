/*
 * View for an incoming party matchmaking invite. It shows the localized invite text, the inviter's
 * name with account status and server text, and an optional warning about another server. Button
 * clicks go through private UnityEvents to listeners that the owner adds. Show enables both
 * buttons and hooks up the clicks. Hide unhooks them and drops every added listener, so owners
 * must add their listeners again after each hide.
 */
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.Events;
using I2.Loc;
using Shared.CommonData;
using Client.UI;

public class GUIPartyMatchmakingInvitationScreenView: View
{
    [SerializeField]
    private TextMeshProUGUI _lblInvite;

    [SerializeField]
    private PlayerNameContainer _playerNameContainer;

    [Header("Colors")]
    public Color ClrGoodPing = Color.green;
    public Color ClrAveragePing = Color.yellow;
    public Color ClrBadPing = Color.red;

    [SerializeField]
    private UIButtonView _btnAccept;

    [SerializeField]
    private UIButtonView _btnReject;

    [SerializeField]
    private GameObject _warningParent;

    private UnityEvent _onClickButtonAccept = new UnityEvent();
    private UnityEvent _onClickButtonNo = new UnityEvent();

    public Color MainTextColor
    {
        get
        {
            return _lblInvite.color;
        }
    }
    
    public override void Show(int priority)
    {
        base.Show(priority);

        // Unlocks buttons that LockButtons may have left disabled during an earlier showing.
        UnLockButtons();

        // These subscriptions use += with no prior removal, so each Show must be paired with a
        // Hide to avoid a second subscription.
        _btnAccept.Command.Clicked += OnButtonAcceptClicked;
        _btnReject.Command.Clicked += OnButtonRejectClicked;
    }

    public override void Hide()
    {
        _btnAccept.Command.Clicked -= OnButtonAcceptClicked;
        _btnReject.Command.Clicked -= OnButtonRejectClicked;

        _onClickButtonAccept.RemoveAllListeners();
        _onClickButtonNo.RemoveAllListeners();

        base.Hide();
    }

    public void SetInviterText(string name, AccountType accountType, string serverText)
    {
        _lblInvite.text = ScriptLocalization.Get("party_matchmaking_screen/invite_screen_text");
        // The server text is appended directly after the nickname, with no separator.
        string finalText = string.Format("{0}{1}", TextMeshInlineHelper.PlayerNickWithStatus(name, accountType), serverText);
        
        _playerNameContainer.SetName(finalText);
    }

    public void SetShowOtherServerWarning(bool showWarning)
    {
        _warningParent.SetActive(showWarning);
    }

    public void AddAcceptListener(UnityAction acceptListener)
    {
        _onClickButtonAccept.AddListener(acceptListener);
    }

    public void RemoveAcceptListener(UnityAction acceptListener)
    {
        _onClickButtonAccept.RemoveListener(acceptListener);
    }

    public void AddRejectListener(UnityAction rejectListener)
    {
        _onClickButtonNo.AddListener(rejectListener);
    }

    public void RemoveRejectListener(UnityAction rejectListener)
    {
        _onClickButtonNo.RemoveListener(rejectListener);
    }

    private void OnButtonAcceptClicked(View button)
    {
        _onClickButtonAccept.Invoke();
    }

    private void OnButtonRejectClicked(View button)
    {
        _onClickButtonNo.Invoke();
    }

    /// <summary>
    /// Disables both buttons until UnLockButtons or the next Show enables them again.
    /// </summary>
    public void LockButtons()
    {
        _btnAccept.Enable = false;
        _btnReject.Enable = false;
    }

    public void UnLockButtons()
    {
        _btnAccept.Enable = true;
        _btnReject.Enable = true;
    }
}
