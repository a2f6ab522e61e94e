/*
 * The core loop's SyncLobby state: the way into a battle on the battle server, through the meta
 * server's matchmaking (MetaCommand.Battle), as the bot's JoinBattle follows it. It asks to join a
 * battle of the parameters' location (JoinBattle without matchNow, as the bot joins: the server
 * makes the team by its own rule from the players waiting), then follows the join-battle
 * states the server pushes (CreateTeam, CheckTeam, CheckBattleBeginning):
 *   WaitAcceptTeam    the accept-battle window (GUIAcceptBattleController) with the team's size and
 *                     the time left (whether bots play too goes on to the battle's view), and
 *                     how many accepted, as each accept is pushed; its
 *                     accept button sends AcceptTeam. A PVE mission's team is
 *                     accepted at once: the player chose the mission.
 *   WaitAcceptHeroes  the team is accepted: the window goes. The hero pick: the before-battle
 *                     window (GUIBeforeBattleScreenController) lists the heroes the player owns; the one
 *                     tapped is looked at (ViewHero), the hero the battle is played with. A player
 *                     owning no hero looks at the first hero described, as the bot does.
 *   ProcessBattle     GetBattleNode: its AcceptBattleResponse names the battle server and the
 *                     player's token, which BattleLoading connects with.
 * A refused request (or none sent: the meta connection is gone), a StartBattle push or the Break state (the team fell apart; StartBattle true:
 * join again, the ended team's windows gone), and the back key go back to the main menu.
 */
using System.Linq;
using Client.Network;
using Client.UI;
using Meta.Client.Network;
using MetaGame;
using Shared;
using Shared.Battle;
using Shared.BinarySerializer;
using Shared.Meta;
using Shared.Protocol;
using UISystem;

namespace Client.CoreLoop
{
	public class SyncLobby : BaseState<CoreLoopStateMachine, CoreLoopState>, INetworkResponseListener
	{
		private const string HERO_DESCRIPTIONS = "Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/HeroDescriptions.bytes";

		private SyncLobbyParameters mParameters;
		private IMetaNetwork mMeta;
		private IMetaNetwork mHandlerMeta;
		private GUIAcceptBattleController mAcceptWindow;
		private GUIBeforeBattleScreenController mHeroPick;
		private JoinBattleState.State mState;
		private bool mWithBots;
		private bool mActive;

		public SyncLobby(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mParameters = _context.GetParameters<SyncLobbyParameters>();
			mMeta = NetworkLayer.Instance.MetaNetwork;
			mState = JoinBattleState.State.Break;
			mActive = true;
			// The battle command's pushes come through one handler a meta connection.
			if (mHandlerMeta != mMeta)
			{
				mMeta.CommandHandler.RegisterGlobalHandler(MetaCommand.Battle, new JoinBattleHandler(mMeta, this));
				mHandlerMeta = mMeta;
			}
			mAcceptWindow = new GUIAcceptBattleController();
			mAcceptWindow.AcceptButtonClick = AcceptTeam;
			WindowsPool.Instance.OnBackAction += Leave;
			JoinBattle();
		}

		public override void Exit()
		{
			mActive = false;
			WindowsPool.Instance.OnBackAction -= Leave;
			WindowsPool.Instance.HideWindow(mAcceptWindow);
			WindowsPool.Instance.HideWindow(mHeroPick);
			mAcceptWindow = null;
			mHeroPick = null;
			base.Exit();
		}

		private void JoinBattle()
		{
			Log.i("SyncLobby: join a battle at {0}", mParameters.Location);
			Query(BattleSubCommand.JoinBattle, new JoinBattleRequest(mParameters.Location, false), null);
		}

		private void AcceptTeam()
		{
			Query(BattleSubCommand.AcceptTeam, null, null);
		}

		/// <summary>
		/// A query of the battle command whose refusal leaves the lobby.
		/// </summary>
		private void Query(BattleSubCommand command, IDataStruct data, System.Action<IDataStruct> answered)
		{
			ClientMessage query = mMeta.SendQuery(MetaCommand.Battle, (byte)command, data, this);
			if (query == null)
			{
				Log.w("SyncLobby: no meta connection");
				_context.SwitchState(CoreLoopState.MainMenu);
				return;
			}
			query.ResponseHandler(message =>
			{
				if (!mActive)
					return;
				if (!message.IsOk)
				{
					Log.w("SyncLobby: {0} refused ({1})", command, message.ResponseState);
					_context.SwitchState(CoreLoopState.MainMenu);
				}
				else if (answered != null)
				{
					answered(message.ResponseData);
				}
			});
		}

		private void OnTeamCreated(IDataStruct data)
		{
			var team = data as CreateTeamInfo;
			if (!mActive || team == null)
				return;
			Log.i("SyncLobby: team for battle {0}", team.battleId);
			mWithBots = team.withBots;
			mAcceptWindow.SetPlayersCount(team.teams.Sum(t => t.getPlayerCount()));
			mAcceptWindow.SetTime((team.confirmTime - UnixTime.UnixTimeMsNow()) / 1000f);
		}

		private void OnStateChanged(IDataStruct data)
		{
			var state = data as JoinBattleState;
			if (mActive && state != null && state.state == JoinBattleState.State.WaitAcceptTeam && WindowsPool.Instance.IsWindowControllerInPool(mAcceptWindow))
				mAcceptWindow.UpdateAcceptedHeroes(state.playerAcceptTeam.Length);
			if (!mActive || state == null || state.state == mState)
				return;
			mState = state.state;
			Log.i("SyncLobby: {0}", mState);
			switch (mState)
			{
				case JoinBattleState.State.WaitAcceptTeam:
					if (mParameters.Location == BattleScriptType.Pve)
						AcceptTeam();
					else
						WindowsPool.Instance.ShowWindow(mAcceptWindow, UISystem.Constants.WindowsLayer.High);
					break;
				case JoinBattleState.State.WaitAcceptHeroes:
					WindowsPool.Instance.HideWindow(mAcceptWindow);
					Shared.Protocol.PlayerContext.Heroes owned = _context.PlayerData.Heroes.Get();
					if (owned.Items.Length > 0)
					{
						mHeroPick = new GUIBeforeBattleScreenController(owned);
						mHeroPick.HeroPicked = ViewHero;
						WindowsPool.Instance.ShowWindow(mHeroPick, UISystem.Constants.WindowsLayer.Normal);
					}
					else
					{
						ViewHero(ResourceSystem.Instance.LoadUnitsDescriptions(HERO_DESCRIPTIONS).UnitDescriptions.Keys.DefaultIfEmpty((short)1).Min());
					}
					break;
				case JoinBattleState.State.ProcessBattle:
					Query(BattleSubCommand.GetBattleNode, null, OnBattleNode);
					break;
				case JoinBattleState.State.Break:
					Log.w("SyncLobby: the team fell apart");
					_context.SwitchState(CoreLoopState.MainMenu);
					break;
			}
		}

		/// <summary>
		/// The hero the player plays; the pick's window closes with the first tap.
		/// </summary>
		private void ViewHero(short heroId)
		{
			Log.i("SyncLobby: hero {0}", heroId);
			WindowsPool.Instance.HideWindow(mHeroPick);
			Query(BattleSubCommand.ViewHero, new ViewHeroRequest(heroId), null);
		}

		private void OnBattleNode(IDataStruct data)
		{
			var node = data as AcceptBattleResponse;
			if (node == null)
			{
				Log.e("SyncLobby: no battle node ({0})", data);
				_context.SwitchState(CoreLoopState.MainMenu);
				return;
			}
			// battleHost is "host:port", the port serving both TCP and UDP.
			string[] address = node.battleHost.Split(':');
			ushort port = System.Convert.ToUInt16(address[1]);
			var server = new ServerInfo { ServerAddress = node.battleHost, ServerHost = address[0], TcpPort = port, UdpPort = port, ServerName = node.battleNode, ServerKey = node.token };
			Log.i("SyncLobby: battle {0} on {1}", node.battleId, node.battleHost);
			_context.SwitchState(CoreLoopState.BattleLoading, new BattleParameters
			{
				Server = server,
				Type = mParameters.Location == BattleScriptType.Pve ? BattleType.AsyncPVE : BattleType.SyncPVP,
				GameWithBots = mWithBots,
			});
		}

		/// <summary>
		/// StartBattle: the battle will not start; true asks to join again, false to go back.
		/// </summary>
		private void OnStartBattleRefused(IDataStruct data)
		{
			var again = data as ObjectValueBoolean;
			if (!mActive)
				return;
			if (again != null && again.value)
			{
				mState = JoinBattleState.State.Break;
				WindowsPool.Instance.HideWindow(mAcceptWindow);
				WindowsPool.Instance.HideWindow(mHeroPick);
				JoinBattle();
			}
			else
			{
				_context.SwitchState(CoreLoopState.MainMenu);
			}
		}

		private void Leave()
		{
			Log.i("SyncLobby: left");
			_context.SwitchState(CoreLoopState.MainMenu);
		}

		private class JoinBattleHandler : AbstractHandler
		{
			public JoinBattleHandler(IMetaNetwork network, SyncLobby owner) : base(network)
			{
				RegisterHandler((byte)BattleSubCommand.CreateTeam, owner.OnTeamCreated);
				RegisterHandler((byte)BattleSubCommand.CheckTeam, owner.OnStateChanged);
				RegisterHandler((byte)BattleSubCommand.CheckBattleBeginning, owner.OnStateChanged);
				RegisterHandler((byte)BattleSubCommand.StartBattle, owner.OnStartBattleRefused);
			}
		}
	}
}
