/*
 * Friend list row. UpdateCellData stores a FriendData and fills in the name, level, rating, online
 * status colors and background; UpdateFullStateCell then picks which action buttons and request
 * label show for the relationship. SwitchCellPattern turns on a search layout that treats every
 * row as unrelated. The five buttons are subscribed in Show and removed in Hide. Each click passes
 * the stored FriendData to the matching action, which defaults to a no-op so unassigned actions
 * can still be invoked.
 */
using I2.Loc;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

public class FriendCell : UIScrollViewCell
{
  [Header("Main section")]
  [SerializeField] Image _imgCellBG;
  [SerializeField] Image _imgPlayerAvatar;
  [SerializeField] Image _imgPlayerStatus;
  [SerializeField] Client.UI.PlayerNameContainer _playerName;
  [SerializeField] TextMeshProUGUI _lblPlayerLevel;
  [SerializeField] TextMeshProUGUI _lblPlayerRating;
  [SerializeField] TextMeshProUGUI _lblPlayerStatus;
  [SerializeField] TextMeshProUGUI _lblRecentPlayed;
  [Header("Functional section")]
  [SerializeField] TextMeshProUGUI _lblRequestStatus;
  [SerializeField] UIButtonView _btnAccept;
  [SerializeField] UIButtonView _btnDecline;
  [SerializeField] UIButtonView _btnDelete;
  [SerializeField] UIButtonView _btnInvite;
  /// <summary>
  /// The layout switch never hides the profile button, so it stays available in every relationship
  /// state.
  /// </summary>
  [SerializeField] UIButtonView _btnProfile;  
  [Header("BG colors")]
  [SerializeField] Color _clrRequestBG;
  [SerializeField] Color _clrOnlineBG;
  [SerializeField] Color _clrOfflineBG;
  [Header("Status colors")]
  [SerializeField] Color _clrStatusOnline;
  [SerializeField] Color _clrStatusInGame;
  [SerializeField] Color _clrStatusOffline;
  [Header("Label colors")]
  [SerializeField] Color _clrNameOnline;
  [SerializeField] Color _clrNameOffline;

  Client.UI.FriendData _data;
  /// <summary>
  /// Search mode flag; it persists across data updates and is applied on every layout pass.
  /// </summary>
  bool _isSearchOnly;

  public System.Action<Client.UI.FriendData> OnButtonAcceptClicked = a => {};
  public System.Action<Client.UI.FriendData> OnButtonInviteClicked = a => {};
  public System.Action<Client.UI.FriendData> OnButtonDeleteClicked = a => {};
  public System.Action<Client.UI.FriendData> OnButtonProfileClicked = a => {};
  public System.Action<Client.UI.FriendData> OnButtonDeclineClicked = a => {};
  
  public override void Show(int priority)
  {
    base.Show(priority);
    // Subscriptions are added after base.Show and removed before base.Hide, so the handlers are
    // attached only between those two calls.
    _btnAccept.Command.Clicked += HandleButtonAcceptClick;
    _btnInvite.Command.Clicked += HandleButtonInviteClick;
    _btnDelete.Command.Clicked += HandleButtonDeleteClick;
    _btnDecline.Command.Clicked += HandleButtonDeclineClick;
    _btnProfile.Command.Clicked += HandleButtonProfileClick;
  }

  public override void Hide()
  {
    _btnAccept.Command.Clicked -= HandleButtonAcceptClick;
    _btnInvite.Command.Clicked -= HandleButtonInviteClick;
    _btnDelete.Command.Clicked -= HandleButtonDeleteClick;
    _btnDecline.Command.Clicked -= HandleButtonDeclineClick;
    _btnProfile.Command.Clicked -= HandleButtonProfileClick;
    base.Hide();
  }
  
  public void SwitchCellPattern(bool isSearchOnly)
  {
    _isSearchOnly = isSearchOnly;
    // Re-lays out the buttons immediately for the current data. Before any data is set, only the
    // flag is stored and UpdateCellData applies it later.
    UpdateFullStateCell();
  }
  
  public void UpdateAvatar(Sprite avatar)
  {
    // A null avatar leaves whatever sprite the image already had.
    if(avatar != null)
      _imgPlayerAvatar.sprite = avatar;
  }

  public void UpdateCellData(Client.UI.FriendData incomData)
  {
    // The data is stored first because UpdateFullStateCell and the click handlers read _data.
    _data = incomData;
    _playerName.SetName(TextMeshInlineHelper.PlayerNickWithStatus(incomData.Name, incomData.AccountType));
    // SafeFormat inserts the level into the localized friend_level_format string.
    _lblPlayerLevel.SetText(StringUtil.SafeFormat(ScriptLocalization.Get("friends_screen/friend_level_format"), incomData.Level));
    // The 0 format rounds the rating to a whole number; for example, 1523.6 shows as 1524.
    _lblPlayerRating.text = $"{incomData.Rating:0}";
    // This is set before UpdateFullStateCell, which hides the label again for Confirmed, Incoming
    // and Outgoing, so only Undefined rows keep it.
    _lblRecentPlayed.gameObject.SetActive(incomData.IsRecentPlayed);
    
    UpdateFullStateCell();
    // Any pending relationship overrides the online/offline background with the request color;
    // online states share name colors, RecentlyOnline and Offline share the offline ones.
    switch (incomData.OnlineStatus)
    {
      case Shared.Protocol.FriendOnlineStatus.Online:
        // For example, an online player with an Outgoing request gets _clrRequestBG, while a
        // Confirmed one gets _clrOnlineBG.
        _imgCellBG.color = incomData.Relationship == Shared.Protocol.FriendRequestStatus.Confirmed ? _clrOnlineBG : _clrRequestBG;
        _playerName.SetColor(_clrNameOnline);
        _lblPlayerLevel.color = _clrNameOnline;
        _lblPlayerStatus.SetText(ScriptLocalization.Get("friends_screen/online_status"));
        _lblPlayerStatus.color = _clrStatusOnline;
        _imgPlayerStatus.color = _clrStatusOnline;
        break;
      
      case Shared.Protocol.FriendOnlineStatus.InGroup:
        _imgCellBG.color = incomData.Relationship == Shared.Protocol.FriendRequestStatus.Confirmed ? _clrOnlineBG : _clrRequestBG;
        _playerName.SetColor(_clrNameOnline);
        _lblPlayerLevel.color = _clrNameOnline;
        _lblPlayerStatus.SetText(ScriptLocalization.Get("friends_screen/in_group_status"));
        _lblPlayerStatus.color = _clrStatusInGame;
        _imgPlayerStatus.color = _clrStatusInGame;
        break;
      
      // Sync and async battles share the in-battle label.
      case Shared.Protocol.FriendOnlineStatus.InSyncBattle:
      case Shared.Protocol.FriendOnlineStatus.InAsyncBattle:
        _imgCellBG.color = incomData.Relationship == Shared.Protocol.FriendRequestStatus.Confirmed ? _clrOnlineBG : _clrRequestBG;
        _playerName.SetColor(_clrNameOnline);
        _lblPlayerLevel.color = _clrNameOnline;
        _lblPlayerStatus.SetText(ScriptLocalization.Get("friends_screen/in_battle_status"));
        _lblPlayerStatus.color = _clrStatusInGame;
        _imgPlayerStatus.color = _clrStatusInGame;
        break;
      
      // RecentlyOnline differs from Offline only in its localized status text.
      case Shared.Protocol.FriendOnlineStatus.RecentlyOnline:
        _imgCellBG.color = incomData.Relationship == Shared.Protocol.FriendRequestStatus.Confirmed ? _clrOfflineBG : _clrRequestBG;
        _playerName.SetColor(_clrNameOffline);
        _lblPlayerLevel.color = _clrNameOffline;
        _lblPlayerStatus.SetText(ScriptLocalization.Get("friends_screen/away_status"));
        _lblPlayerStatus.color = _clrStatusOffline;
        _imgPlayerStatus.color = _clrStatusOffline;
        break;
      
      case Shared.Protocol.FriendOnlineStatus.Offline:
        _imgCellBG.color = incomData.Relationship == Shared.Protocol.FriendRequestStatus.Confirmed ? _clrOfflineBG : _clrRequestBG;
        _playerName.SetColor(_clrNameOffline);
        _lblPlayerLevel.color = _clrNameOffline;
        _lblPlayerStatus.SetText(ScriptLocalization.Get("friends_screen/offline_status"));
        _lblPlayerStatus.color = _clrStatusOffline;
        _imgPlayerStatus.color = _clrStatusOffline;
        break;
    }
  }
  
  void UpdateFullStateCell()
  {
    // With no data there is nothing to lay out; SwitchCellPattern can reach this before
    // UpdateCellData has run.
    if(_data == null)
      return;

    var status = _data.Relationship;
    // In search mode every status is shown as one not yet related (Undefined), which leaves the
    // invite button as the only action.
    if(_isSearchOnly)
      status = Shared.Protocol.FriendRequestStatus.Undefined;
    
    switch (status)
    {
      case Shared.Protocol.FriendRequestStatus.Confirmed:
        // A confirmed friend can only be deleted, so the request label is cleared and only the
        // delete button is shown.
        _lblRequestStatus.SetText(string.Empty);
        _btnAccept.gameObject.SetActive(false);
        _btnDecline.gameObject.SetActive(false);
        _btnInvite.gameObject.SetActive(false);
        _btnDelete.gameObject.SetActive(true);
        // Undefined leaves the recent-played label as UpdateCellData set it.
        _lblRecentPlayed.gameObject.SetActive(false);
        break;
      
      case Shared.Protocol.FriendRequestStatus.Incoming:
        // The I2 Localization call passes the right-to-left fix flag and
        // FRIEND_REQUEST_STATUS_CHARACTERS_COUNT as the line-length limit for right-to-left text.
        _lblRequestStatus.SetText(ScriptLocalization.Get("friends_screen/confirm_friend_request_status", true, (int)Client.Constants.FRIEND_REQUEST_STATUS_CHARACTERS_COUNT));
        // An incoming request shows both accept and decline.
        _btnAccept.gameObject.SetActive(true);
        _btnDecline.gameObject.SetActive(true);
        _btnInvite.gameObject.SetActive(false);
        _btnDelete.gameObject.SetActive(false);
        _lblRecentPlayed.gameObject.SetActive(false);
        break;
      
      case Shared.Protocol.FriendRequestStatus.Outgoing:
        _lblRequestStatus.SetText(ScriptLocalization.Get("friends_screen/waiting_for_answer_status", true, (int)Client.Constants.FRIEND_REQUEST_STATUS_CHARACTERS_COUNT));
        _btnAccept.gameObject.SetActive(false);
        // An outgoing request offers decline without accept.
        _btnDecline.gameObject.SetActive(true);
        _btnInvite.gameObject.SetActive(false);
        _btnDelete.gameObject.SetActive(false);
        _lblRecentPlayed.gameObject.SetActive(false);
        break;
      
      case Shared.Protocol.FriendRequestStatus.Undefined:
      // Unknown statuses fall back to the Undefined layout.
      default:
        _lblRequestStatus.SetText(string.Empty);
        _btnAccept.gameObject.SetActive(false);
        _btnDecline.gameObject.SetActive(false);
        // Unrelated players, and every row in search mode, get only the invite button.
        _btnInvite.gameObject.SetActive(true);
        _btnDelete.gameObject.SetActive(false);
        break;

    }
  }
  
  /// <summary>
  /// Each handler ignores the clicked button and passes the row's current _data, which is still
  /// null if clicked before UpdateCellData.
  /// </summary>
  void HandleButtonAcceptClick(View button) 
  {
    OnButtonAcceptClicked(_data);
  }
  
  void HandleButtonInviteClick(View button) 
  {
    OnButtonInviteClicked(_data);
  }
  
  void HandleButtonDeleteClick(View button) 
  {
    OnButtonDeleteClicked(_data);
  }

  void HandleButtonDeclineClick(View button) 
  {
    OnButtonDeclineClicked(_data);
  }

  void HandleButtonProfileClick(View button) 
  {
    OnButtonProfileClicked(_data);
  }
}
