/*
 * Stand-in game servers: a plain battle server (not the game's), on the Photon stand-in's wire
 * (Transport/), TCP and UDP on one port. Matchmaking (Matchmaking.cs) opens a battle here for the
 * players it matched, each with its hero and a token; the players then connect and play it:
 *
 *  - connect: custom data {LoginKeyCodes.PLAYER_ID: long, TOKEN: the token matchmaking gave};
 *    anyone else is disconnected.
 *  - every server→client message is event RCALL {RCallKeyCode.DATA: bytes} where the bytes are a
 *    MessageWrapper written by BattleProtocol.Serializer(true), one compressing stream per
 *    connection, in order; every client message is operation RCALL {DATA: an uncompressed
 *    MessageWrapper}.
 *  - on connect: PrepareForBattle with a BattleDescription (battle id, the player's role, the
 *    topology, the arena, every player's name and hero). The players are on teams A and B in turn
 *    (one player: team A alone). The client answers LoadingProgress (answered with
 *    TotalLoadingProgress of its own role) and ReadyForBattle; once every player is ready, each gets
 *    StartBattle.
 *  - then a ServerLogicTick every TickMs (the logic rate): TrustedLogicTickData carrying, per unit,
 *    UnitCreate + UnitOnCreate the first time (a hero with the ability slots its description in
 *    HeroDescriptions.bytes names), then an EntityUpdateMessage chunk of its position;
 *    on a player's first tick its hero is its controllable unit (control Local, the others Trusted)
 *    and a StatisticsMessage gives the battle's statistics (a line per team and per hero);
 *    one SyncTimeMessage per ClientLogicTick received. A hero moves by the MoveTo commands its
 *    player sends; an ability cast it asks for (TryCastAbility) of a ready slot is logged and puts
 *    the slot on a cooldown of CooldownMs (the hero's chunk carries the slot's readiness).
 *  - after BattleSeconds, or when every player has left, the last tick carries a DisconnectMessage
 *    (team A wins) and FinishBattle (a BattleResult: Win for team A's players who stayed to the end,
 *    Defeat for team B's, Leave for those who left) follows; the client answers
 *    BattleDataProcessed. Matchmaking is told the battle is over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Geom2d;
using Network.Core;
using Network.Core.Operations;
using Servers.Transport;
using Shared;
using Shared.Battle;
using Shared.Battle.LogicMessages;
using Shared.BinarySerializer;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol;

namespace Servers
{
    public sealed class BattleServer : Shared.Battle.Common
    {
        private const string Name = "battle";

        /// <summary>Milliseconds of battle time each ServerLogicTick covers (the server's logic rate).</summary>
        public const int TickMs = 100;
        /// <summary>Milliseconds an ability cast keeps its slot from being cast again.</summary>
        public const int CooldownMs = 3000;

        private readonly ServerLog mLog;
        private readonly TransportServer mTransport;
        private readonly Dictionary<long, Battle> mBattles = new Dictionary<long, Battle>();
        private static readonly Descriptions sHeroes = LoadHeroes();

        /// <summary>Binds the port (0 = a free one) for both TCP and UDP; battles last battleSeconds.</summary>
        public BattleServer(ServerLog log, int port, string serverName, int battleSeconds)
        {
            mLog = log;
            ServerName = serverName;
            BattleSeconds = battleSeconds;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            mTransport = new TransportServer(port, port);
            mTransport.PeerConnected += OnPeerConnected;
            mTransport.OperationRequestReceived += OnRequest;
            mTransport.PeerDisconnected += OnPeerDisconnected;
        }

        /// <summary>Called with the battle id when a battle is over and gone.</summary>
        public event Action<long> BattleOver;

        public string ServerName { get; private set; }

        public int BattleSeconds { get; private set; }

        public int Port
        {
            get { return mTransport.TcpPort; }
        }

        /// <summary>The address a client is given: "host:port".</summary>
        public string Host
        {
            get { return "127.0.0.1:" + Port; }
        }

        public void Start()
        {
            mTransport.Start();
            mLog.Write(Name, "listening on 127.0.0.1 tcp and udp {0} as {1}", Port, ServerName);
        }

        public void Stop()
        {
            lock (mBattles)
            {
                foreach (var battle in mBattles.Values)
                {
                    battle.Stop();
                }
                mBattles.Clear();
            }
            mTransport.Stop();
        }

        /// <summary>The heroes' descriptions the game ships (their abilities).</summary>
        private static Descriptions LoadHeroes()
        {
            string file = ArtefactHandlers.DataFile(Path.Combine("..", "Logic", "Blobs", "Descriptions", "Units", "HeroDescriptions.bytes"));
            var heroes = new Descriptions();
            heroes.SetDescriptionsData(file, File.ReadAllBytes(file));
            return heroes;
        }

        /// <summary>Opens a battle on the arena for the players (id, name, hero, token).</summary>
        public void Open(long battleId, int arenaId, IList<BattleSeat> seats)
        {
            lock (mBattles)
            {
                mBattles[battleId] = new Battle(this, battleId, arenaId, seats);
            }
            mLog.Write(Name, "battle {0} opened on arena {1} for {2}", battleId, arenaId,
                string.Join(", ", seats.Select(s => "pid " + s.PlayerId + " hero " + s.HeroId)));
        }

        private Battle FindBattle(long playerId, string token, out BattleSeat seat)
        {
            lock (mBattles)
            {
                foreach (var battle in mBattles.Values)
                {
                    seat = battle.Seats.FirstOrDefault(s => s.PlayerId == playerId && s.Token == token);
                    if (seat != null)
                    {
                        return battle;
                    }
                }
            }
            seat = null;
            return null;
        }

        private void Close(Battle battle)
        {
            lock (mBattles)
            {
                if (!mBattles.Remove(battle.Id))
                {
                    return;
                }
            }
            battle.Stop();
            mLog.Write(Name, "battle {0} closed", battle.Id);
            var handler = BattleOver;
            if (handler != null)
            {
                handler(battle.Id);
            }
        }

        private void OnPeerConnected(ServerPeer peer)
        {
            var data = peer.CustomData as Dictionary<byte, object>;
            object value;
            long playerId = data != null && data.TryGetValue((byte)LoginKeyCodes.PLAYER_ID, out value) && value is long ? (long)value : 0;
            string token = data != null && data.TryGetValue((byte)LoginKeyCodes.TOKEN, out value) ? value as string : null;
            BattleSeat seat;
            var battle = FindBattle(playerId, token, out seat);
            if (battle == null)
            {
                mLog.Write(Name, "{0}: pid {1} has no seat in an open battle: disconnected", peer, playerId);
                peer.Disconnect();
                return;
            }
            peer.UserData = seat;
            battle.Join(seat, peer);
        }

        private void OnPeerDisconnected(ServerPeer peer, PeerDisconnectReason reason)
        {
            var seat = peer.UserData as BattleSeat;
            mLog.Write(Name, "{0}: disconnected ({1})", peer, reason);
            if (seat != null)
            {
                seat.Battle.Leave(seat);
            }
        }

        private void OnRequest(ServerPeer peer, OperationRequest operation)
        {
            var seat = peer.UserData as BattleSeat;
            object value;
            var bytes = operation.OperationCode == (byte)OperationCode.RCALL && operation.Parameters.TryGetValue((byte)RCallKeyCode.DATA, out value) ? value as byte[] : null;
            if (seat == null || bytes == null)
            {
                mLog.Write(Name, "{0}: operation {1} outside a battle: ignored", peer, operation.OperationCode);
                return;
            }
            MessageWrapper message = null;
            try
            {
                message = seat.Deserializer.FromArray<MessageWrapper>(bytes);
            }
            catch (Exception e)
            {
                mLog.Write(Name, "{0}: undecodable message: {1}", peer, e.Message);
            }
            if (message != null)
            {
                seat.Battle.Receive(seat, message);
            }
        }

        /// <summary>A player's place in a battle: its hero, token, connection and unit.</summary>
        public sealed class BattleSeat
        {
            public BattleSeat(long playerId, string name, short heroId, string token)
            {
                PlayerId = playerId;
                Name = name;
                HeroId = heroId;
                Token = token;
            }

            public long PlayerId { get; private set; }
            public string Name { get; private set; }
            public short HeroId { get; private set; }
            public string Token { get; private set; }

            internal Battle Battle;
            internal BattleTopology.PlayerRole Role;
            internal ServerPeer Peer;
            internal BattleProtocol.Serializer Serializer;
            internal readonly BattleProtocol.Deserializer Deserializer = new BattleProtocol.Deserializer(false);
            internal bool Ready, Started, Left;
            internal Vector Position;
            internal Rotation Direction = Rotation.Identity;
            internal int MoveCommands;
            internal readonly List<KeyValuePair<ID<LogicTick>, DateTime>> TicksToAck = new List<KeyValuePair<ID<LogicTick>, DateTime>>();
        }

        internal sealed class Battle
        {
            private readonly BattleServer mServer;
            private readonly int mArenaId;
            private readonly object mLock = new object();
            private readonly BattleTopologyModel mTopology = new BattleTopologyModel();
            private readonly PlayerDataSet mPlayers = new PlayerDataSet();
            private readonly Dictionary<BattleSeat, UnitData> mHeroes = new Dictionary<BattleSeat, UnitData>();
            private readonly StatisticsSummary mStatistics = new StatisticsSummary();
            private Timer mTicker;
            private int mTime;
            private bool mFinishing;
            private DateTime mStartTime;

            public Battle(BattleServer server, long id, int arenaId, IList<BattleSeat> seats)
            {
                mServer = server;
                Id = id;
                mArenaId = arenaId;
                Seats = seats;
                var teams = new[] { new List<IDLong<IClient>>(), new List<IDLong<IClient>>() };
                for (int i = 0; i < seats.Count; ++i)
                {
                    var seat = seats[i];
                    seat.Battle = this;
                    seat.Role = new BattleTopology.PlayerRole(BattleTopology.Team.A + i % 2, i / 2);
                    seat.Position = new Vector(-10f + 5f * i, 0f);
                    teams[i % 2].Add(IDLong<IClient>.DeserializeFrom(seat.PlayerId));
                    var player = new PlayerData();
                    player.Name = seat.Name;
                    player.AddHero(new PlayerHero(seat.HeroId, 0, 1, new byte[0], new byte[0], new short[0]));
                    mPlayers.Add(seat.Role, player);
                }
                mTopology.playerRoles = new List<IDLong<IClient>[]> { new IDLong<IClient>[0], teams[0].ToArray(), teams[1].ToArray() };
                mStatistics.ConstructTeamsStatictics(BattleTopology.FromProtocolModel(mTopology));
            }

            public long Id { get; private set; }

            public IList<BattleSeat> Seats { get; private set; }

            private void Log(string format, params object[] args)
            {
                mServer.mLog.Write(Name, "battle " + Id + ": " + format, args);
            }

            public void Join(BattleSeat seat, ServerPeer peer)
            {
                lock (mLock)
                {
                    seat.Peer = peer;
                    seat.Serializer = new BattleProtocol.Serializer(true);
                    Log("pid {0} connected over {1}, role {2}", seat.PlayerId, peer.Protocol, seat.Role);
                    Send(seat, MessageType.PrepareForBattle, new BattleDescription(Id, seat.Role, mTopology, mArenaId, mPlayers, new ResourcesList(new string[0])));
                }
            }

            public void Leave(BattleSeat seat)
            {
                bool allLeft;
                lock (mLock)
                {
                    seat.Left = true;
                    seat.Peer = null;
                    allLeft = Seats.All(s => s.Left);
                }
                if (allLeft)
                {
                    Log("every player has left");
                    mServer.Close(this);
                }
            }

            public void Receive(BattleSeat seat, MessageWrapper message)
            {
                lock (mLock)
                {
                    switch (message.Type)
                    {
                        case MessageType.LoadingProgress:
                            var progress = message.Data as BattleLoadingProgress;
                            Log("pid {0} loading {1}%", seat.PlayerId, progress.Progress);
                            Send(seat, MessageType.TotalLoadingProgress, new BattleLoadingProgress(seat.Role, progress.Progress));
                            break;
                        case MessageType.ReadyForBattle:
                            seat.Ready = true;
                            Log("pid {0} ready", seat.PlayerId);
                            if (Seats.All(s => s.Ready) && mTicker == null)
                            {
                                Start();
                            }
                            break;
                        case MessageType.ClientLogicTick:
                            var tick = message.Data as UntrustedLogicTickData;
                            seat.TicksToAck.Add(new KeyValuePair<ID<LogicTick>, DateTime>(tick.TickId, DateTime.UtcNow));
                            Apply(seat, tick);
                            break;
                        case MessageType.BattleDataProcessed:
                            Log("pid {0} processed the result", seat.PlayerId);
                            break;
                        default:
                            Log("pid {0} sent {1}", seat.PlayerId, message.Type);
                            break;
                    }
                }
            }

            private void Start()
            {
                mStartTime = DateTime.UtcNow;
                foreach (var seat in Seats)
                {
                    Send(seat, MessageType.StartBattle, null);
                }
                Log("started, {0} s", mServer.BattleSeconds);
                mTicker = new Timer(_ => Tick(), null, TickMs, TickMs);
            }

            public void Stop()
            {
                var ticker = mTicker;
                if (ticker != null)
                {
                    ticker.Dispose();
                }
            }

            private void Apply(BattleSeat seat, UntrustedLogicTickData tick)
            {
                if (tick.Commands == null)
                {
                    return;
                }
                foreach (var command in tick.Commands)
                {
                    var cast = command as Commands.TryCastAbilityCommandData;
                    UnitData hero;
                    if (cast != null && mHeroes.TryGetValue(seat, out hero))
                    {
                        Cast(seat, hero, cast);
                    }
                    var move = command as Commands.MoveToCommandData;
                    if (move != null && !move.IsHidden)
                    {
                        seat.MoveCommands++;
                        seat.Position = seat.Position + move.Delta;
                        if (!move.Delta.NearZero())
                        {
                            seat.Direction = new Rotation(move.Delta);
                        }
                    }
                }
            }

            /// <summary>
            /// A cast of a ready slot: logged, and the slot is not ready again for CooldownMs (the
            /// hero's next chunk carries it); a cast of a slot not ready yet is dropped.
            /// </summary>
            private void Cast(BattleSeat seat, UnitData hero, Commands.TryCastAbilityCommandData cast)
            {
                var slot = hero.AbilitiesComponent.GetSlotInfo(cast.SlotType, cast.SlotTypeId) as AbilitySlotInfo;
                var now = Time.FromMiliseconds(mTime);
                if (slot == null || slot.Readiness > now)
                {
                    return;
                }
                slot.Cooldown = DeltaTime.FromMiliseconds(CooldownMs);
                slot.Readiness = now + slot.Cooldown;
                hero.AbilitiesComponent.MarkChanged();
                Log("pid {0} casts ability {1} ({2} {3})", seat.PlayerId, cast.AbilityId, cast.SlotType, cast.SlotTypeId);
            }

            private void Tick()
            {
                bool finish;
                lock (mLock)
                {
                    if (mFinishing)
                    {
                        return;
                    }
                    var chunkLength = DeltaTime.FromMiliseconds(TickMs);
                    var start = Time.FromMiliseconds(mTime);
                    mTime += TickMs;
                    var end = Time.FromMiliseconds(mTime);
                    finish = mTime >= mServer.BattleSeconds * 1000;
                    mFinishing = finish;

                    var created = new List<ILogicMessage>();
                    var sent = new HashSet<ILogicMessage>(created);
                    foreach (var seat in Seats)
                    {
                        UnitData hero;
                        if (!mHeroes.TryGetValue(seat, out hero))
                        {
                            var id = ID<IEntity>.DeserializeFrom(100 + Seats.IndexOf(seat) + 1);
                            var description = sHeroes.GetUnitDescription(seat.HeroId);
                            var create = UnitCreateMessage.Construct(id, start, seat.Role, new UnitClassValue(UnitClassType.Hero),
                                seat.HeroId, 0, description != null ? description.Abilities : new AbilitySetData(new AbilitySlotData[0]), new byte[0], new byte[0], 0);
                            hero = new UnitData(id, create, start, null);
                            hero.SpeedComponent.Set(5f, 1f, 1f);
                            hero.HealthComponent.Set(500, 500, 0, true);
                            hero.ModelComponent.Set(seat.HeroId, 0, 0.6f);
                            hero.ControlComponent.ControlledBy = WorldType.Trusted;
                            mHeroes[seat] = hero;
                            created.Add(create);
                            created.Add(UnitOnCreateMessage.Construct(id));
                            mStatistics.ConstructHeroStatictics(seat.Role, id);
                        }
                        hero.PositionComponent.SetPosition(new Shared.TimeSpan(start, chunkLength), seat.Position, seat.Direction);
                        hero.TimeComponent.Advance(end);
                    }

                    foreach (var seat in Seats.Where(s => s.Peer != null))
                    {
                        var messages = new List<ILogicMessage>(created);
                        foreach (var other in Seats)
                        {
                            var chunk = ChunkFor(seat, other, mHeroes[other]);
                            messages.Add(EntityUpdateMessage.Construct(mHeroes[other].Id, chunkLength, chunk));
                        }
                        if (!seat.Started)
                        {
                            seat.Started = true;
                            messages.Add(ChangeControllableUnitSetMessage.Constuct(0, new[] { mHeroes[seat].Id }));
                            messages.Add(StatisticsMessage.Construct(mStatistics.SerializeSummary(true)));
                        }
                        foreach (var ack in seat.TicksToAck)
                        {
                            messages.Add(SyncTimeMessage.Construct(ack.Key, end, end, ack.Value, DateTime.UtcNow));
                        }
                        seat.TicksToAck.Clear();
                        if (finish)
                        {
                            messages.Add(DisconnectMessage.Construct(BattleTopology.Team.A));
                        }
                        Send(seat, MessageType.ServerLogicTick, new TrustedLogicTickData(end, messages.ToArray()));
                        sent.UnionWith(messages);
                    }
                    foreach (var hero in mHeroes.Values)
                    {
                        hero.ChangeableComponents.ClearChangedComponents();
                    }
                    sent.UnionWith(created);
                    foreach (var message in sent)
                    {
                        message.Release();
                    }
                    if (mTime % 1000 == 0)
                    {
                        Log("{0} s: {1}", mTime / 1000, string.Join(", ", Seats.Select(s => "pid " + s.PlayerId + " hero at " + s.Position + " (" + s.MoveCommands + " moves)")));
                    }
                }
                if (finish)
                {
                    Finish();
                }
            }

            /// <summary>
            /// The unit's chunk as the seat's player sees it: in full on the player's first tick
            /// (its own hero under Local control, the others Trusted), else what changed.
            /// </summary>
            private static ByteArray ChunkFor(BattleSeat seat, BattleSeat owner, UnitData unit)
            {
                if (seat.Started)
                {
                    return unit.ChangeableComponents.SerializeChunk(false);
                }
                unit.ControlComponent.ControlledBy = seat == owner ? WorldType.Local : WorldType.Trusted;
                var chunk = unit.ChangeableComponents.SerializeChunk(true);
                unit.ControlComponent.ControlledBy = WorldType.Trusted;
                return chunk;
            }

            private void Finish()
            {
                Stop();
                // FinishBattle goes after the last tick has been applied: the client stops applying
                // ticks once it reads FinishBattle.
                Thread.Sleep(200);
                lock (mLock)
                {
                    var result = new BattleResult();
                    result.BattleType = BattleType.SyncPVP;
                    result.StartTime = mStartTime;
                    result.Duration = mTime;
                    result.PlayerResults = Seats.Select(s => new BattlePlayerResult { PlayerId = s.PlayerId, HeroDescriptionId = s.HeroId, ResultType = s.Left ? BattleResultType.Leave : s.Role.TeamId == BattleTopology.Team.A ? BattleResultType.Win : BattleResultType.Defeat }).ToArray();
                    foreach (var seat in Seats.Where(s => s.Peer != null))
                    {
                        Send(seat, MessageType.FinishBattle, result);
                    }
                    Log("finished after {0} ms", mTime);
                }
                mServer.Close(this);
            }

            private void Send(BattleSeat seat, MessageType type, IDataStruct data)
            {
                if (seat.Peer == null)
                {
                    return;
                }
                byte[] bytes;
                using (var array = seat.Serializer.ToArray(new MessageWrapper(type, data)))
                {
                    bytes = array.DataCopy();
                }
                seat.Peer.SendEvent((byte)OperationCode.RCALL, new Dictionary<byte, object> { { (byte)RCallKeyCode.DATA, bytes } });
            }
        }
    }
}
