/*
 * The chat (IChatStorage) over the meta server's CHAT command: the global channel is the player's
 * language room (ILanguageRoomInfoProvider: the rooms, the player's room, moving to another);
 * Activate joins it to a meta connection (asks for the rooms and takes the server's pushes of new
 * messages). The channel's history and its messages come from the server; a message is sent to
 * the server, which pushes it back to everybody in the room. Moving to another room resets the
 * channel and loads the new room's history. The senders of the messages received are the chat's
 * users (IChatUserInfoProvider). The black list is kept here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Meta.Client.Network;
using MetaGame;
using Shared.BinarySerializer;
using Shared.Chat;

namespace Client.Core.ChatStorage
{
    /// <summary>
    /// Only Global is served by this storage; the other types are logged and ignored.
    /// </summary>
    public enum ChannelType
    {
        Global,
        Party,
        Friends,
        Private
    }

    public class ChatStorage : IChatStorage, ILanguageRoomInfoProvider, IChatUserInfoProvider, INetworkResponseListener
    {
        /// <summary>
        /// The chat command from the protocol is cast to MetaCommand so it can be passed to
        /// SendQuery and RegisterGlobalHandler.
        /// </summary>
        private const MetaCommand Command = (MetaCommand)Protocol.Command.CHAT;

        private readonly IPlayerData _playerData;
        private readonly ChatChannel _global;
        /// <summary>
        /// The blacklisted user ids are kept only here; adding or removing one raises
        /// OnBlackListUpdated only when the set actually changes.
        /// </summary>
        private readonly HashSet<long> _blackList = new HashSet<long>();
        /// <summary>
        /// Maps each sender's id to the sender object of the last message seen from that id, filled
        /// by ToMessages.
        /// </summary>
        private readonly Dictionary<long, IChatUser> _users = new Dictionary<long, IChatUser>();
        /// <summary>
        /// The storage starts with an empty room list, so LanguageRooms is empty and
        /// CurrentLanguageRoom is null until the first rooms answer arrives.
        /// </summary>
        private LanguageRoomsInfo _rooms = new LanguageRoomsInfo { Rooms = new RoomType[0] };
        /// <summary>
        /// This is null until Activate. Until then, Connect, SendMessage, LoadHistory and
        /// ChangeRoom only log or return.
        /// </summary>
        private IMetaNetwork _network;

        public event Action OnChannelsUpdated = () => { };
        public event Action OnBlackListUpdated = () => { };
        public event Action<ILanguageRoomInfoProvider> InfoWasRefreshed = p => { };

        public ChatStorage(IPlayerData playerData)
        {
            _playerData = playerData;
            // The single channel's handler is this storage, so the channel's sends, marks and
            // history loads come back here.
            _global = new ChatChannel(this, ChannelType.Global);
        }

        /// <summary>
        /// Joins the chat to a meta connection: the server's pushes of new messages are taken and
        /// the rooms asked for; the messages of an earlier connection are dropped.
        /// </summary>
        public void Activate(IMetaNetwork network)
        {
            // The network is set and the push handler registered before the channel is reset and
            // connected. Pushes from this connection are taken from the start, and messages kept
            // from an earlier connection are dropped.
            _network = network;
            network.CommandHandler.RegisterGlobalHandler(Command, new PushHandler(network, this));
            _global.Reset();
            Connect(ChannelType.Global);
        }

        #region IChatStorage

        public ILanguageRoomInfoProvider LanguageRoomInfoProvider
        {
            get { return this; }
        }

        public IChatUserInfoProvider ChatUserInfoProvider
        {
            get { return this; }
        }

        public void Connect(ChannelType channelType)
        {
            // Only the global channel can connect, and only after Activate.
            if (channelType != ChannelType.Global || _network == null)
            {
                Log.w("Chat: no {0} channel to connect", channelType);
                return;
            }
            // The channel stays in Connecting until OnRoomsInfo gets a good answer. A refused
            // answer returns before SetState, so it leaves the channel in Connecting.
            _global.SetState(ChatChannel.ChannelState.Connecting);
            // The rooms request has no body; its answer goes to the same OnRoomsInfo that
            // ChangeRoom uses.
            _network.SendQuery(Command, (byte)ChatSubCommand.GetLanguageRooms, null, this).ResponseHandler(OnRoomsInfo);
        }

        public void Disconnect(ChannelType channelType)
        {
            if (channelType == ChannelType.Global)
                _global.SetState(ChatChannel.ChannelState.Disconnected);
        }

        public IEnumerable<IChatChannel> GetAllChannels()
        {
            return new IChatChannel[] { _global };
        }

        public IChatChannel GetChannel(ChannelType type, long playerID = -1L)
        {
            // Any other channel type gives null, whatever player id is passed.
            return type == ChannelType.Global ? _global : null;
        }

        public bool IsUserInBlackList(long userId)
        {
            return _blackList.Contains(userId);
        }

        public int GetUsersCountInBlackList()
        {
            return _blackList.Count;
        }

        public IEnumerable<long> GetUsersFromBlackList()
        {
            return _blackList;
        }

        public void AddUserToBlackList(long userId)
        {
            // HashSet.Add returns false for an id already listed, so a duplicate raises no event.
            if (_blackList.Add(userId))
                OnBlackListUpdated();
        }

        public void RemoveUserFromBlackList(long userId)
        {
            if (_blackList.Remove(userId))
                OnBlackListUpdated();
        }

        public void SendMessage(string message, ChannelType type, long playerID = -1L)
        {
            if (type != ChannelType.Global || _network == null)
            {
                Log.w("Chat: no {0} channel to send to", type);
                return;
            }
            // A sent message is not added locally. It reaches the channel only when the server
            // pushes it back through OnNewMessages. The response is used only to log a refusal.
            _network.SendQuery(Command, (byte)ChatSubCommand.SendMessage, new SendMessageRequest { Content = message }, this)
                .ResponseHandler(msg =>
                {
                    if (!msg.IsOk)
                        Log.e("Chat: the message was refused: {0}", msg.ResponseState);
                });
        }

        public void MarkReaded(ChannelType type, IChatMessage message)
        {
            // Only ChatMessage instances can be marked. Any other message, or one already read,
            // changes nothing and raises no event.
            var chatMessage = message as ChatMessage;
            if (chatMessage == null || chatMessage.IsReaded)
                return;
            chatMessage.MarkAsReaded();
            _global.MessagesReaded();
        }

        /// <summary>
        /// The history of the player's room; a refused request leaves the channel without it (the
        /// after callback is called either way).
        /// </summary>
        public void LoadHistory(ChannelType type, long playerID = -1L, Action beforeCallback = null, Action afterCallback = null)
        {
            // The before-callback runs first, even when the request is not sent.
            if (beforeCallback != null)
                beforeCallback();
            if (type != ChannelType.Global || _network == null)
            {
                Log.w("Chat: no {0} channel history", type);
                if (afterCallback != null)
                    afterCallback();
                return;
            }
            _network.SendQuery(Command, (byte)ChatSubCommand.GetHistory, null, this).ResponseHandler(msg =>
            {
                // A history answer counts only while its room is still the current one. An answer
                // for a room the player has since left is dropped, but the after-callback still
                // runs.
                var info = msg.IsOk ? msg.ResponseData as GlobalMessagesInfo : null;
                if (info == null)
                    Log.e("Chat: no history: {0}", msg.ResponseState);
                else if (info.RoomId == _rooms.CurrentRoomId)
                    _global.SetHistory(ToMessages(info));
                if (afterCallback != null)
                    afterCallback();
            });
        }

        #endregion

        #region ILanguageRoomInfoProvider

        public RoomType CurrentLanguageRoom
        {
            // This is null while the current room id is not in the list, as it is before the first
            // rooms answer.
            get { return _rooms.Rooms.FirstOrDefault(r => r.Id == _rooms.CurrentRoomId); }
        }

        public RoomType[] LanguageRooms
        {
            get { return _rooms.Rooms; }
        }

        /// <summary>
        /// A room the server refuses leaves the player where it is.
        /// </summary>
        public void ChangeRoom(long id)
        {
            if (_network == null)
                return;
            // A successful answer goes through OnRoomsInfo, which detects the move and reloads the
            // history there.
            _network.SendQuery(Command, (byte)ChatSubCommand.ChangeLanguageRoom, new ChangeRoomRequest { RoomId = id }, this)
                .ResponseHandler(OnRoomsInfo);
        }

        #endregion

        IChatUser IChatUserInfoProvider.GetChatUser(long userId)
        {
            IChatUser user;
            // This returns null for a user who has sent no message that ToMessages has seen.
            return _users.TryGetValue(userId, out user) ? user : null;
        }

        private void OnRoomsInfo(ClientMessage msg)
        {
            // A failed answer still raises InfoWasRefreshed, so listeners hear back either way;
            // the rooms and the channel state are left as they were.
            var info = msg.IsOk ? msg.ResponseData as LanguageRoomsInfo : null;
            if (info == null)
            {
                Log.e("Chat: no language rooms: {0}", msg.ResponseState);
                InfoWasRefreshed(this);
                return;
            }
            // A move is counted only when a room was already set and the new room differs. For
            // example, 3 to 5 is a move, but 0 to 5 is not. So the first answer loads no history,
            // which waits for a LoadHistory call.
            bool moved = _rooms.CurrentRoomId != 0 && _rooms.CurrentRoomId != info.CurrentRoomId;
            _rooms = info;
            var room = CurrentLanguageRoom;
            _global.Name = room != null ? room.Name : string.Empty;
            // Connected is set on every good rooms answer, whether it comes from Connect or from
            // ChangeRoom.
            _global.SetState(ChatChannel.ChannelState.Connected);
            if (moved)
            {
                // The old room's messages are cleared before the new room's history is asked for.
                // Pushes are dropped until that history arrives.
                _global.Reset();
                LoadHistory(ChannelType.Global);
            }
            InfoWasRefreshed(this);
            OnChannelsUpdated();
        }

        private void OnNewMessages(IDataStruct data)
        {
            var info = data as GlobalMessagesInfo;
            // Pushes for another room, or any that arrive before the history is loaded, are
            // dropped. The channel never holds new messages ahead of its history.
            if (info != null && info.RoomId == _rooms.CurrentRoomId && !_global.IsChannelHistoryLoadRequired())
                _global.AddMessages(ToMessages(info));
        }

        private IChatMessage[] ToMessages(GlobalMessagesInfo info)
        {
            var messages = new IChatMessage[info.Messages.Length];
            for (int i = 0; i < messages.Length; i++)
            {
                // Each message is built with the current server time delta, then given its
                // relation to the local player.
                var message = ChatMessage.CreateFromChatMessage(info.Messages[i], _playerData.ServerTimeDelta.Get());
                message.InitRelationshipWithCurrentPlayer(_playerData);
                // The user map is overwritten with the sender from each message, so the latest
                // message from an id wins.
                _users[message.Sender.Id] = message.Sender;
                messages[i] = message;
            }
            return messages;
        }

        private class PushHandler : AbstractHandler
        {
            public PushHandler(IMetaNetwork network, ChatStorage owner) : base(network)
            {
                // The server's NewMessages pushes on the chat command are routed to the owner's
                // OnNewMessages.
                RegisterHandler((byte)ChatSubCommand.NewMessages, owner.OnNewMessages);
            }
        }
    }
}
