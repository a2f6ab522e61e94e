/*
 * The main menu's chat screen: the messages of the player's language room (the chat storage's
 * global channel) listed by ChatMessagesScrollHandler, a text sent with the send button, and the
 * room's name, whose button opens the language rooms popup (LanguageRoomsPopupController) to move
 * to another room. Avatars are art (blank here): each sender shows the none avatar.
 */
using Client.Core;
using Client.Core.ChatStorage;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    /// <summary>
    /// Drives the chat screen and serves as its message scroll's spinner/empty-notice handler and
    /// avatar source, so ChatMessagesScrollHandler calls back into this controller for both.
    /// </summary>
    public class GUIChatScreenController : BaseWindowController, IChatMessageScrollHandler, IAvatarProvider
    {
        private const string PrefabPath = "Assets/_DATA/GUI/windows/ChatScreen/ChatScreen.prefab";

        /// <summary>
        /// Source of the global channel (messages sent and listed) and of the language room info
        /// (the current room and the room list).
        /// </summary>
        private readonly IChatStorage _storage;
        private readonly long _playerId;
        /// <summary>
        /// Made anew on each show and detached from its channel on hide, so a hidden screen keeps
        /// no live channel.
        /// </summary>
        private ChatMessagesScrollHandler _messages;
        /// <summary>
        /// The popup last opened by the rooms button; held only so hiding the screen can hide it
        /// too.
        /// </summary>
        private LanguageRoomsPopupController _roomsPopup;

        public GUIChatScreenController(IChatStorage storage, long playerId)
            : base(null, UISystem.Constants.WindowType.ChatScreen)
        {
            _storage = storage;
            _playerId = playerId;
        }

        private GUIChatScreenView LocalView
        {
            get { return View as GUIChatScreenView; }
        }

        public override string GetPathToView()
        {
            return PrefabPath;
        }

        /// <summary>
        /// Order matters: the room label is filled by calling OnRoomsRefreshed once, since the
        /// event only covers later refreshes; the handler must exist before Setup hands it to the
        /// scroll, and the channel is set before Reset so the list reloads from that channel.
        /// </summary>
        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            LocalView.BtnSend.Command.Clicked += OnSendClicked;
            LocalView.BtnRooms.Command.Clicked += OnRoomsClicked;
            _storage.LanguageRoomInfoProvider.InfoWasRefreshed += OnRoomsRefreshed;
            OnRoomsRefreshed(_storage.LanguageRoomInfoProvider);
            _messages = new ChatMessagesScrollHandler(this, this, _playerId);
            LocalView.Messages.Setup(_messages, _messages, _messages);
            _messages.ChangeChannel(_storage.GetChannel(ChannelType.Global));
            LocalView.Messages.Reset();
        }

        /// <summary>
        /// Undoes OnWindowWillShow: detaches the channel with null, drops both subscriptions,
        /// empties the list and hides any open rooms popup before the base hide.
        /// </summary>
        public override void OnWindowWillHide()
        {
            _messages.ChangeChannel(null);
            _storage.LanguageRoomInfoProvider.InfoWasRefreshed -= OnRoomsRefreshed;
            LocalView.BtnSend.Command.Clicked -= OnSendClicked;
            LocalView.BtnRooms.Command.Clicked -= OnRoomsClicked;
            LocalView.Messages.Clear();
            if (_roomsPopup != null)
                WindowsPool.Instance.HideWindow(_roomsPopup);
            _roomsPopup = null;
            base.OnWindowWillHide();
        }

        /// <summary>
        /// Empty or null text sends nothing; the field is cleared only after SendMessage returns.
        /// </summary>
        private void OnSendClicked(View sender)
        {
            string text = LocalView.Input.Text;
            if (string.IsNullOrEmpty(text))
                return;
            _storage.GetChannel(ChannelType.Global).SendMessage(text);
            LocalView.Input.Text = string.Empty;
        }

        /// <summary>
        /// Each click builds a new popup and overwrites the held reference; its buttons call the
        /// provider's ChangeRoom directly. With no current room the popup gets id 0.
        /// </summary>
        private void OnRoomsClicked(View sender)
        {
            var rooms = _storage.LanguageRoomInfoProvider;
            _roomsPopup = new LanguageRoomsPopupController();
            _roomsPopup.Rooms = rooms.LanguageRooms;
            _roomsPopup.CurrentRoomId = rooms.CurrentLanguageRoom != null ? rooms.CurrentLanguageRoom.Id : 0;
            _roomsPopup.ButtonWasClicked += rooms.ChangeRoom;
            WindowsPool.Instance.ShowWindow(_roomsPopup, UISystem.Constants.WindowsLayer.High);
        }

        private void OnRoomsRefreshed(ILanguageRoomInfoProvider rooms)
        {
            var room = rooms.CurrentLanguageRoom;
            // The key is built from the lowercased room name, e.g. a room named "English" looks up
            // "chat/languages/english"; no current room leaves the label empty.
            LocalView.LblRoom.text = room != null ? I2.Loc.ScriptLocalization.Get("chat/languages/" + room.Name.ToLower()) : string.Empty;
        }

        #region IChatMessageScrollHandler

        public void SwitchSpinner(bool isEnabled)
        {
            LocalView.Spinner.SetActive(isEnabled);
        }

        public void SwitchEmptyListMessage(bool isEnabled)
        {
            LocalView.EmptyList.SetActive(isEnabled);
        }

        #endregion

        #region IAvatarProvider

        public void GetAvatar(short avatarId, System.Action<short, Sprite> callback)
        {
            // The callback runs at once with the none avatar, which is null, so each sender gets
            // no sprite.
            callback(avatarId, GetNoneAvatar());
        }

        public Sprite GetNoneAvatar()
        {
            return null;
        }

        #endregion
    }
}
