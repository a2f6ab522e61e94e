/*
 * A channel of the chat (IChatChannel): the messages the chat storage (its IChatChannelHandler)
 * hands it, oldest first. Sending, marking read and loading the history go through the storage;
 * the storage hands the channel its history (delivered as received messages, then OnHistoryLoaded),
 * new messages, its state and a reset (a new room: the messages are dropped and the history is
 * needed again).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Core
{
    /// <summary>
    /// The channel holds the messages and the flags, while its handler does the network work. The
    /// handler feeds results back through SetState, SetHistory, AddMessages, MessagesReaded and
    /// Reset.
    /// </summary>
    public class ChatChannel : IChatChannel
    {
        public enum ChannelState
        {
            Disconnected,
            Connecting,
            Connected
        }

        private readonly IChatChannelHandler _handler;
        private readonly ChatStorage.ChannelType _type;
        private readonly long _playerId;
        /// <summary>
        /// Messages are kept in the order they were added: the history first, then each pushed
        /// batch appended after it.
        /// </summary>
        private readonly List<IChatMessage> _messages = new List<IChatMessage>();
        private ChannelState _state = ChannelState.Disconnected;
        /// <summary>
        /// SetHistory sets this and Reset clears it; while it is false, the storage drops pushed
        /// messages for this channel.
        /// </summary>
        private bool _historyLoaded;

        /// <summary>
        /// Every event starts with an empty handler, so it can be raised without a null test even
        /// when nobody has subscribed.
        /// </summary>
        public event Action<IChatMessage[]> OnMessagesReceived = m => { };
        public event Action<ChannelState> OnChannelStateChanged = s => { };
        public event Action OnMessagesReaded = () => { };
        public event Action<IChatChannel> OnHistoryLoaded = c => { };
        public event Action OnReset = () => { };

        public ChatChannel(IChatChannelHandler handler, ChatStorage.ChannelType type, long playerId = -1L)
        {
            _handler = handler;
            _type = type;
            _playerId = playerId;
            // The name stays empty until the storage sets it from the current language room.
            Name = string.Empty;
        }

        public string Name { get; set; }

        public long GetPlayerID()
        {
            return _playerId;
        }

        public string GetChannelName()
        {
            return Name;
        }

        public ChatStorage.ChannelType GetChannelType()
        {
            return _type;
        }

        public int GetTotalMessagesCount()
        {
            return _messages.Count;
        }

        public int GetUnreadedMessagesCount()
        {
            // The count is computed anew on each call, by scanning every message.
            return _messages.Count(m => !m.IsReaded);
        }

        public void MarkMessagesAsReaded(IChatMessage message)
        {
            // Marking goes through the handler, which marks the message and then calls
            // MessagesReaded back on this channel.
            _handler.MarkReaded(_type, message);
        }

        public IEnumerable<IChatMessage> GetAllMessages()
        {
            return _messages;
        }

        public void SendMessage(string message)
        {
            _handler.SendMessage(message, _type, _playerId);
        }

        public ChannelState GetChannelState()
        {
            return _state;
        }

        public bool IsChannelHistoryLoadRequired()
        {
            return !_historyLoaded;
        }

        public void LoadChannelHistory(Action callback = null)
        {
            // No before-callback is passed. The callback runs once the handler has its answer, or
            // at once when the handler has no channel or connection.
            _handler.LoadHistory(_type, _playerId, null, callback);
        }

        public void SetState(ChannelState state)
        {
            // Setting the state it already has raises no event.
            if (_state == state)
                return;
            _state = state;
            OnChannelStateChanged(state);
        }

        public void SetHistory(IChatMessage[] messages)
        {
            // The flag is set before the messages are added, so OnMessagesReceived handlers
            // already see the history as loaded.
            _historyLoaded = true;
            AddMessages(messages);
            OnHistoryLoaded(this);
        }

        public void AddMessages(IChatMessage[] messages)
        {
            // An empty batch adds nothing and raises no OnMessagesReceived. SetHistory still
            // raises OnHistoryLoaded for an empty history.
            if (messages.Length == 0)
                return;
            _messages.AddRange(messages);
            OnMessagesReceived(messages);
        }

        public void MessagesReaded()
        {
            OnMessagesReaded();
        }

        public void Reset()
        {
            // Both the messages and the flag are cleared, so the next history replaces the old one
            // instead of being appended to it.
            _messages.Clear();
            _historyLoaded = false;
            OnReset();
        }
    }
}
