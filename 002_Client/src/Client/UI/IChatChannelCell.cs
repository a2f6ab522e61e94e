/*
 * Cell in the chat channel list. It is bound either to a channel type and index or to a player's
 * data and avatar, and it shows capacity, unread counts, selection and interactable state.
 */
using Client.Core.ChatStorage;

namespace Client.UI
{
    public interface IChatChannelCell
    {
        long PlayerID { get; }
        ChannelType ChannelType { get; }

        bool IsInteractable { set; get; }
        bool IsSelected { set; get; }

        void SetCellType(ChatChannelCellType cellType, string cellName);
        void SetChannelCapacity(int current, int max);
        /// <summary>
        /// unreadedCount falls back to -1 when the caller passes only the flag.
        /// </summary>
        void SetChannelNotification(bool hasUnreadedMessages, int unreadedCount = -1);
        void SetChannelForCell(ChannelType channelType, int channelIndex);
        void SetPlayerData(Core.IUserData data, IAvatarProvider avatarProvider);
    }
}
