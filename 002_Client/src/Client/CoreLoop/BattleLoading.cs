/*
 * The core loop's BattleLoading state: loads the battle SyncLobby found. It switches the sound to
 * the battle's banks, makes the battle's view (BattleViewer) and the client battle on the battle
 * server (Untrusted.CreateSyncBattleNest: the player's id, the server and its token, the settings'
 * prediction limits and timeouts) and connects. When the server prepares the battle, loading is
 * done (nothing to load here): the client is ready, and Battle waits for the start. A connection
 * that fails or is lost meanwhile goes back to the main menu.
 */
using Client.Battle;
using Client.Core;
using Client.Sound;
using Client.Visual;
using Network.Core;
using Shared;
using Shared.Battle;
using Shared.CommonData;
using Shared.Protocol;

namespace Client.CoreLoop
{
	public class BattleLoading : BaseState<CoreLoopStateMachine, CoreLoopState>, ICoreLoopState
	{
		private BattleParameters mBattle;

		public BattleLoading(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mBattle = _context.GetParameters<BattleParameters>();
			SoundSystem.Instance.SwitchToBattleBanksSet(mBattle.IsPve ? SoundSystem.SoundsSet.PVE : SoundSystem.SoundsSet.PVP);
			GameConfig config = Director.Instance.GameConfig;
			mBattle.Viewer = new BattleViewer(mBattle.Type, mBattle.GameWithBots, new GameContext(_context.PlayerData, _context.SocialNetworks, null));
			mBattle.Nest = Untrusted.CreateSyncBattleNest(IDLong<IClient>.DeserializeFrom(_context.PlayerData.PlayerID), mBattle.Server, mBattle.Viewer,
				new DummyLogicInfoVisualizer(), DeltaTime.FromMiliseconds(config.predictionLimit.Data), config.predictionErrorLimit.Data,
				config.battleDisconnectTimeout.Data, config.socketConnectTimeout.Data);
			mBattle.Nest.PreparedForBattle += OnPreparedForBattle;
			mBattle.Nest.Disconnected += OnDisconnected;
			string error;
			if (!mBattle.Nest.Connect(out error))
				OnDisconnected(error, CloseReason.FORCE_MAJOR);
		}

		public override void Exit()
		{
			if (mBattle.Nest != null)
			{
				mBattle.Nest.PreparedForBattle -= OnPreparedForBattle;
				mBattle.Nest.Disconnected -= OnDisconnected;
			}
			base.Exit();
		}

		private void OnPreparedForBattle(BattleTopology topology, BattleTopology.PlayerRole role, IMissionInfo mission, IMapData map,
			Descriptions descriptions, PlayerDataSet players, ArtefactsDescriptions artefacts, ResourcesList resources)
		{
			Log.i("Battle loading: {0} as {1}", mission != null ? mission.Uid : "no mission", role);
			mBattle.Nest.UpdateLoadingProgress(100);
			mBattle.Nest.ReadyForBattle();
			_context.SwitchState(CoreLoopState.Battle, mBattle);
		}

		private void OnDisconnected(string message, CloseReason reason)
		{
			Log.w("Battle loading: no battle server ({0}, {1})", message, reason);
			BattleState.Close(ref mBattle);
			_context.SwitchState(CoreLoopState.MainMenu);
		}

		void ICoreLoopState.FixedUpdate(float fixedDeltaTime)
		{
			BattleState.Service(mBattle.Nest, fixedDeltaTime);
		}

		void ICoreLoopState.Update(float deltaTime)
		{
		}

		void ICoreLoopState.HandleBackAction()
		{
		}
	}
}
