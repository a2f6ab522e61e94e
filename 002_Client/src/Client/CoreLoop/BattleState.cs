/*
 * The core loop's Battle state (named BattleState: Client.Battle is a namespace): the battle
 * BattleLoading made ready, run every fixed step (the client battle's network, logic and view
 * ticks); it starts when every player is ready, and its view shows it (the HUD, the camera, which
 * the state's scheduler runs). Its end goes to BattleResults: the battle server's result, or none when
 * the player surrenders (the client leaves the battle). A battle server lost meanwhile ends the
 * battle without a result: back to the main menu. A battle left for any other state (a reload
 * into another account the social networks ask for) ends with it.
 */
using Client.Battle;
using Network.Core;
using Shared;
using Shared.Meta;

namespace Client.CoreLoop
{
	public class BattleState : BaseState<CoreLoopStateMachine, CoreLoopState>, ICoreLoopState
	{
		private BattleParameters mBattle;
		private bool mHandedOn;

		public BattleState(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mBattle = _context.GetParameters<BattleParameters>();
			mHandedOn = false;
			mBattle.Nest.BattleStarted += OnBattleStarted;
			mBattle.Nest.BattleFinished += OnBattleFinished;
			mBattle.Nest.Disconnected += OnDisconnected;
		}

		public override void Exit()
		{
			if (mBattle.Nest != null)
			{
				mBattle.Nest.BattleStarted -= OnBattleStarted;
				mBattle.Nest.BattleFinished -= OnBattleFinished;
				mBattle.Nest.Disconnected -= OnDisconnected;
			}
			if (mBattle.Viewer != null && mBattle.Viewer.HUD != null)
				mBattle.Viewer.HUD.Surrendered -= OnSurrendered;
			if (!mHandedOn)
				Close(ref mBattle);
			base.Exit();
		}

		private void OnBattleStarted(IBattle battle)
		{
			Log.i("Battle: started");
			mBattle.Viewer.HUD.Surrendered += OnSurrendered;
		}

		private void OnBattleFinished(BattleResult result)
		{
			mBattle.Result = result;
			mHandedOn = true;
			_context.SwitchState(CoreLoopState.BattleResults, mBattle);
		}

		private void OnSurrendered()
		{
			Log.i("Battle: surrendered");
			mBattle.Nest.BattleStarted -= OnBattleStarted;
			mBattle.Nest.BattleFinished -= OnBattleFinished;
			mBattle.Nest.Disconnected -= OnDisconnected;
			// The battle's scene ends; its HUD stays to show the result.
			var viewer = mBattle.Viewer;
			Close(ref mBattle);
			mBattle.Viewer = viewer;
			mHandedOn = true;
			_context.SwitchState(CoreLoopState.BattleResults, mBattle);
		}

		private void OnDisconnected(string message, CloseReason reason)
		{
			Log.w("Battle: the battle server is lost ({0}, {1})", message, reason);
			Close(ref mBattle);
			_context.SwitchState(CoreLoopState.MainMenu);
		}

		void ICoreLoopState.FixedUpdate(float fixedDeltaTime)
		{
			Service(mBattle.Nest, fixedDeltaTime);
		}

		void ICoreLoopState.Update(float deltaTime)
		{
		}

		void ICoreLoopState.HandleBackAction()
		{
		}

		/// <summary>
		/// One fixed step of the client battle: its network, then its logic and view (which run in
		/// the battle only).
		/// </summary>
		internal static void Service(BattleNest nest, float fixedDeltaTime)
		{
			if (nest == null)
				return;
			var dt = DeltaTime.FromMiliseconds((int)System.Math.Round(fixedDeltaTime * 1000));
			nest.Service(BattleNest.ServiceType.SendReceive);
			nest.BattleLogicTick(dt);
			nest.BattleVisualTick(dt);
		}

		/// <summary>
		/// The end of the battle's scene: its view, its camera (Unity's scene change took it) and
		/// the client battle go.
		/// </summary>
		internal static void Close(ref BattleParameters battle)
		{
			if (battle.Viewer != null)
				battle.Viewer.Destroy();
			if (battle.Viewer != null && battle.Viewer.Camera != null && battle.Viewer.Camera.Camera != null)
				UnityEngine.Object.DestroyImmediate(battle.Viewer.Camera.Camera.gameObject);
			if (battle.Nest != null)
				battle.Nest.Destroy();
			battle.Viewer = null;
			battle.Nest = null;
		}
	}
}
