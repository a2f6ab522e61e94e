/*
 * Sends messages, marks them as read and loads history for a channel chosen by type. playerID
 * defaults to -1 when no player is given. Loading history takes optional before and after
 * callbacks.
 */
using System;
using Shared.Protocol;

namespace Client.Core
{
    public interface IChatChannelHandler
    {
        void SendMessage(string message, ChatStorage.ChannelType type, long playerID = -1L);
        void MarkReaded(ChatStorage.ChannelType type, IChatMessage message);
        void LoadHistory(ChatStorage.ChannelType type,
            long playerID = -1L,
            Action beforeCallback = null,
            Action afterCallback = null);
    }
}
