/*
 * The core loop's MetaServerConnect state: connects to the meta server the login named
 * ("photon|host:port|name|tcp") with the session key, the player's data listening to the
 * connection, and goes on to the parameters' NextState (the main menu) once the server has
 * acknowledged the session and sent the player's common data; then the services start on the
 * connection (offers, reports, the upload of battle results kept offline, the device's data). A
 * connection that fails or is lost meanwhile goes back to Authorization for a new session key.
 * The connection's start and end go to the statistics; once connected the push notifications
 * register the device with the server and tag it with the player.
 */
using Client.Network;
using Meta.Client.Network;

namespace Client.CoreLoop
{
	public class MetaServerConnect : BaseState<CoreLoopStateMachine, CoreLoopState>
	{
		private MetaServerConnectionParameters mParameters;
		private IMetaNetwork mNetwork;
		private string mHost;

		public MetaServerConnect(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mParameters = _context.GetParameters<MetaServerConnectionParameters>();

			string[] parts = (_context.MetaServerAddress ?? string.Empty).Split('|');
			string[] hostPort = parts.Length > 1 ? parts[1].Split(':') : new string[0];
			ushort port;
			if (hostPort.Length != 2 || !ushort.TryParse(hostPort[1], out port))
			{
				Log.e("MetaServerConnect: no meta server address ({0})", _context.MetaServerAddress);
				Reauthorize();
				return;
			}
			var server = new ServerInfo
			{
				ServerAddress = parts[1],
				ServerHost = hostPort[0],
				TcpPort = port,
				ServerName = parts.Length > 2 ? parts[2] : string.Empty,
				ServerKey = _context.MetaServerKey,
			};

			mNetwork = NetworkLayer.Instance.CreateMetaNetwork(_context.PlayerData.PlayerID);
			_context.PlayerData.Listen(mNetwork);
			mNetwork.CommandHandler.RegisterGlobalHandler(MetaGame.MetaCommand.Player, new ListenersHandler(mNetwork));
			mNetwork.OnDisconnect = OnDisconnect;
			string error;
			Log.i("MetaServerConnect: {0}:{1} ({2})", server.ServerHost, server.TcpPort, server.ServerName);
			mHost = server.ServerAddress;
			_context.StatisticProv.Meta.BeginConnectMeta(mHost);
			if (!mNetwork.ConnectToFrontServer(server, out error))
			{
				Log.e("MetaServerConnect: {0}", error);
				_context.StatisticProv.Meta.EndConnectMeta(mHost, false);
				Reauthorize();
			}
		}

		public override void Execute(float deltaTime)
		{
			if (mNetwork != null && mNetwork.Connected && _context.PlayerData.HasCommonData)
			{
				_context.Offers.Activate(mNetwork);
				_context.ReportManager.Activate(mNetwork);
				_context.ChatStorage.Activate(mNetwork);
				_context.BattleResultsStorage.SendBattleResults(mNetwork);
				_context.DeviceInfoSender.OnConnectionAcknowledge();
				mNetwork = null;
				_context.StatisticProv.Meta.EndConnectMeta(mHost, true);
				_context.PushNotifications.OnConnect();
				_context.PushNotifications.SetPlayerId(_context.PlayerData.PlayerID);
				_context.SwitchState(mParameters.NextState);
			}
		}

		public override void Exit()
		{
			mNetwork = null;
			base.Exit();
		}

		private void OnDisconnect(Client.Network.DisconnectExtraData data)
		{
			Log.w("MetaServerConnect: the meta server is lost");
			if (mNetwork != null)
			{
				_context.StatisticProv.Meta.EndConnectMeta(mHost, false);
				Reauthorize();
			}
		}

		private void Reauthorize()
		{
			mNetwork = null;
			_context.SwitchState(CoreLoopState.Authorization, new AuthorizationParameters { NextState = CoreLoopState.MetaServerConnect, BlockUI = true });
		}

		/// <summary>
		/// The Player command's pushes reach the listeners registered on it (the party invitation).
		/// </summary>
		private class ListenersHandler : AbstractHandler
		{
			public ListenersHandler(IMetaNetwork network) : base(network)
			{
			}
		}
	}
}
