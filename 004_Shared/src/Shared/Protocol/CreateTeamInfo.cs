/*
 * Full description of a formed battle: teams, battle id and type, two timestamps, a bots flag and
 * the basket, plus helpers that locate players. The index helpers treat teams[0] and teams[1] as
 * one list, with the first team's players at the lowest indexes and the second team's players
 * after them. Those helpers read only the first two teams, so they need at least two teams, each
 * with a non-null players array.
 */
using System;
using Shared.Battle;
using Shared.BinarySerializer;


namespace Shared.Protocol
{
    public class CreateTeamInfo : IDataStruct
    {
        public BattleTeam[] teams;
        public long battleId;
        public BattleScriptType battleType;
        public long createBattleTime;
        public long confirmTime;
        public bool withBots;
        public MatchMakerBasketType basket;


        public CreateTeamInfo()
        {
        }


        public CreateTeamInfo(BattleTeam[] teams, long battleId, BattleScriptType battleType, long createBattleTime, long confirmTime, bool withBots, MatchMakerBasketType basket)
        {
            this.teams = teams;
            this.battleId = battleId;
            this.battleType = battleType;
            this.createBattleTime = createBattleTime;
            this.confirmTime = confirmTime;
            this.withBots = withBots;
            this.basket = basket;
        }


        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref teams);
            dst.Add(ref battleId);
            // battleType and basket each travel as one byte and are cast back after Add, so any
            // value the serializer puts in tmpByte reaches the field.
            byte tmpByte = (byte)battleType;
            dst.Add(ref tmpByte);
            battleType = (BattleScriptType)tmpByte;
            dst.Add(ref createBattleTime);
            dst.Add(ref confirmTime);
            dst.Add(ref withBots);

            tmpByte = (byte)basket;
            dst.Add(ref tmpByte);
            basket = (MatchMakerBasketType)tmpByte;

            return true;
        }


        /// <summary>
        /// Maps a combined index to a player id. With 3 players in teams[0], index 1 reads
        /// teams[0].players[1], and index 4 becomes 4 - 3 = 1 in teams[1]. An index outside both
        /// teams throws.
        /// </summary>
        public long getPlayerIdByIndex(int index)
        {
            if (index < teams[0].players.Length)
                return teams[0].players[index].id;

            index -= teams[0].players.Length;
            return teams[1].players[index].id;
        }


        public int getIndexByPlayerId(long playerId)
        {
            int teamId;
            return getIndexByPlayerId(playerId, out teamId);
        }


        /// <summary>
        /// Searches teams[0] first, then teams[1], adding the first team's size to a second-team
        /// hit; e.g. the third player of teams[1] with 3 players in teams[0] gives 5. On a miss it
        /// returns -1 and teamId stays -1, and on a hit teamId is the team's own teamId field, not
        /// 0 or 1.
        /// </summary>
        public int getIndexByPlayerId(long playerId, out int teamId)
        {
            teamId = -1;
            var index = _indexOf(teams[0].players, playerId);
            if (index < 0)
            {
                index = _indexOf(teams[1].players, playerId);
                if (index >= 0)
                {
                    index += teams[0].players.Length;
                    teamId = teams[1].teamId;
                }
            }
            else
                teamId = teams[0].teamId;
            return index;
        }


        /// <summary>
        /// Linear search that returns the position of the first entry with the id, or -1; every
        /// entry must be non-null.
        /// </summary>
        private int _indexOf(BattleTeam.Player[] arr, long playerId)
        {
            for (int i = 0; i < arr.Length; ++i)
            {
                if (arr[i].id == playerId)
                    return i;
            }
            return -1;
        }


        /// <summary>
        /// Sums the slot counts of the first two teams, including entries whose id is 0.
        /// </summary>
        public int getPlayersCount()
        {
            return teams[0].players.Length + teams[1].players.Length;
        }


        public void forEachPlayers(Action<long, byte> act)
        {
            forEachPlayers(teams[0], act);
            forEachPlayers(teams[1], act);
        }


        public void forEachPlayers(BattleTeam team, Action<long, byte> act)
        {
            for (int i = 0; i < team.players.Length; ++i)
                act(team.players[i].id, team.teamId);
        }


        /// <summary>
        /// Checks every team in order and returns the first one containing the id, or null.
        /// </summary>
        public BattleTeam getPlayerTeam(long playerId)
        {
            for (int i = 0; i < teams.Length; ++i)
            {
                if (Array.Exists(teams[i].players, p => p.id == playerId))
                    return teams[i];
            }
            return null;
        }


        /// <summary>
        /// Flattens player ids team by team into an array sized by getPlayersCount.
        /// </summary>
        public long[] getAllPlayers()
        {
            var index = 0;
            var players = new long[getPlayersCount()];
            for (int i = 0; i < teams.Length; ++i)
            {
                var team = teams[i];
                for (int j = 0; j < team.players.Length; ++j)
                    players[index++] = team.players[j].id;
            }
            return players;
        }
    }
}
