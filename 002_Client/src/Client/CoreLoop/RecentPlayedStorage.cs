/*
 * Keeps the list of players recently met in PvP, fetched from the meta server, and exposes it
 * through a bindable list that is republished after each update. CheckForRecentPlayedUpdate sends
 * a GetRecentPlayed query only when the sum of synced wins, defeats and leaves differs from the
 * last seen sum, and its handler rebuilds the list. UpdateRecentPlayedStatus asks for the online
 * status of the players currently listed, and its handler patches their status in place. The
 * binding shares the same List instance the whole time, so the list is cleared and refilled rather
 * than replaced.
 */
using System.Collections.Generic;
using Meta.Client.Network;
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Client.CoreLoop
{
    public class RecentPlayedStorage : INetworkResponseListener, IRecentPlayedStorage
    {
        /// <summary>
        /// Cap on listed players. It is also the stride of battleIndex, so the +1 name tweak in the
        /// final sort can never move a player past another battle.
        /// </summary>
        const int MAX_RECENT_PLAYER_COUNT = 10;
        /// <summary>
        /// Starts at zero, so the first check with any games played sends a query; a player with
        /// zero games never triggers one.
        /// </summary>
        int _syncGamesCount = 0;
        private long _playerID;
        BindType<List<FriendInfo>> _recentPlayers = new BindType<List<FriendInfo>>();
        private List<FriendInfo> _recentPlayerInfo;
       
        public RecentPlayedStorage()
        {
            _recentPlayerInfo = new List<FriendInfo>();
            _recentPlayers = new BindType<List<FriendInfo>>();
            _recentPlayers.Set(_recentPlayerInfo);
        }

        void IRecentPlayedStorage.CheckForRecentPlayedUpdate(long playerID, Shared.Protocol.PlayerContext.Common pvpData, IMetaNetwork network)
        {
            // Example: 5 wins, 3 defeats and 1 leave give 9; a later call still at 9 sends
            // nothing.
            var gamesPlayed = pvpData.SyncPvpWins + pvpData.SyncPvpDefeats + pvpData.SyncPvpLeaves;
            // Stored on every call and used later to drop the local player from battle
            // participants.
            _playerID = playerID;
            if (_syncGamesCount != gamesPlayed)
            {
                _syncGamesCount = gamesPlayed;
                network.SendQuery(MetaGame.MetaCommand.Common, (byte)CommonQueryCode.GetRecentPlayed, null, this)
                .ResponseHandler(HandleUpdateRecentPlayers);
            }
        }

        void IRecentPlayedStorage.UpdateRecentPlayedStatus(IMetaNetwork network)
        {
            // With an empty list no status query is sent.
            if (_recentPlayerInfo.Count == 0)
                return;

            long[] playetIds = new long[_recentPlayerInfo.Count];
            for (int i = 0, cnt = playetIds.Length; i < cnt; i++)
            {
                playetIds[i] = _recentPlayerInfo[i].playerId;
            }

            network.SendQuery(MetaGame.MetaCommand.Common, (byte)CommonQueryCode.GetOnlineStatus, new GetPlayerInfoRequest(playetIds), this)
                    .ResponseHandler(HandleUpdateRecentStatus);

        }

        public IReadOnlyBindType<List<FriendInfo>> RecentPlayers
		{
			get { return _recentPlayers; }
		}

        /// <summary>
        /// A failed response leaves the current list untouched.
        /// </summary>
        private void HandleUpdateRecentPlayers(ClientMessage msg)
        {
            if (msg.IsOk)
            {
                var resp = msg.ResponseData as RecentPlayedResponse;
                AddRecentPlayers(resp);
            }
        }

        private void HandleUpdateRecentStatus(ClientMessage msg)
        {
            if (msg.IsOk)
            {
                var resp = msg.ResponseData as OnlineStatusResponse;
                UpdateStatus(resp);
            }
        }

        /// <summary>
        /// Statuses for ids not in the list are ignored, and the list is republished even when
        /// nothing matched.
        /// </summary>
        private void UpdateStatus(OnlineStatusResponse responce)
        {
            if (responce.players == null)
                return;

            foreach (var singleResp in responce.players)
            {
                FriendInfo friendInfo = _recentPlayerInfo.Find(x => x.playerId == singleResp.playerId);
                if (friendInfo != null)
                    friendInfo.onlineStatus = singleResp.onlineStatus;
            }
            _recentPlayers.Set(_recentPlayerInfo, true);
        }

        private void AddRecentPlayers(RecentPlayedResponse responce)
        {
            if (responce.recentPlayed == null)
            {
                return;
            }
            // Clears only after confirming recentPlayed is present, so a response without it keeps
            // the old list.
            _recentPlayerInfo.Clear();

            var localBattles = new List<RecentPlayed>(responce.recentPlayed);
            // Orders a copy of the battles by battleTime, largest first.
            localBattles.Sort((rp1, rp2) => rp2.battleTime - rp1.battleTime);

            RecentPlayed recentPlayed;
            RecentPlayerSortData recentPlayerSortData;
            recentPlayerSortData = new RecentPlayerSortData();
            var list = new List<RecentPlayerSortData>();

            // Walks battles in that order, collecting distinct participants other than the local
            // player until ten are found. battleIndex is the battle's position times ten; the
            // third battle gives 20.
            for (int i = 0, cnt = localBattles.Count; i < cnt; i++)
            {
                recentPlayed = localBattles[i];
                for (int j = 0, cnt1 = recentPlayed.participants.Length; j < cnt1; j++)
                {
                    long participantID = recentPlayed.participants[j];

                    if (participantID == _playerID)
                        continue;
                    if (!list.Exists(d => d.id == participantID))
                    {
                        recentPlayerSortData = new RecentPlayerSortData();
                        recentPlayerSortData.battleIndex = i * MAX_RECENT_PLAYER_COUNT;
                        recentPlayerSortData.id = participantID;
                        list.Add(recentPlayerSortData);
                        if (list.Count >= MAX_RECENT_PLAYER_COUNT)
                            break;
                    }
                }
                if (list.Count >= MAX_RECENT_PLAYER_COUNT)
                    break;
            }
            // Attaches the matching entry from infos. Entries without one are dropped next. The
            // write back into the list is needed because RecentPlayerSortData is a struct copied
            // out of it.
            for (int i = 0, cnt = list.Count; i < cnt; i++)
            {
                RecentPlayerSortData recentData = list[i];
                for (int j = 0, cnt1 = responce.infos.Length; j < cnt1; j++)
                {
                    if (responce.infos[j].playerId == recentData.id)
                    {
                        recentData.playerInfo = responce.infos[j];
                        break;
                    }
                }
                list[i] = recentData;
            }
            list.RemoveAll(d => d.playerInfo == null);

            // Orders by battleIndex, adding one to whichever side has the later name. Since
            // indices differ by at least ten across battles, battle order wins, and
            // case-insensitive name order breaks ties within a battle. Example: indices 0 and 0
            // with names B and A give 1 - 0, so A comes first.
            list.Sort((sd1, sd2) =>
            {
                int cmp = string.Compare(sd1.playerInfo.name, sd2.playerInfo.name, true);
                int index1 = sd1.battleIndex;
                index1 += cmp > 0 ? 1 : 0;
                int index2 = sd2.battleIndex;
                index2 += cmp < 0 ? 1 : 0;
                return index1 - index2;
            });

            for (int i = 0, cnt = list.Count; i < cnt; i++)
            {
                _recentPlayerInfo.Add(list[i].playerInfo);
            }

            _recentPlayers.Set(_recentPlayerInfo, true);
        }

        /// <summary>
        /// Temporary per-participant record used for ordering. It is a struct, so changes must be
        /// written back into the list.
        /// </summary>
        private struct RecentPlayerSortData
        {
            public long id;
            public int battleIndex;
            public FriendInfo playerInfo;
        }
    }
}
