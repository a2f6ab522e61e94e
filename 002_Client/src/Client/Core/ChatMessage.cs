/*
 * Chat message model built from server message types by static factories. Each factory converts
 * the send date to local time, adds a server delta, and colors nicknames in the content. After
 * creation, callers can link the message to the current player (authorship and @-mention) and
 * refresh sender details from a user storage through a callback. Read tracking is separate from
 * the read flag: StartReading schedules the CanBeMarkedAsReaded event after a short delay,
 * FinishReading cancels it, and MarkAsReaded sets the flag.
 */
using System;
using Client.Core;
using UISystem;
using Shared.Chat;
using Shared.CommonData;


namespace Client.Core {
    /// <summary>
    /// Class-Model, description to chat message.
    /// </summary>
    public class ChatMessage : IChatMessage {
        /// <summary>
        /// Delay passed to the state scheduler before CanBeMarkedAsReaded fires.
        /// </summary>
        private const float MarkAsReadedDelay = 0.1f;

        private string _message;
        private DateTime _sendTime;
        private DateTime _sendTimeUtc;
        private bool _isReaded;
        private ChatUser _sender;
        /// <summary>
        /// True while a read notification is scheduled, so StartReading does not schedule it twice.
        /// </summary>
        private bool _isMarkingAsReaded;
        private TimeSpan _serverDelta;
        /// <summary>
        /// Starts with an empty handler, so firing needs no null check.
        /// </summary>
        public event Action<IChatMessage> CanBeMarkedAsReaded = a => { };

        public ChatMessage() {
        }

        public void MarkAsReaded() {
            _isReaded = true;
        }

        public void UpdateUserData(IUsersStorage usersStorage) {
            // The storage answers through HandleUserDataUpdate, which overwrites the sender's
            // name, avatar and account type, replacing placeholder values from the slim and
            // private factories.
            usersStorage.Get(Sender.Id, HandleUserDataUpdate);
        }

        public void InitRelationshipWithCurrentPlayer(IPlayerData currentPlayer) {
            WrittenByCurrentPlayer = _sender.Id == currentPlayer.PlayerID;
            // A plain substring test, so a player named Ann also counts as mentioned by "@Anna".
            // The message must come from a factory, because the default constructor leaves the
            // sender and text null.
            MentionCurrentPlayer = _message.Contains("@" + currentPlayer.CommonData.Get().PlayerName);
        }

        /// <summary>
        /// Example: a 12:00 UTC send date on a UTC+2 device with a 30-second delta gives SendTime
        /// 14:00:30, while SendTimeUtc keeps 12:00.
        /// </summary>
        public static ChatMessage CreateFromChatMessage(GlobalMessage msg, TimeSpan serverDelta) {
            var res = new ChatMessage {
                _sender = new ChatUser {
                    Id = msg.UserId, Name = msg.UserName, AvatarId = (short) msg.AvatarId,
                    AccountType = msg.AccountType
                },
                _message = ColorNicks(msg.Content), _sendTime = msg.SendDate.ToLocalTime() + serverDelta,
                _sendTimeUtc = msg.SendDate, _isReaded = msg.IsRead, _serverDelta = serverDelta
            };
            return res;
        }

        /// <summary>
        /// Slim messages carry no name, avatar or read flag, so the sender gets a placeholder such
        /// as "#Player42", avatar 0 and player account type, and the message starts unread.
        /// </summary>
        public static ChatMessage CreateFromSlimMessage(SlimMessage msg, TimeSpan serverDelta) {
            var res = new ChatMessage {
                _sender = new ChatUser {
                    Id = msg.FromPlayerId, Name = "#Player" + msg.FromPlayerId, AvatarId = 0,
                    AccountType = AccountType.PLAYER
                },
                _message = ColorNicks(msg.Content), _sendTime = msg.SendDate.ToLocalTime() + serverDelta,
                _sendTimeUtc = msg.SendDate, _serverDelta = serverDelta
            };
            return res;
        }

        /// <summary>
        /// Uses the same placeholder sender as slim messages but keeps the server's read state.
        /// </summary>
        public static ChatMessage CreateFromPrivateMessage(PrivateMessage msg, TimeSpan serverDelta) {
            var res = new ChatMessage {
                _sender = new ChatUser {
                    Id = msg.FromPlayerId, Name = "#Player" + msg.FromPlayerId, AvatarId = 0,
                    AccountType = AccountType.PLAYER
                },
                _message = ColorNicks(msg.Content), _sendTime = msg.SendDate.ToLocalTime() + serverDelta,
                _sendTimeUtc = msg.SendDate, _isReaded = msg.IsRead, _serverDelta = serverDelta
            };
            return res;
        }

        /// <summary>
        /// Test data: id 3 gives "Message 3" timed three minutes ahead, while SendTimeUtc is the
        /// current time without that offset.
        /// </summary>
        public static ChatMessage CreateFakeMessage(int id) {
            var res = new ChatMessage {
                _message = "Message " + id,
                _sender = new ChatUser {
                    Id = id,
                    Name = "Playername" + id,
                    AvatarId = 0,
                    AccountType = AccountType.PLAYER
                },
                _sendTime = DateTime.Now + new TimeSpan(0, id, 0),
                _sendTimeUtc = DateTime.Now.ToUniversalTime(),
                _serverDelta = new TimeSpan(0, id, 0)
            };
            return res;
        }

        private void HandleUserDataUpdate(IUserData data) {
            _sender.Name = data.Name;
            _sender.AvatarId = data.AvatarID;
            _sender.AccountType = data.AccountType;
        }

        #region Property (Getter or Setter)

        public IChatUser Sender {
            get { return _sender; }
        }

        public string Message {
            get { return _message; }
        }

        public DateTime SendTime {
            get { return _sendTime; }
        }

        public DateTime SendTimeUtc {
            get { return _sendTimeUtc; }
        }

        public bool IsReaded {
            get { return _isReaded; }
        }

        public bool WrittenByCurrentPlayer { get; private set; }
        public bool MentionCurrentPlayer { get; private set; }

        #endregion

        public void StartReading() {
            if (!IsReaded && !_isMarkingAsReaded) {
                _isMarkingAsReaded = true;
                Director.Instance.StateScheduler.Schedule(FireCanBeMarkedAsReaded, MarkAsReadedDelay);
            }
        }

        public void FinishReading() {
            if (_isMarkingAsReaded) {
                // The second argument is passed as false to the scheduler.
                Director.Instance.StateScheduler.Unschedule(FireCanBeMarkedAsReaded, false);
                _isMarkingAsReaded = false;
            }
        }

        /// <summary>
        /// The pending flag is not cleared when the event fires, so FinishReading must run before
        /// StartReading can schedule again.
        /// </summary>
        private void FireCanBeMarkedAsReaded() {
            CanBeMarkedAsReaded(this);
        }

        private static string ColorNicks(string text) {
            return ChatMessageHelper.ColorNicks(text);
        }
    }
}
