/*
 * Stand-in game servers: the meta server's matchmaking (MetaCommand.Battle), as the game's join-
 * battle code follows it. Players who send JoinBattle wait in the queue of the battle they asked for
 * (its location: PVE or PVP); PlayersPerBattle of one queue make a team (a player who asks to match
 * now, matchNow, waits for no one: those waiting make the team, if only the player), and the team
 * goes through the JoinBattleState states, each change pushed to every member
 * (request id 0, so the client's battle handler takes it):
 *   CreateTeam (CreateTeamInfo) and CheckTeam (WaitAcceptTeam)     when the team is made, and
 *                                                                  CheckTeam again at each accept;
 *   CheckTeam (WaitAcceptHeroes)                                   when every member sent AcceptTeam;
 *   CheckBattleBeginning (WaitStartBattle), then (ProcessBattle)   when every member sent ViewHero:
 *                                                                  the hero looked at is the one it plays,
 *                                                                  and the battle server opens the battle.
 * GetBattleState answers the member's current state; GetBattleNode (in ProcessBattle) answers the
 * AcceptBattleResponse: battle id, the battle server's name and "host:port", the member's token.
 * A battle's arena: the PVE mission for a Pve location, else the PVP map (the shipped MissionsData).
 * When the battle server says the battle is over, the team is gone and its members may join again.
 * A team whose battle has not opened ends at its deadline (the accept's, then the hero pick's:
 * the team's seconds each), or when one of its members asks to join again: the members are pushed
 * StartBattle (true to those who did the step the team waits for, accepting or picking a hero: they
 * join again; false to the rest).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using MetaGame;
using Shared;
using Shared.Battle;
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Servers
{
    public sealed class Matchmaking
    {
        public const int PveArenaId = 1;
        public const int PvpArenaId = 2;

        private readonly MetaServer mMeta;
        private readonly BattleServer mBattles;
        private readonly GameState mState;
        private readonly int mPlayersPerBattle;
        private readonly int mTeamSeconds;
        private readonly Dictionary<BattleScriptType, List<Account>> mQueues = new Dictionary<BattleScriptType, List<Account>>();
        private readonly Dictionary<long, Team> mTeams = new Dictionary<long, Team>();
        private readonly Timer mDeadlines;

        private sealed class Team
        {
            public long BattleId;
            public BattleScriptType Location;
            public List<Account> Members;
            public JoinBattleState.State State;
            public long ConfirmTime;
            public readonly HashSet<long> Accepted = new HashSet<long>();
            public readonly Dictionary<long, short> Heroes = new Dictionary<long, short>();
            public readonly Dictionary<long, string> Tokens = new Dictionary<long, string>();
        }

        public Matchmaking(MetaServer meta, BattleServer battles, GameState state, int playersPerBattle, int teamSeconds)
        {
            mMeta = meta;
            mBattles = battles;
            mState = state;
            mPlayersPerBattle = playersPerBattle;
            mTeamSeconds = teamSeconds;
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.JoinBattle, JoinBattle);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.AcceptTeam, AcceptTeam);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.ViewHero, ViewHero);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.GetBattleState, GetBattleState);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.GetBattleNode, GetBattleNode);
            battles.BattleOver += OnBattleOver;
            mDeadlines = new Timer(_ => EndLateTeams(), null, 500, 500);
        }

        /// <summary>Stops the deadline checks.</summary>
        public void Stop()
        {
            mDeadlines.Dispose();
        }

        private Answer JoinBattle(MetaCall call)
        {
            var request = call.Data as JoinBattleRequest;
            if (request == null)
            {
                return Answer.Fail(Error.BadRequest, "no JoinBattleRequest");
            }
            Team current;
            if (mTeams.TryGetValue(call.Player.PlayerId, out current))
            {
                if (current.State == JoinBattleState.State.ProcessBattle)
                {
                    return Answer.Fail(Error.TeamOtherState, "already in a battle");
                }
                EndTeam(call, current);
            }
            foreach (var waiting in mQueues.Values)
            {
                waiting.Remove(call.Player);
            }
            List<Account> queue;
            if (!mQueues.TryGetValue(request.locationId, out queue))
            {
                queue = mQueues[request.locationId] = new List<Account>();
            }
            queue.Add(call.Player);
            queue.RemoveAll(a => !a.Online);
            int size = request.matchNow ? Math.Min(queue.Count, mPlayersPerBattle) : mPlayersPerBattle;
            if (queue.Count < size)
            {
                return Answer.Ok(null, "waits in the queue (" + queue.Count + " of " + mPlayersPerBattle + ")");
            }

            var team = new Team
            {
                BattleId = mState.NextBattleId(),
                Location = request.locationId,
                Members = queue.Take(size).ToList(),
                State = JoinBattleState.State.WaitAcceptTeam,
                ConfirmTime = UnixTime.FutureUnixTimeMs(mTeamSeconds * 1000),
            };
            queue.RemoveRange(0, size);
            foreach (var member in team.Members)
            {
                mTeams[member.PlayerId] = team;
            }
            var info = new CreateTeamInfo(new[] { BattleTeamOf(team) }, team.BattleId, team.Location, UnixTime.UnixTimeMsNow(), team.ConfirmTime, false, default(MatchMakerBasketType));
            foreach (var member in team.Members)
            {
                call.Push(member, MetaCommand.Battle, (byte)BattleSubCommand.CreateTeam, info);
            }
            PushState(call, team, BattleSubCommand.CheckTeam);
            return Answer.Ok(null, "team for battle " + team.BattleId + ": " + string.Join(", ", team.Members));
        }

        private Answer AcceptTeam(MetaCall call)
        {
            Team team;
            if (!mTeams.TryGetValue(call.Player.PlayerId, out team) || team.State != JoinBattleState.State.WaitAcceptTeam)
            {
                return Answer.Fail(Error.TeamOtherState, "no team waiting for acceptance");
            }
            team.Accepted.Add(call.Player.PlayerId);
            if (team.Accepted.Count == team.Members.Count)
            {
                team.State = JoinBattleState.State.WaitAcceptHeroes;
                team.ConfirmTime = UnixTime.FutureUnixTimeMs(mTeamSeconds * 1000);
            }
            PushState(call, team, BattleSubCommand.CheckTeam);
            return Answer.Ok(null, team.Accepted.Count + " of " + team.Members.Count + " accepted");
        }

        private Answer ViewHero(MetaCall call)
        {
            var request = call.Data as ViewHeroRequest;
            Team team;
            if (request == null)
            {
                return Answer.Fail(Error.BadRequest, "no ViewHeroRequest");
            }
            if (!mTeams.TryGetValue(call.Player.PlayerId, out team) || team.State != JoinBattleState.State.WaitAcceptHeroes)
            {
                return Answer.Fail(Error.TeamOtherState, "no team picking heroes");
            }
            team.Heroes[call.Player.PlayerId] = request.heroId;
            if (team.Heroes.Count == team.Members.Count)
            {
                team.State = JoinBattleState.State.WaitStartBattle;
                PushState(call, team, BattleSubCommand.CheckBattleBeginning);
                var seats = new List<BattleServer.BattleSeat>();
                foreach (var member in team.Members)
                {
                    team.Tokens[member.PlayerId] = GameState.NewKey();
                    seats.Add(new BattleServer.BattleSeat(member.PlayerId, member.Name, team.Heroes[member.PlayerId], team.Tokens[member.PlayerId]));
                }
                mBattles.Open(team.BattleId, team.Location == BattleScriptType.Pve ? PveArenaId : PvpArenaId, seats);
                team.State = JoinBattleState.State.ProcessBattle;
                PushState(call, team, BattleSubCommand.CheckBattleBeginning);
            }
            return Answer.Ok(null, "looks at hero " + request.heroId);
        }

        private Answer GetBattleState(MetaCall call)
        {
            Team team;
            if (!mTeams.TryGetValue(call.Player.PlayerId, out team))
            {
                return Answer.Ok(new JoinBattleState { state = JoinBattleState.State.Break }, "in no team");
            }
            return Answer.Ok(StateOf(team), team.State.ToString());
        }

        private Answer GetBattleNode(MetaCall call)
        {
            Team team;
            if (!mTeams.TryGetValue(call.Player.PlayerId, out team) || team.State != JoinBattleState.State.ProcessBattle)
            {
                return Answer.Fail(Error.BattleNotFound, "no battle to play");
            }
            return Answer.Ok(new AcceptBattleResponse(team.BattleId, mBattles.ServerName, mBattles.Host, team.Tokens[call.Player.PlayerId]),
                "battle " + team.BattleId + " on " + mBattles.Host);
        }

        private void OnBattleOver(long battleId)
        {
            lock (mState.Sync)
            {
                foreach (var key in mTeams.Where(p => p.Value.BattleId == battleId).Select(p => p.Key).ToList())
                {
                    mTeams.Remove(key);
                }
            }
        }

        /// <summary>
        /// Ends a team whose battle has not opened: each member but the caller is told whether it
        /// joins again.
        /// </summary>
        private void EndTeam(MetaCall call, Team team)
        {
            foreach (var member in team.Members)
            {
                mTeams.Remove(member.PlayerId);
                if (member != call.Player)
                {
                    bool done = team.State == JoinBattleState.State.WaitAcceptTeam ? team.Accepted.Contains(member.PlayerId) : team.Heroes.ContainsKey(member.PlayerId);
                    call.Push(member, MetaCommand.Battle, (byte)BattleSubCommand.StartBattle, new ObjectValueBoolean(done));
                }
            }
        }

        private void EndLateTeams()
        {
            var ended = new List<KeyValuePair<Team, MetaCall>>();
            lock (mState.Sync)
            {
                long now = UnixTime.UnixTimeMsNow();
                foreach (var team in mTeams.Values.Distinct().Where(t => t.State != JoinBattleState.State.ProcessBattle && now >= t.ConfirmTime).ToList())
                {
                    var call = new MetaCall { State = mState };
                    EndTeam(call, team);
                    ended.Add(new KeyValuePair<Team, MetaCall>(team, call));
                }
            }
            foreach (var team in ended)
            {
                mMeta.SendPushes(team.Value, "team for battle " + team.Key.BattleId + ": past its deadline at " + team.Key.State + ", ended");
            }
        }

        private void PushState(MetaCall call, Team team, BattleSubCommand what)
        {
            var state = StateOf(team);
            foreach (var member in team.Members)
            {
                call.Push(member, MetaCommand.Battle, (byte)what, state);
            }
        }

        private static BattleTeam BattleTeamOf(Team team)
        {
            return new BattleTeam(BattleTopology.Team.A, team.Members.Select(m => new BattleTeam.Player(m.PlayerId, false)).ToArray(), 0);
        }

        private static JoinBattleState StateOf(Team team)
        {
            return new JoinBattleState(team.State, BattleTeamOf(team), team.ConfirmTime, team.ConfirmTime,
                team.Accepted.ToArray(),
                team.Heroes.Select(h => new SelectedHero { playerId = h.Key, heroId = h.Value }).ToArray(),
                new SelectedRunes(),
                team.Heroes.Select(h => new SelectedHero { playerId = h.Key, heroId = h.Value }).ToArray(),
                team.BattleId, new SelectedSummonersPower[0], new SelectedSkin[0]);
        }
    }
}
