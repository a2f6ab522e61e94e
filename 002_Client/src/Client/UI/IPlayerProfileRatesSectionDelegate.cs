/*
 * Profile delegate for the account section. It covers whether the player is local, avatar lookup,
 * price, ownership and availability, renaming, friend invites, opening chat, hero icons and
 * switching between sections.
 */
using UnityEngine;
using Shared.CommonData;
using Shared.Meta;

namespace Client.UI
{
    public interface IPlayerProfileRatesSectionDelegate : IPlayerProfileSectionDelegate
    {
        bool isPlayerLocal();

        Sprite GetPlayerAvatar(short avatarID);
        Currencies GetAvatarPrice(short avatarID);
        bool IsAvatarOwned(short avatarID);
        bool IsAvatarAvailable(short avatarID);
        IPlayerAvatarDescriptions GetAvatarDescription();

        void OnPlayerRename();
        /// <summary>
        /// The price is passed along with the avatar Id, and completion is signalled through the
        /// callback.
        /// </summary>
        void OnAvatarChange(int avatarID, Currencies price, System.Action callback);
        /// <summary>
        /// The result of the invite comes back as a bool in the callback.
        /// </summary>
        void OnFriendInvite(long playerID, System.Action<bool> callback);
        void OnOpenChatWithPlayer(long playerID);

        void SwitchToSection(PlayerProfileSectionType sectionType);
        Sprite GetHeroIcon(int heroId);
    }
}
