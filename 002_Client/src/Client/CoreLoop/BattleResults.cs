/*
 * The core loop's BattleResults state: the end of a battle. The battle's HUD shows its result in
 * its place (a PVE mission's result window, else the after-battle scoreboard): won when the battle
 * server's result says the player won, lost otherwise (a surrender has no result: the time shown
 * is the battle's time when the player left). Its continue
 * button closes the battle (its view, the client battle) and goes back to the main menu; a special
 * offer the player has not seen yet is shown there then (ShowSpecialOfferTask).
 */
using System.Linq;
using Shared.Meta;
using UISystem;

namespace Client.CoreLoop
{
	public class BattleResults : BaseState<CoreLoopStateMachine, CoreLoopState>, ICoreLoopState
	{
		private BattleParameters mBattle;
		private BaseWindowController mResultWindow;

		public BattleResults(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mBattle = _context.GetParameters<BattleParameters>();
			long playerId = _context.PlayerData.PlayerID;
			BattleResult result = mBattle.Result;
			bool isVictory = result != null && result.PlayerResults.Any(p => p.PlayerId == playerId && p.ResultType == BattleResultType.Win);
			int seconds = result != null ? (int)(result.Duration / 1000) : (int)mBattle.Viewer.HUD.World.ServerTime.Seconds;
			Log.i("Battle results: {0} after {1} s", isVictory ? "victory" : "defeat", seconds);
			mBattle.Viewer.HUD.AfterBattleContinue += OnContinue;
			mResultWindow = mBattle.Viewer.HUD.ShowBattleResult(isVictory, mBattle.IsPve, seconds, null);
		}

		public override void Exit()
		{
			mBattle.Viewer.HUD.AfterBattleContinue -= OnContinue;
			WindowsPool.Instance.HideWindow(mResultWindow);
			mResultWindow = null;
			BattleState.Close(ref mBattle);
			base.Exit();
		}

		private void OnContinue()
		{
			if (_context.CanShowSpecialOffer())
				_context.SheduledTasks.AddTask(new ShowSpecialOfferTask(_context.PlayerData.Offers.Get().Offers.First(offer => offer.IsNew)));
			_context.SwitchState(CoreLoopState.MainMenu);
		}

		void ICoreLoopState.FixedUpdate(float fixedDeltaTime)
		{
			// The client battle still tells the server that it has the result.
			if (mBattle.Nest != null)
				mBattle.Nest.Service(Client.Battle.BattleNest.ServiceType.SendReceive);
		}

		void ICoreLoopState.Update(float deltaTime)
		{
		}

		void ICoreLoopState.HandleBackAction()
		{
		}
	}
}
