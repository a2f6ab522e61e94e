/*
 * Chat storage that extends the channel handler. It connects and disconnects channels by type and
 * finds channels by type and an optional player id, which defaults to -1. It keeps a blacklist of
 * user ids that can be added to, removed from, queried and counted. It exposes language room and
 * chat user providers and raises events when the channels or the blacklist change.
 */
using System;
using System.Collections.Generic;
using Shared.Protocol;

namespace Client.Core
{
    public interface IChatStorage : IChatChannelHandler
    {
        void Connect(ChatStorage.ChannelType channelType);
        void Disconnect(ChatStorage.ChannelType channelType);
        IEnumerable<IChatChannel> GetAllChannels();
        IChatChannel GetChannel(ChatStorage.ChannelType type, long playerID = -1L);
        event Action OnChannelsUpdated;
        event Action OnBlackListUpdated;
        bool IsUserInBlackList(long userId);
        int GetUsersCountInBlackList();
        IEnumerable<long> GetUsersFromBlackList();
        void AddUserToBlackList(long userId);
        void RemoveUserFromBlackList(long userId);
        ILanguageRoomInfoProvider LanguageRoomInfoProvider { get; }
        IChatUserInfoProvider ChatUserInfoProvider { get; }
    }
}
