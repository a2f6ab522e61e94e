/*
 * Tracks recently met players, refreshes that list from PvP data through the meta network, and
 * exposes it as a bindable value.
 */
using Meta.Client.Network;
using System.Collections.Generic;
using Shared.Protocol;

namespace Client.CoreLoop
{
    public interface IRecentPlayedStorage
    {
        void CheckForRecentPlayedUpdate(long playerID, Shared.Protocol.PlayerContext.Common pvpData, IMetaNetwork network);
        void UpdateRecentPlayedStatus(IMetaNetwork network);

        IReadOnlyBindType<List<FriendInfo>> RecentPlayers { get; }
    }
}
