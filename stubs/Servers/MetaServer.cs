/*
 * Stand-in game servers: the meta server, on the Photon stand-in's wire (Transport/). It holds the
 * sessions (which connection plays which account) and the table of request handlers; the handlers
 * themselves are in PlayerHandlers.cs, ShopHandlers.cs, QuestSlots.cs, Battles.cs, SpecialOffers.cs,
 * ArtefactHandlers.cs and MissionHandlers.cs.
 *
 * Wire contract, as the game's Meta.Client.Network.MetaNetwork speaks it:
 *  - connect: custom data {LoginKeyCodes.PLAYER_ID: long, TOKEN: string, CLIENT_VERSION: string};
 *    the TOKEN must be the key the auth server issued at that player's last login, else the
 *    server sends event OperationCode.CLOSE_CONNECTION {CLOSE_REASON: (byte)AUTHORIZATION_FAILED,
 *    CLOSE_DATA: text} and drops the connection if the client has not left within KickGrace.
 *    A second session of the same player kicks the first with CONNECTED_FROM_OTHER_PLACE.
 *  - then the session acknowledge: MetaMessageResponse(null, MetaProtocol, 0, Success, 0), and
 *    pushes of the player's common data, artefacts, black market, PVE missions and acts, inventory,
 *    the heroes it owns, the startup data and special offers.
 *  - every server→client payload is event OperationCode.RCALL {RCallKeyCode.DATA: bytes of a
 *    MetaMessageResponse}; every request is operation RCALL {DATA: bytes of a MetaMessageRequest}
 *    and is answered with the same Command, SubCommand and RequestId, a state and a data struct
 *    (unknown command or bad data: Error.BadRequest).
 *  - pushes: MetaMessageResponse(data, PlayerContext, PlayerContextSubCommand, Success, 0); the
 *    client's dispatcher matches no query with request id 0 and hands them to its global handler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using MetaGame;
using Network.Core;
using Network.Core.Operations;
using Servers.Transport;
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Servers
{
    /// <summary>What a handler answers: the state, the data struct, and a few words for the log.</summary>
    public struct Answer
    {
        public Error State;
        public IDataStruct Data;
        public string Note;

        public static Answer Ok(IDataStruct data, string note)
        {
            return new Answer { State = Error.Success, Data = data, Note = note };
        }

        public static Answer Fail(Error state, string note)
        {
            return new Answer { State = state, Note = note };
        }
    }

    /// <summary>One request as a handler sees it; pushes queued here go after the answer.</summary>
    public sealed class MetaCall
    {
        internal readonly List<KeyValuePair<Account, MetaMessageResponse>> Pushes = new List<KeyValuePair<Account, MetaMessageResponse>>();

        public GameState State;
        public Account Player;
        public IDataStruct Data;

        /// <summary>Queues a player context update for the player (sent only while it is online).</summary>
        public void Push(Account to, PlayerContextSubCommand what, IDataStruct data)
        {
            Push(to, MetaCommand.PlayerContext, (byte)what, data);
        }

        /// <summary>Queues a push of any command (sent only while the player is online).</summary>
        public void Push(Account to, MetaCommand command, byte subCommand, IDataStruct data)
        {
            Pushes.Add(new KeyValuePair<Account, MetaMessageResponse>(to, new MetaMessageResponse(data, command, subCommand, Error.Success, 0)));
        }
    }

    public delegate Answer MetaHandler(MetaCall call);

    public sealed class MetaServer
    {
        /// <summary>How long a kicked client has to leave before the server drops it (the client keeps the reason only when it leaves first).</summary>
        public const int KickGrace = 2000;

        private const string Name = "meta";

        private readonly GameState mState;
        private readonly ServerLog mLog;
        private readonly string mServerName;
        private readonly TransportServer mTransport;
        private readonly Dictionary<int, MetaHandler> mHandlers = new Dictionary<int, MetaHandler>();

        public MetaServer(GameState state, ServerLog log, int tcpPort, int udpPort, string serverName)
        {
            mState = state;
            mLog = log;
            mServerName = serverName;
            mTransport = new TransportServer(tcpPort, udpPort);
            mTransport.PeerConnected += OnPeerConnected;
            mTransport.OperationRequestReceived += OnRequest;
            mTransport.PeerDisconnected += OnPeerDisconnected;
            PlayerHandlers.Register(this);
            Parties.Register(this);
            ShopHandlers.Register(this);
            ArtefactHandlers.Register(this);
            MissionHandlers.Register(this);
            QuestSlots.Register(this);
            Battles.Register(this);
            ServiceHandlers.Register(this);
            ClientServices.Register(this);
            SpecialOffers.Register(this);
            Chat.Register(this);
            Profiles.Register(this);
        }

        public int TcpPort
        {
            get { return mTransport.TcpPort; }
        }

        public int UdpPort
        {
            get { return mTransport.UdpPort; }
        }

        /// <summary>Milliseconds each answer (and the pushes after it) waits before it goes; 0 = at once.</summary>
        public int AnswerDelayMs { get; set; }

        /// <summary>When set, decides the delay per request instead of AnswerDelayMs.</summary>
        public Func<MetaMessageRequest, int> AnswerDelay { get; set; }

        public void Register(MetaCommand command, byte subCommand, MetaHandler handler)
        {
            mHandlers.Add(((int)command << 8) | subCommand, handler);
        }

        public void Start()
        {
            mTransport.Start();
            mLog.Write(Name, "listening on 127.0.0.1 tcp {0}{1} as {2}", mTransport.TcpPort,
                mTransport.UdpPort > 0 ? ", udp " + mTransport.UdpPort : string.Empty, mServerName);
        }

        public void Stop()
        {
            mTransport.Stop();
        }

        private void OnPeerConnected(ServerPeer peer)
        {
            var data = peer.CustomData as Dictionary<byte, object>;
            object value;
            long playerId = data != null && data.TryGetValue((byte)LoginKeyCodes.PLAYER_ID, out value) && value is long ? (long)value : 0;
            string token = data != null && data.TryGetValue((byte)LoginKeyCodes.TOKEN, out value) ? value as string : null;
            string version = data != null && data.TryGetValue((byte)LoginKeyCodes.CLIENT_VERSION, out value) ? value as string : null;

            lock (mState.Sync)
            {
                var account = mState.FindById(playerId);
                if (account == null || string.IsNullOrEmpty(token) || token != account.SessionKey)
                {
                    mLog.Write(Name, "{0}: pid {1} with a token that is not its login key: kicked", peer, playerId);
                    Kick(peer, CloseReason.AUTHORIZATION_FAILED, "The session key is not the one issued at login");
                    return;
                }

                if (account.Online && account.Peer != peer)
                {
                    mLog.Write(Name, "{0}: connected from another place: the old session {1} is kicked", account, account.Peer);
                    Kick(account.Peer, CloseReason.CONNECTED_FROM_OTHER_PLACE, "Connected from another place");
                }

                account.Peer = peer;
                peer.UserData = account;
                Send(peer, new MetaMessageResponse(null, MetaCommand.MetaProtocol, (byte)MetaProtocolSubCommand.Acknowledge, Error.Success, 0));
                mLog.Write(Name, "{0}: session acknowledged for {1} (client {2})", peer, account, version);
                Send(peer, new MetaMessageResponse(ShopHandlers.CommonData(account), MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdateCommonData, Error.Success, 0));
                mLog.Write(Name, "push to {0}: UpdateCommonData", account);
                Send(peer, new MetaMessageResponse(ArtefactHandlers.ArtefactsOf(account), MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdateArtefacts, Error.Success, 0));
                Send(peer, new MetaMessageResponse(ArtefactHandlers.MarketOf(mState, account), MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdateArtefactMarket, Error.Success, 0));
                Send(peer, new MetaMessageResponse(MissionHandlers.MissionsOf(account), MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdatePveMissions, Error.Success, 0));
                Send(peer, new MetaMessageResponse(MissionHandlers.ActsOf(account), MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdatePveActs, Error.Success, 0));
                Send(peer, new MetaMessageResponse(MissionHandlers.InventoryOf(account), MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdateInventory, Error.Success, 0));
                Send(peer, new MetaMessageResponse(ShopHandlers.Heroes(account), MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdateHeroes, Error.Success, 0));
                mLog.Write(Name, "push to {0}: UpdateHeroes", account);
                foreach (var push in ClientServices.StartupPushes(account))
                {
                    Send(peer, new MetaMessageResponse(push.Value.Value, push.Key, push.Value.Key, Error.Success, 0));
                    mLog.Write(Name, "push to {0}: {1}", account, push.Value.Value);
                }
                Send(peer, new MetaMessageResponse(SpecialOffers.Info(account), MetaCommand.Offer, (byte)Protocol.dToC.TRIGGERED_OFFERS_INFO, Error.Success, 0));
                mLog.Write(Name, "push to {0}: TRIGGERED_OFFERS_INFO", account);
            }
        }

        private void OnPeerDisconnected(ServerPeer peer, PeerDisconnectReason reason)
        {
            lock (mState.Sync)
            {
                var account = peer.UserData as Account;
                if (account != null && account.Peer == peer)
                {
                    account.Peer = null;
                }

                mLog.Write(Name, "{0}: disconnected ({1}){2}", peer, reason, account != null ? ", " + account + " offline" : string.Empty);
            }
        }

        private void OnRequest(ServerPeer peer, OperationRequest operation)
        {
            object value;
            var bytes = operation.OperationCode == (byte)OperationCode.RCALL && operation.Parameters.TryGetValue((byte)RCallKeyCode.DATA, out value) ? value as byte[] : null;
            MetaMessageRequest request = null;
            try
            {
                request = bytes != null ? ProtocolSerializer.fromArray<MetaMessageRequest>(bytes) : null;
            }
            catch (Exception e)
            {
                mLog.Write(Name, "{0}: undecodable request: {1}", peer, e.Message);
            }

            if (request == null)
            {
                mLog.Write(Name, "{0}: operation {1} without a meta request: ignored", peer, operation.OperationCode);
                return;
            }

            string name = request.Command + "." + Meta.Client.Network.MetaNetwork.GetSubCommandName(request.Command, request.SubCommand) + " #" + request.RequestId;
            var call = new MetaCall { State = mState, Data = request.Data };
            Answer answer;
            MetaHandler handler;
            lock (mState.Sync)
            {
                var account = peer.UserData as Account;
                if (account == null || account.Peer != peer)
                {
                    mLog.Write(Name, "{0}: {1} outside an acknowledged session: ignored", peer, name);
                    return;
                }

                call.Player = account;
                if (!mHandlers.TryGetValue(((int)request.Command << 8) | request.SubCommand, out handler))
                {
                    answer = Answer.Fail(Error.BadRequest, "unknown command");
                }
                else
                {
                    try
                    {
                        answer = handler(call);
                    }
                    catch (Exception e)
                    {
                        answer = Answer.Fail(Error.BadRequest, "handler failed: " + e.Message);
                    }
                }
            }

            mLog.Write(Name, "{0} {1}: {2}{3}", call.Player, name, answer.State, string.IsNullOrEmpty(answer.Note) ? string.Empty : " (" + answer.Note + ")");
            var response = new MetaMessageResponse(answer.Data, request.Command, request.SubCommand, answer.State, request.RequestId);
            var outgoing = new List<KeyValuePair<ServerPeer, byte[]>>();
            outgoing.Add(new KeyValuePair<ServerPeer, byte[]>(peer, ProtocolSerializer.toArray(ref response)));
            AddPushes(call, outgoing);

            int delay = AnswerDelay != null ? AnswerDelay(request) : AnswerDelayMs;
            if (delay <= 0)
            {
                SendAll(outgoing);
            }
            else
            {
                mLog.Write(Name, "{0} {1}: the answer waits {2} ms", call.Player, name, delay);
                Task.Delay(delay).ContinueWith(_ => SendAll(outgoing));
            }
        }

        /// <summary>Sends at once the pushes of a call no request made (a timer's), after a line for the log.</summary>
        public void SendPushes(MetaCall call, string note)
        {
            mLog.Write(Name, "{0}", note);
            var outgoing = new List<KeyValuePair<ServerPeer, byte[]>>();
            AddPushes(call, outgoing);
            SendAll(outgoing);
        }

        private void AddPushes(MetaCall call, List<KeyValuePair<ServerPeer, byte[]>> outgoing)
        {
            foreach (var push in call.Pushes)
            {
                if (push.Key.Online)
                {
                    var message = push.Value;
                    outgoing.Add(new KeyValuePair<ServerPeer, byte[]>(push.Key.Peer, ProtocolSerializer.toArray(ref message)));
                    mLog.Write(Name, "push to {0}: {1}.{2}", push.Key, message.Command, Meta.Client.Network.MetaNetwork.GetSubCommandName(message.Command, message.SubCommand));
                }
            }
        }

        private static void SendAll(List<KeyValuePair<ServerPeer, byte[]>> outgoing)
        {
            foreach (var item in outgoing)
            {
                SendBytes(item.Key, item.Value);
            }
        }

        private static void Send(ServerPeer peer, MetaMessageResponse message)
        {
            SendBytes(peer, ProtocolSerializer.toArray(ref message));
        }

        private static void SendBytes(ServerPeer peer, byte[] bytes)
        {
            peer.SendEvent((byte)OperationCode.RCALL, new Dictionary<byte, object> { { (byte)RCallKeyCode.DATA, bytes } });
        }

        /// <summary>
        /// Tells the client why and lets it leave first: the game's end point keeps the server's
        /// reason only when its own disconnect completes before the server's goodbye arrives.
        /// </summary>
        private void Kick(ServerPeer peer, CloseReason reason, string text)
        {
            peer.UserData = null;
            peer.SendEvent((byte)OperationCode.CLOSE_CONNECTION, new Dictionary<byte, object>
            {
                { (byte)CloseConnectionKeyCodes.CLOSE_REASON, (byte)reason },
                { (byte)CloseConnectionKeyCodes.CLOSE_DATA, text },
            });
            Task.Delay(KickGrace).ContinueWith(_ =>
            {
                if (peer.IsConnected)
                {
                    mLog.Write(Name, "{0}: still connected after the kick: dropped", peer);
                    peer.Disconnect();
                }
            });
        }
    }
}
