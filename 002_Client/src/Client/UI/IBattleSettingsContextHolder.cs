/*
 * Gives battle settings access to the cheats transport, social networks and player data.
 */
using UnityEngine;
using Shared.CommonData;
using Client.Auth;

namespace Client.UI
{
    public interface IBattleSettingsContextHolder
    {
        IBattleCheatsTransport Cheats { get; }
        Client.Social.SocialNetworks SocialNetworks { get; }
        IPlayerData PlayerData { get; }
    }
}
