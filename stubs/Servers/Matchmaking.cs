/*
 * Stand-in game servers: the meta server's matchmaking (MetaCommand.Battle), as the game's join-
 * battle code follows it. Players who send JoinBattle wait in a queue; PlayersPerBattle of them make
 * a team (a player who asks to match now, matchNow, waits for no one: those waiting make the team,
 * if only the player), and the team goes through the JoinBattleState states, each change pushed to every member
 * (request id 0, so the client's battle handler takes it):
 *   CreateTeam (CreateTeamInfo) and CheckTeam (WaitAcceptTeam)     when the team is made;
 *   CheckTeam (WaitAcceptHeroes)                                   when every member sent AcceptTeam;
 *   CheckBattleBeginning (WaitStartBattle), then (ProcessBattle)   when every member sent ViewHero:
 *                                                                  the hero looked at is the one it plays,
 *                                                                  and the battle server opens the battle.
 * GetBattleState answers the member's current state; GetBattleNode (in ProcessBattle) answers the
 * AcceptBattleResponse: battle id, the battle server's name and "host:port", the member's token.
 * A battle's arena: the PVE mission for a Pve location, else the PVP map (the shipped MissionsData).
 * When the battle server says the battle is over, the team is gone and its members may join again;
 * so is a team not accepted by its confirm time, once one of its members asks to join again: the
 * others are pushed StartBattle (true to those who accepted: they may join again, false to the rest).
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
        private readonly List<Account> mQueue = new List<Account>();
        private readonly Dictionary<long, Team> mTeams = new Dictionary<long, Team>();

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

        public Matchmaking(MetaServer meta, BattleServer battles, GameState state, int playersPerBattle)
        {
            mMeta = meta;
            mBattles = battles;
            mState = state;
            mPlayersPerBattle = playersPerBattle;
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.JoinBattle, JoinBattle);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.AcceptTeam, AcceptTeam);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.ViewHero, ViewHero);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.GetBattleState, GetBattleState);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.GetBattleNode, GetBattleNode);
            battles.BattleOver += OnBattleOver;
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
                if (current.State != JoinBattleState.State.WaitAcceptTeam || UnixTime.UnixTimeMsNow() < current.ConfirmTime)
                {
                    return Answer.Fail(Error.TeamOtherState, "already in a team");
                }
                foreach (var member in current.Members)
                {
                    mTeams.Remove(member.PlayerId);
                    if (member != call.Player)
                    {
                        call.Push(member, MetaCommand.Battle, (byte)BattleSubCommand.StartBattle, new ObjectValueBoolean(current.Accepted.Contains(member.PlayerId)));
                    }
                }
            }
            if (!mQueue.Contains(call.Player))
            {
                mQueue.Add(call.Player);
            }
            mQueue.RemoveAll(a => !a.Online);
            int size = request.matchNow ? Math.Min(mQueue.Count, mPlayersPerBattle) : mPlayersPerBattle;
            if (mQueue.Count < size)
            {
                return Answer.Ok(null, "waits in the queue (" + mQueue.Count + " of " + mPlayersPerBattle + ")");
            }

            var team = new Team
            {
                BattleId = mState.NextBattleId(),
                Location = request.locationId,
                Members = mQueue.Take(size).ToList(),
                State = JoinBattleState.State.WaitAcceptTeam,
                ConfirmTime = UnixTime.FutureUnixTimeMs(30000),
            };
            mQueue.RemoveRange(0, size);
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
                PushState(call, team, BattleSubCommand.CheckTeam);
            }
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
