/*
 * Who plays in a battle: a list of teams, each an array of player ids, where the list index is
 * the team id and the array index is the player's place in the team. A PlayerRole is that pair
 * (4 bits each on the wire). Teams 1 and 2 play against each other; team 3 is the environment
 * (towers, creeps), team 0 holds nobody. A sync battle takes its topology from the server's
 * BattleTopologyModel; a local (async) battle builds one around the player, where every other
 * place is a bot whose id GetAsyncPlayerID gives (bots have ids below 1).
 */
using System;
using System.Collections.Generic;
using Shared.Protocol;

namespace Shared.Battle
{
    public class BattleTopology
    {
        public const int MaxTeams = 1 << 4;
        public const int MaxPlayersInTeam = 1 << 4;

        public static class Team
        {
            public const int None = 0;
            public const int A = 1;
            public const int B = 2;
            public const int Environment = 3;
        }

        public struct PlayerRole : IEquatable<PlayerRole>
        {
            /// <summary>
            /// Both halves at their largest value, so it survives a write and a read.
            /// </summary>
            public static readonly PlayerRole InvalidRole = new PlayerRole(MaxTeams - 1, MaxPlayersInTeam - 1);

            private byte mTeamId;
            private byte mPlayerIdInTeam;

            /// <summary>
            /// The role of a whole team, as visibility checks use it: the team's first place.
            /// </summary>
            public PlayerRole(int teamId) : this(teamId, 0)
            {
            }

            public PlayerRole(int teamId, int playerIdInTeam)
            {
                DBG.Diagnostics.Assert(teamId >= 0 && teamId < MaxTeams && playerIdInTeam >= 0 && playerIdInTeam < MaxPlayersInTeam);
                mTeamId = (byte)teamId;
                mPlayerIdInTeam = (byte)playerIdInTeam;
            }

            public void FromRawData(int teamId, int playerIdInTeam)
            {
                mTeamId = (byte)(teamId & (MaxTeams - 1));
                mPlayerIdInTeam = (byte)(playerIdInTeam & (MaxPlayersInTeam - 1));
            }

            public int TeamId { get { return mTeamId; } }
            public int PlayerIdInTeam { get { return mPlayerIdInTeam; } }
            public bool IsValid { get { return this != InvalidRole; } }

            public bool Equals(PlayerRole other)
            {
                return mTeamId == other.mTeamId && mPlayerIdInTeam == other.mPlayerIdInTeam;
            }

            public override bool Equals(object obj)
            {
                return obj is PlayerRole && Equals((PlayerRole)obj);
            }

            public override int GetHashCode()
            {
                return (mTeamId << 4) | mPlayerIdInTeam;
            }

            public static bool operator ==(PlayerRole a, PlayerRole b)
            {
                return a.Equals(b);
            }

            public static bool operator !=(PlayerRole a, PlayerRole b)
            {
                return !a.Equals(b);
            }

            public override string ToString()
            {
                return Equals(InvalidRole) ? "Role(Invalid)" : string.Format("Role({0}:{1})", mTeamId, mPlayerIdInTeam);
            }
        }

        private readonly List<IDLong<IClient>[]> mTeams;

        public BattleTopology(List<IDLong<IClient>[]> teams)
        {
            DBG.Diagnostics.Assert(teams != null && teams.Count <= MaxTeams);
            mTeams = new List<IDLong<IClient>[]>(teams.Count);
            foreach (var team in teams)
            {
                DBG.Diagnostics.Assert(team == null || team.Length <= MaxPlayersInTeam);
                mTeams.Add(team == null ? new IDLong<IClient>[0] : (IDLong<IClient>[])team.Clone());
            }
        }

        public static BattleTopology FromProtocolModel(BattleTopologyModel model)
        {
            return new BattleTopology(model == null || model.playerRoles == null ? new List<IDLong<IClient>[]>() : model.playerRoles);
        }

        /// <summary>
        /// The id a bot gets in a local battle: places on the player's team count from index 1
        /// (index 0 is the player), enemy places from index 0. Never Invalid, never above 0.
        /// </summary>
        public static IDLong<IClient> GetAsyncPlayerID(bool playerTeam, int index)
        {
            DBG.Diagnostics.Assert(index >= 0 && index < MaxPlayersInTeam);
            return IDLong<IClient>.DeserializeFrom(-(index + 1 + (playerTeam ? 0 : MaxPlayersInTeam)));
        }

        /// <summary>
        /// A local battle: the player is first on team B when toRightTeam, else on team A, the rest
        /// of that team and the whole other team are bots; the empty team 0 and the environment
        /// team 3 are there too. The battle and mission types do not change the layout.
        /// </summary>
        public static BattleTopology AsyncTopology(IDLong<IClient> playerID, Shared.Meta.BattleType type, Shared.Meta.MissionType missionType, int playersInTeamCount, bool toRightTeam)
        {
            DBG.Diagnostics.Assert(playersInTeamCount > 0 && playersInTeamCount <= MaxPlayersInTeam);
            var playerTeam = new IDLong<IClient>[playersInTeamCount];
            var enemyTeam = new IDLong<IClient>[playersInTeamCount];
            playerTeam[0] = playerID;
            for (int i = 1; i < playersInTeamCount; ++i)
                playerTeam[i] = GetAsyncPlayerID(true, i);
            for (int i = 0; i < playersInTeamCount; ++i)
                enemyTeam[i] = GetAsyncPlayerID(false, i);

            var teams = new List<IDLong<IClient>[]>();
            teams.Add(new IDLong<IClient>[0]);
            teams.Add(toRightTeam ? enemyTeam : playerTeam);
            teams.Add(toRightTeam ? playerTeam : enemyTeam);
            teams.Add(new IDLong<IClient>[0]);
            return new BattleTopology(teams);
        }

        /// <summary>
        /// Number of teams, counting the empty and environment ones: team ids run below it.
        /// </summary>
        public int TeamsCount { get { return mTeams.Count; } }

        public int PlayersInTeam(int teamId)
        {
            return teamId >= 0 && teamId < mTeams.Count ? mTeams[teamId].Length : 0;
        }

        /// <summary>
        /// InvalidRole when the id plays nowhere here.
        /// </summary>
        public PlayerRole GetPlayerRole(IDLong<IClient> playerID)
        {
            for (int t = 0; t < mTeams.Count; ++t)
            {
                var team = mTeams[t];
                for (int p = 0; p < team.Length; ++p)
                {
                    if (team[p] == playerID)
                        return new PlayerRole(t, p);
                }
            }
            return PlayerRole.InvalidRole;
        }

        /// <summary>
        /// IDLong Invalid for a role outside the topology.
        /// </summary>
        public IDLong<IClient> GetPlayerID(PlayerRole role)
        {
            if (role.TeamId >= mTeams.Count)
                return IDLong<IClient>.Invalid;
            var team = mTeams[role.TeamId];
            return role.PlayerIdInTeam < team.Length ? team[role.PlayerIdInTeam] : IDLong<IClient>.Invalid;
        }

        /// <summary>
        /// A place with no real player behind it: an id below 1 (bots, empty places) or no place.
        /// </summary>
        public bool IsPlayerBot(PlayerRole role)
        {
            var id = GetPlayerID(role);
            return !id.IsValid || id.SerializeTo() <= 0;
        }

        public IEnumerable<PlayerRole> EnumerateTeam(int teamId)
        {
            if (teamId < 0 || teamId >= mTeams.Count)
                yield break;
            var team = mTeams[teamId];
            for (int p = 0; p < team.Length; ++p)
                yield return new PlayerRole(teamId, p);
        }

        public IEnumerable<PlayerRole> EnumeratePlayers()
        {
            for (int t = 0; t < mTeams.Count; ++t)
            {
                foreach (var role in EnumerateTeam(t))
                    yield return role;
            }
        }
    }
}
