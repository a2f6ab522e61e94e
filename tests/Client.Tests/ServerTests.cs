/*
 * Runs the client's meta network (MetaNetwork) and battle transport (ClientNetwork) against a
 * GameServers instance that each test starts in-process on ports the OS picks. A meta test first
 * logs a guest in over HTTP: "create" returns a player id and account key, and "login" exchanges
 * that key for a host, port, server name and session key. The client then connects with them, and
 * Pump drives it by calling Service in a loop until a condition holds or a deadline fails the
 * test. Recorder captures what the server sends, Waiter records the waits shown with their
 * timeouts, and Collector keeps the payloads of remote calls. Every network a test creates goes
 * into mNetworks, so Dispose can stop them before it stops the servers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Client.Network;
using Client.Network.Photon;
using Meta.Client.Network;
using MetaGame;
using Network.Core;
using Network.Core.Operations;
using Servers;
using Servers.Transport;
using Shared.BinarySerializer;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.PlayerContext;
using Xunit;

namespace Client.Tests
{
	/// <summary>The game's meta and battle clients against the stand-in servers (stubs/Servers), in-process on free ports.</summary>
	public class ServerTests : IDisposable
	{
		/// <summary>
		/// Fills the owner argument of SendQuery. It has no members, so the tests read each answer
		/// through the ResponseHandler callback.
		/// </summary>
		internal sealed class Owner : INetworkResponseListener
		{
		}

		/// <summary>A global handler that records what the server sends for one command, pushes and answers alike.</summary>
		private sealed class Recorder : AbstractHandler
		{
			/// <summary>
			/// Pairs of subcommand and payload, kept in arrival order. Tests search this list with
			/// Exists, Find and FindLast, so when a push repeats, FindLast sees the latest one.
			/// </summary>
			public readonly List<KeyValuePair<byte, IDataStruct>> Received = new List<KeyValuePair<byte, IDataStruct>>();

			public Recorder(MetaNetwork meta, MetaCommand command) : base(meta)
			{
				// The handler is registered in the constructor, so only messages that arrive after
				// construction are recorded. Tests therefore create it right after connecting and
				// before sending the queries whose pushes they check.
				meta.CommandHandler.RegisterGlobalHandler(command, this);
			}

			public override bool Handle(MetaCommand command, byte subCommand, IDataStruct response, int requestId)
			{
				Received.Add(new KeyValuePair<byte, IDataStruct>(subCommand, response));
				// The message is recorded before the base handler runs, and the base handler's
				// result is returned unchanged.
				return base.Handle(command, subCommand, response, requestId);
			}
		}

		/// <summary>Shows and expires waits as the game's own waiter does: a wait with a positive timeout expires then.</summary>
		private sealed class Waiter : IResponseWaiter
		{
			/// <summary>
			/// Every Show call is added, including repeats and zero timeouts, with the timeout
			/// exactly as given. Tests look for a request name paired with its timeout.
			/// </summary>
			public readonly List<KeyValuePair<string, double>> Shown = new List<KeyValuePair<string, double>>();
			/// <summary>
			/// Holds one deadline per request name. Only a Show with a positive timeout adds an
			/// entry, and only the first such Show for a name does.
			/// </summary>
			private readonly Dictionary<string, DateTime> mDeadlines = new Dictionary<string, DateTime>();

			bool IResponseWaiter.SilentMode { set { } }

			void IResponseWaiter.Show(string request, string message, double timeout, Action timeoutHandler)
			{
				Shown.Add(new KeyValuePair<string, double>(request, timeout));
				// Example: Show("x", …, 3.5) at time T stores T + 3.5 s. A later Show("x", …, 10)
				// keeps T + 3.5.
				if (timeout > 0 && !mDeadlines.ContainsKey(request))
					mDeadlines.Add(request, DateTime.UtcNow.AddSeconds(timeout));
			}

			/// <summary>
			/// Returns true only while a deadline is pending, that is, the wait had a positive
			/// timeout and has not yet expired or been cleared.
			/// </summary>
			bool IResponseWaiter.Hide(string request) { return mDeadlines.Remove(request); }

			string IResponseWaiter.GetMessageWaiterName(MetaCommand command, byte subCommand, int requestId)
			{
				// Delegates to the static name builder on MetaNetwork, so these names match the
				// ones the tests compute themselves.
				return MetaNetwork.GetMessageWaiterName(command, subCommand, requestId);
			}

			bool IResponseWaiter.ProcessWaiters()
			{
				// Expired names are collected first and removed afterwards, because removing from
				// a Dictionary while enumerating it throws.
				var expired = new List<string>();
				foreach (var wait in mDeadlines)
					if (DateTime.UtcNow >= wait.Value)
						expired.Add(wait.Key);
				expired.ForEach(name => mDeadlines.Remove(name));
				// Returns true when at least one wait expired on this call. Each expired wait is
				// removed, so it is reported only once.
				return expired.Count > 0;
			}

			/// <summary>
			/// Drops the pending deadlines but keeps the Shown history that tests assert on.
			/// </summary>
			void IResponseWaiter.Clear() { mDeadlines.Clear(); }
		}

		// A team has 3 s to accept, then to pick its heroes.
		private readonly GameServers mServers = new GameServers(new ServerOptions { AuthPort = 0, MetaTcpPort = 0, BattlePort = 0, TeamSeconds = 3, Log = new StringWriter() });
		/// <summary>
		/// Dispose stops every network listed here.
		/// </summary>
		private readonly List<IBaseNetwork> mNetworks = new List<IBaseNetwork>();

		public ServerTests()
		{
			// xUnit creates a new instance for each test, so each test gets fresh servers and a
			// fresh account state.
			mServers.Start();
		}

		public void Dispose()
		{
			// The networks are stopped first, so their connections close while the servers are
			// still running.
			mNetworks.ForEach(n => n.Stop());
			mServers.Stop();
		}

		private static readonly System.Net.Http.HttpClient sHttp = new System.Net.Http.HttpClient();

		private static JsonElement Http(GameServers servers, string path, string body = null)
		{
			var url = servers.AuthUrl + path;
			// With no body the helper sends a GET; otherwise it POSTs the body as JSON. It blocks
			// on .Result and fails the test on any status other than 200 before parsing the JSON.
			var response = body == null ? sHttp.GetAsync(url).Result : sHttp.PostAsync(url, new System.Net.Http.StringContent(body, Encoding.UTF8, "application/json")).Result;
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
		}

		/// <summary>A guest logged in over HTTP: its player id and the meta server it was given.</summary>
		private static ServerInfo Login(GameServers servers, out long playerId)
		{
			var guest = Http(servers, "create");
			playerId = guest.GetProperty("playerId").GetInt64();
			// The login exchanges the account key from "create" for the address of the meta server
			// and the session key that the meta server checks.
			var login = Http(servers, "login", JsonSerializer.Serialize(new { accountKey = guest.GetProperty("accountKey").GetString(), protocol = "p", resource = "r", client = "test" }));
			return new ServerInfo
			{
				ServerHost = login.GetProperty("host").GetString(),
				TcpPort = (ushort)login.GetProperty("port").GetInt32(),
				ServerName = login.GetProperty("srv").GetString(),
				ServerKey = login.GetProperty("key").GetString(),
			};
		}

		/// <summary>A new guest of the servers logged in and connected to the meta server, its session acknowledged.</summary>
		internal static MetaNetwork ConnectGuest(GameServers servers, out long playerId, IResponseWaiter waiter = null)
		{
			var info = Login(servers, out playerId);
			// A null waiter is replaced by DummyResponseWaiter.
			var meta = new MetaNetwork(playerId, 5000, 3000, waiter ?? new DummyResponseWaiter());
			string error;
			Assert.True(((IBaseNetwork)meta).ConnectToFrontServer(info, out error), error);
			// ConnectToFrontServer only starts the connection. Connected becomes true while
			// Service is being pumped, and the test fails if that takes more than 5 s.
			Pump(meta, () => meta.Connected, 5);
			return meta;
		}

		private MetaNetwork Connect(out long playerId, IResponseWaiter waiter = null)
		{
			var meta = ConnectGuest(mServers, out playerId, waiter);
			// The network is added to mNetworks so Dispose stops it even when the test fails.
			mNetworks.Add(meta);
			return meta;
		}

		/// <summary>
		/// Checks done before each Service call, so nothing is serviced if done is already true.
		/// The deadline is checked before servicing, so a hang ends as an assertion failure with
		/// the elapsed limit in its message, and the loop sleeps 5 ms between polls.
		/// </summary>
		private static void Pump(IBaseNetwork network, Func<bool> done, double seconds)
		{
			var deadline = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < deadline, "not done within " + seconds + " s");
				network.Service();
				Thread.Sleep(5);
			}
		}

		[Fact]
		public void RenameIsAnsweredToItsOwnerByRequestIdAndABusyNameIsRejected()
		{
			long other, playerId;
			// A second guest is logged in but never connected. Its default name "guest"+id is what
			// the first rename tries to take, which is why that rename is expected to come back
			// busy.
			Login(mServers, out other);
			var meta = Connect(out playerId);
			var pushes = new Recorder(meta, MetaCommand.PlayerContext);
			IMetaNetwork network = meta;
			var answered = new List<ClientMessage>();
			// The three renames are sent back to back. ResponseHandler returns the message that is
			// later passed to the callback, which is why the test can compare the answers to these
			// values in send order.
			var busy = network.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.Rename, new PlayerNameRequest("guest" + other), new Owner()).ResponseHandler(answered.Add);
			var renamed = network.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.Rename, new PlayerNameRequest("TestBot" + playerId), new Owner()).ResponseHandler(answered.Add);
			// A name with a leading space is expected back as PlayerNameIncorrect.
			var incorrect = network.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.Rename, new PlayerNameRequest(" padded"), new Owner()).ResponseHandler(answered.Add);
			Pump(meta, () => answered.Count == 3, 5);

			Assert.Equal(new[] { busy, renamed, incorrect }, answered);
			Assert.Equal(new[] { Error.PlayerNameBusy, Error.Success, Error.PlayerNameIncorrect }, answered.ConvertAll(m => m.ResponseState));
			// Only the second rename took effect on the server's account.
			Assert.Equal("TestBot" + playerId, mServers.State.FindById(playerId).Name);
			// The push after the rename reached the global handler with the new name.
			Pump(meta, () => pushes.Received.Exists(p => p.Value is Shared.Protocol.PlayerContext.Common && ((Shared.Protocol.PlayerContext.Common)p.Value).PlayerName == "TestBot" + playerId), 5);
		}

		[Fact]
		public void APurchaseIsPaidFromTheBalanceAndPushesThePlayerContext()
		{
			long playerId;
			var meta = Connect(out playerId);
			var pushes = new Recorder(meta, MetaCommand.PlayerContext);
			IMetaNetwork network = meta;
			ClientMessage products = null, bought = null, tooDear = null;
			network.SendQuery(MetaCommand.Purchases, (byte)PurchasesSubCommand.GetAllProducts, null, new Owner()).ResponseHandler(m => products = m);
			Pump(meta, () => products != null, 5);
			var all = ((AllItemMallProductsResponse)products.ResponseData).AllProducts.Products;
			// Product 101 is expected to be a hero item whose HeroID parameter is 1.
			var hero = Array.Find(all, p => p.Id == 101);
			Assert.Equal(ItemMall.Item.Type.Hero, hero.Item.ItemType);
			Assert.Equal(1, hero.Item.ParamAs<short>("HeroID"));

			network.SendQuery(MetaCommand.Purchases, (byte)PurchasesSubCommand.PurchaseProduct, new PurchaseProductRequest(101, hero.Prices[0].Id), new Owner()).ResponseHandler(m => bought = m);
			var dear = Array.Find(all, p => p.Id == 103);
			// Product 103 is expected to cost more than the starting balance.
			network.SendQuery(MetaCommand.Purchases, (byte)PurchasesSubCommand.PurchaseProduct, new PurchaseProductRequest(103, dear.Prices[0].Id), new Owner()).ResponseHandler(m => tooDear = m);
			// The rune-sets push is used as the sign that the pushes following the purchase have
			// arrived, and the wait also covers the refused purchase's answer.
			Pump(meta, () => tooDear != null && pushes.Received.Exists(p => p.Key == (byte)PlayerContextSubCommand.UpdateRuneSets), 5);

			Assert.Equal(Error.Success, bought.ResponseState);
			Assert.Equal(Error.NotEnoughResources, tooDear.ResponseState);
			var start = mServers.State.Catalogue.StartBalance;
			// FindLast takes the latest common-data push, which reflects the purchase.
			var common = (Shared.Protocol.PlayerContext.Common)pushes.Received.FindLast(p => p.Key == (byte)PlayerContextSubCommand.UpdateCommonData).Value;
			// Example: with a starting soft balance S and a price P, the balance becomes S − P,
			// while the hard balance stays as it started.
			Assert.Equal(start.SoftValue - hero.Prices[0].SoftValue, common.SoftBalance);
			Assert.Equal(start.HardValue, common.HardBalance);
			Assert.Equal((short)1, ((Heroes)pushes.Received.FindLast(p => p.Key == (byte)PlayerContextSubCommand.UpdateHeroes).Value).Items[0].Id);
		}

		[Fact]
		public void AMetaNetworkStoppedAndConnectedAgainIsAcknowledgedAndAnsweredAgain()
		{
			long playerId;
			var info = Login(mServers, out playerId);
			var meta = new MetaNetwork(playerId, 5000, 3000, new DummyResponseWaiter());
			mNetworks.Add(meta);
			IMetaNetwork network = meta;
			// The same MetaNetwork and the same login info are reused for two sessions. Each
			// session must be acknowledged and must answer a query.
			for (int session = 0; session < 2; session++)
			{
				string error;
				Assert.True(((IBaseNetwork)meta).ConnectToFrontServer(info, out error), error);
				Pump(meta, () => meta.Connected, 5);
				// Held until the session is acknowledged, then sent.
				ClientMessage answer = null;
				network.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.GetFriendStatistic, null, new Owner()).ResponseHandler(m => answer = m);
				Pump(meta, () => answer != null, 5);
				Assert.Equal(Error.Success, answer.ResponseState);
				// Stopped at the end of each session, so the next pass connects from scratch.
				meta.Stop();
			}
		}

		[Fact]
		public void AWrongTokenIsKickedWithItsReason()
		{
			long playerId;
			var info = Login(mServers, out playerId);
			// Replaces the session key from the login, so the meta server refuses the session.
			info.ServerKey = "not the login key";
			var meta = new MetaNetwork(playerId, 5000, 3000, new DummyResponseWaiter());
			mNetworks.Add(meta);
			DisconnectExtraData reason = null;
			meta.OnDisconnect = data => reason = data;
			string error;
			// The connection itself succeeds. The refusal arrives later as a disconnect, which
			// OnDisconnect captures together with its reason.
			Assert.True(((IBaseNetwork)meta).ConnectToFrontServer(info, out error), error);
			Pump(meta, () => reason != null, 5);

			Assert.Equal(CloseReason.AUTHORIZATION_FAILED, reason.CloseReason);
			Assert.False(meta.Connected);
			// After the refusal the server holds no peer for the player.
			Assert.Null(mServers.State.FindById(playerId).Peer);
		}

		[Fact]
		public void AQueryUnansweredWithinItsTimeoutIsDroppedAndReported()
		{
			long playerId;
			var waiter = new Waiter();
			var meta = Connect(out playerId, waiter);
			var answers = new Recorder(meta, MetaCommand.Player);
			IMetaNetwork network = meta;
			int timeouts = 0;
			network.OnRequestTimeout = () => timeouts++;
			// Only Rename answers are delayed, by an amount the test expects to exceed the query's
			// 3.5 s timeout. Every other answer comes at once.
			mServers.Meta.AnswerDelay = request => request.SubCommand == (byte)PlayerSubCommand.Rename ? 7000 : 0;

			ClientMessage slowAnswer = null, nextAnswer = null;
			// The last argument is the query's timeout, 3.5. Waiter.Shown is checked for it below.
			var slow = network.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.Rename, new PlayerNameRequest("Slow" + playerId), new Owner(), false, 3.5).ResponseHandler(m => slowAnswer = m);
			// This query is sent while the slow one is still waiting, and it gets its answer only
			// after the slow one is dropped.
			network.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.GetFriendStatistic, null, new Owner()).ResponseHandler(m => nextAnswer = m);
			// Allows 12 s, long enough for the 3.5 s timeout plus the 3 s wait that the existing
			// comment describes.
			Pump(meta, () => timeouts > 0, 12);

			// Dropped at 3.5 s and handed to its handler unanswered, which let the next query go; the
			// forced wait (from 3 s) then expired.
			Assert.Equal(Error.Success, nextAnswer.ResponseState);
			// Error.Undefined marks a query handed to its handler without an answer.
			Assert.Equal(Error.Undefined, slowAnswer.ResponseState);
			Assert.Contains(new KeyValuePair<string, double>(MetaNetwork.GetMessageWaiterName(MetaCommand.Player, slow.SubCommand, slow.RequestId), 3.5), waiter.Shown);

			// The late answer reaches the global handler only, never the dropped query's owner.
			Pump(meta, () => answers.Received.Exists(p => p.Key == (byte)PlayerSubCommand.Rename), 5);
			Assert.Equal(Error.Undefined, slowAnswer.ResponseState);
			// The late answer does not count as a second timeout.
			Assert.Equal(1, timeouts);
		}

		private sealed class Collector : IRCallProcessor
		{
			public readonly List<byte[]> Received = new List<byte[]>();

			public void ProcessRCall(IEndPoint endPoint, MessageData data)
			{
				// Stores each remote call's payload bytes in arrival order.
				Received.Add(data.GetData());
			}
		}

		/// <summary>Sends a battle query and waits for its answer.</summary>
		internal static ClientMessage Battle(MetaNetwork meta, BattleSubCommand command, IDataStruct data)
		{
			// Blocks until the answer arrives, pumping only this network, and fails after 5 s.
			ClientMessage answer = null;
			((IMetaNetwork)meta).SendQuery(MetaCommand.Battle, (byte)command, data, new Owner()).ResponseHandler(m => answer = m);
			Pump(meta, () => answer != null, 5);
			return answer;
		}

		internal static JoinBattleRequest Join(Shared.Battle.BattleScriptType location)
		{
			// Every join in these tests passes false as the request's second argument.
			return new JoinBattleRequest(location, false);
		}

		/// <summary>The StartBattle pushes the player got: true, join again; false, go back.</summary>
		private static bool[] Ended(MetaNetwork meta, Recorder pushes, int count)
		{
			// Waits until the number of StartBattle pushes equals count exactly, so an extra push
			// fails the wait. It then returns each push's boolean in arrival order.
			Pump(meta, () => pushes.Received.Count(p => p.Key == (byte)BattleSubCommand.StartBattle) == count, 5);
			return pushes.Received.Where(p => p.Key == (byte)BattleSubCommand.StartBattle).Select(p => ((ObjectValueBoolean)p.Value).value).ToArray();
		}

		[Fact]
		public void ATeamEndsWhenAMemberJoinsAgainOrAtItsDeadlineAndItsPlayersCanPlayAgain()
		{
			long first, second;
			var one = Connect(out first);
			var two = Connect(out second);
			// Recorders are created before the joins, so every battle push from now on is
			// captured.
			var pushes = new Recorder(one, MetaCommand.Battle);
			var otherPushes = new Recorder(two, MetaCommand.Battle);
			Battle(one, BattleSubCommand.JoinBattle, Join(Shared.Battle.BattleScriptType.R101));
			Battle(two, BattleSubCommand.JoinBattle, Join(Shared.Battle.BattleScriptType.R101));
			Battle(one, BattleSubCommand.AcceptTeam, null);
			Battle(two, BattleSubCommand.AcceptTeam, null);
			// Hero 1 is picked for the first player, so that player is the one with a hero when
			// the team ends.
			Assert.Equal(Error.Success, Battle(one, BattleSubCommand.ViewHero, new ViewHeroRequest(1)).ResponseState);

			// The second went back at the hero pick and plays again: the team ends, the first (its hero picked) joins again.
			Assert.Equal(Error.Success, Battle(two, BattleSubCommand.JoinBattle, Join(Shared.Battle.BattleScriptType.R101)).ResponseState);
			// One StartBattle push with true means the first player is sent to join again.
			Assert.Equal(new[] { true }, Ended(one, pushes, 1));
			Battle(one, BattleSubCommand.JoinBattle, Join(Shared.Battle.BattleScriptType.R101));
			Battle(one, BattleSubCommand.AcceptTeam, null);

			// The new team is not accepted by the second within its time: the one who accepted joins again, the other goes back.
			Assert.Equal(new[] { true, true }, Ended(one, pushes, 2));
			// The second player never accepted the new team and gets false, yet can still join
			// again below.
			Assert.Equal(new[] { false }, Ended(two, otherPushes, 1));
			Assert.Equal(Error.Success, Battle(two, BattleSubCommand.JoinBattle, Join(Shared.Battle.BattleScriptType.R101)).ResponseState);
		}

		[Fact]
		public void PlayersAreMatchedWithThoseWhoAskedForTheSameBattle()
		{
			long first, second, third;
			var pve = Connect(out first);
			var pvp = Connect(out second);
			var pushes = new Recorder(pve, MetaCommand.Battle);
			Battle(pve, BattleSubCommand.JoinBattle, Join(Shared.Battle.BattleScriptType.Pve));
			Battle(pvp, BattleSubCommand.JoinBattle, Join(Shared.Battle.BattleScriptType.R101));
			// The third player joins Pve through a connection the test does not keep in a local.
			// Mixed between the others, it checks that matching uses the battle type and not the
			// order of joining.
			Battle(Connect(out third), BattleSubCommand.JoinBattle, Join(Shared.Battle.BattleScriptType.Pve));

			Pump(pve, () => pushes.Received.Exists(p => p.Key == (byte)BattleSubCommand.CreateTeam), 5);
			var team = (CreateTeamInfo)pushes.Received.Find(p => p.Key == (byte)BattleSubCommand.CreateTeam).Value;
			Assert.Equal(Shared.Battle.BattleScriptType.Pve, team.battleType);
			// The team holds exactly the two Pve players, in their join order.
			Assert.Equal(new[] { first, third }, team.teams[0].players.Select(p => p.id));
			// The R101 player is not in that team, and its join state reads Break.
			Assert.Equal(JoinBattleState.State.Break, ((JoinBattleState)Battle(pvp, BattleSubCommand.GetBattleState, null).ResponseData).state);
		}

		[Fact]
		public void TheBattleClientConnectsOverUdpAndFallsBackToTcpWhenUdpIsSilent()
		{
			// Both ports of the TransportServer are chosen by the OS. The second socket is bound
			// but never read, so a UDP connect to it gets no reply.
			using (var server = new TransportServer(0, 0))
			using (var silent = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
			{
				var peers = new List<ServerPeer>();
				server.PeerConnected += peer => { lock (peers) peers.Add(peer); };
				// Acts as an echo server: every operation request is answered with an RCALL event
				// that carries the same DATA.
				server.OperationRequestReceived += (peer, request) => peer.SendEvent((byte)OperationCode.RCALL,
					new Dictionary<byte, object> { { (byte)RCallKeyCode.DATA, request.Parameters[(byte)RCallKeyCode.DATA] } });
				server.Start();
				silent.Bind(new IPEndPoint(IPAddress.Loopback, 0));

				// The first pass uses the server's real UDP port and should connect over UDP. The
				// second uses the silent port and should fall back to TCP.
				foreach (var udpPort in new[] { server.UdpPort, ((IPEndPoint)silent.LocalEndPoint).Port })
				{
					var collector = new Collector();
					// Player id 7 is checked later in the peer's CustomData.
					var battle = new ClientNetwork(7, new PhotonEndPointFactory(new EndPointSettings { disconnectTimeout = 5000, connectTimeout = 1500 }), collector);
					mNetworks.Add(battle);
					bool connected = false;
					battle.OnConnect = () => connected = true;
					var info = new ServerInfo { ServerHost = "127.0.0.1", UdpPort = (ushort)udpPort, TcpPort = (ushort)server.TcpPort, ServerName = "Battle", ServerKey = "token" };
					string error;
					Assert.True(((IBaseNetwork)battle).ConnectToFrontServer(info, out error), error);
					// 6 s leaves room for the 1500 ms connect timeout on UDP before the TCP
					// fallback.
					Pump(battle, () => connected, 6);

					var expected = udpPort == server.UdpPort ? PeerProtocol.Udp : PeerProtocol.Tcp;
					Assert.Equal(expected.ToString(), battle.ClientEndPoint.Protocol);
					((IBaseNetwork)battle).Send(new MessageData(new byte[] { 1, 2, 3 }));
					Pump(battle, () => collector.Received.Count == 1, 5);
					Assert.Equal(new byte[] { 1, 2, 3 }, collector.Received[0]);

					// The server's events come in order: the echo came after PeerConnected.
					ServerPeer peer;
					// PeerConnected is raised off the test thread, so the list is read under the
					// same lock it is written with.
					lock (peers)
						peer = peers[peers.Count - 1];
					Assert.Equal(expected, peer.Protocol);
					// The player id and key passed at connect reach the server as login parameters
					// of the peer.
					Assert.Equal(7L, ((Dictionary<byte, object>)peer.CustomData)[(byte)LoginKeyCodes.PLAYER_ID]);
					Assert.Equal("token", ((Dictionary<byte, object>)peer.CustomData)[(byte)LoginKeyCodes.TOKEN]);
					((IBaseNetwork)battle).Stop();
				}
			}
		}
	
		[Fact]
		public void SimulatedLagAndLossSlowTheBattleTrafficButLoseNothing()
		{
			// Only the UDP port is used in this test, and the ServerInfo below sets no TCP port.
			using (var server = new TransportServer(-1, 0))
			{
				server.OperationRequestReceived += (peer, request) => peer.SendEvent((byte)OperationCode.RCALL,
					new Dictionary<byte, object> { { (byte)RCallKeyCode.DATA, request.Parameters[(byte)RCallKeyCode.DATA] } });
				server.Start();
				var collector = new Collector();
				var battle = new ClientNetwork(8, new PhotonEndPointFactory(new EndPointSettings { disconnectTimeout = 5000, connectTimeout = 1500 }), collector);
				mNetworks.Add(battle);
				bool connected = false;
				battle.OnConnect = () => connected = true;
				string error;
				Assert.True(((IBaseNetwork)battle).ConnectToFrontServer(new ServerInfo { ServerHost = "127.0.0.1", UdpPort = (ushort)server.UdpPort, ServerName = "Battle", ServerKey = "token" }, out error), error);
				Pump(battle, () => connected, 6);

				var simulation = ((IBaseNetwork)battle).CreateSimulation();
				// 80 ms of lag each way gives the 160 ms ping asserted next. 30% loss each way
				// makes retransmission necessary.
				simulation.SetNetworkQualityParam(new StressSettings { LagIn = 80, LagOut = 80, LossPctOut = 30, LossPctIn = 30 });
				Assert.Equal(160, simulation.Ping);

				var clock = System.Diagnostics.Stopwatch.StartNew();
				for (byte i = 0; i < 10; ++i)
					((IBaseNetwork)battle).Send(new MessageData(new[] { i }));
				Pump(battle, () => collector.Received.Count == 10, 10);
				// Every message needs at least one lagged round trip, so the whole batch cannot
				// take less than 160 ms.
				Assert.True(clock.ElapsedMilliseconds >= 160, "round trip took " + clock.ElapsedMilliseconds + " ms");
				// All ten echoes arrive, in the order they were sent, despite the loss.
				Assert.Equal(Enumerable.Range(0, 10).Select(i => (byte)i), collector.Received.Select(r => r[0]));
			}
		}
	}
}
