/*
 * One chat channel. Callers read its messages, counts, owner player id, name, type and state. They
 * can send text, mark messages as read and load history on demand. Events report new message
 * batches, state changes, reads, finished history loads and resets.
 */
using System;
using System.Collections.Generic;
using Shared.Protocol;

namespace Client.Core
{
    public interface IChatChannel
    {
        event Action<IChatMessage[]> OnMessagesReceived;
        event Action<ChatChannel.ChannelState> OnChannelStateChanged;
        event Action OnMessagesReaded;
        event Action<IChatChannel> OnHistoryLoaded;
        event Action OnReset;
        long GetPlayerID();
        string GetChannelName();
        ChatStorage.ChannelType GetChannelType();
        int GetTotalMessagesCount();
        int GetUnreadedMessagesCount();
        void MarkMessagesAsReaded(IChatMessage message);
        IEnumerable<IChatMessage> GetAllMessages();
        void SendMessage(string message);
        ChatChannel.ChannelState GetChannelState();

        /// <summary>
        /// Lets callers ask whether history still has to be loaded before they call
        /// LoadChannelHistory, whose callback is optional.
        /// </summary>
        bool IsChannelHistoryLoadRequired();
        void LoadChannelHistory(Action callback = null);
    }
}
