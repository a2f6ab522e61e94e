/*
 * The core loop's PVEMenuState: the PVE menu (GUIPVEMenuController), the PVE missions (the
 * missions data's Dungeon missions) in its list. A mission's tap joins a PVE battle through
 * SyncLobby (the battle server's matchmaking takes the Pve location to its PVE mission: a join
 * request names no mission); its back button, and the back key, go back to the main menu.
 */
using System.Linq;
using Shared.CommonData;
using Shared.Meta;
using UISystem;
using UnityEngine;

namespace Client.CoreLoop
{
	public class PVEMenuState : BaseState<CoreLoopStateMachine, CoreLoopState>, IScrollViewDataSource
	{
		private const string CELL_KEY = "slot";

		private GUIPVEMenuController mMenu;
		private IMissionInfo[] mMissions;

		public PVEMenuState(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mMissions = ResourceSystem.Instance.LoadMissionData().Missions.Where(m => m.Type == MissionType.Dungeon).ToArray();
			mMenu = new GUIPVEMenuController();
			mMenu.OnMissionClicked = OnMissionClicked;
			mMenu.OnBackClicked = Back;
			WindowsPool.Instance.ShowWindow(mMenu, UISystem.Constants.WindowsLayer.Normal);
			mMenu.SetupMissionsDataSource(this);
			mMenu.ReloadMissions();
			WindowsPool.Instance.OnBackAction += Back;
		}

		public override void Exit()
		{
			WindowsPool.Instance.OnBackAction -= Back;
			WindowsPool.Instance.HideWindow(mMenu);
			mMenu = null;
			base.Exit();
		}

		private void OnMissionClicked(IMissionInfo mission)
		{
			Log.i("PVE menu: mission {0}", mission.Uid);
			_context.SwitchState(CoreLoopState.SyncLobby, new SyncLobbyParameters { Location = Shared.Battle.BattleScriptType.Pve });
		}

		private void Back()
		{
			_context.SwitchState(CoreLoopState.MainMenu);
		}

		#region IScrollViewDataSource

		int IScrollViewDataSource.GetCellsCount()
		{
			return mMissions.Length;
		}

		void IScrollViewDataSource.UpdateCellAtIndex(UIScrollViewCell cell, int index)
		{
			((PVEMissionView)cell).MissionInfo = mMissions[index];
		}

		string IScrollViewDataSource.GetCellTypeKeyForIndex(int index)
		{
			return CELL_KEY;
		}

		Vector2? IScrollViewDataSource.GetCellSizeForIndex(UIScrollViewCell cell, int index, Vector2 parentSize)
		{
			return null;
		}

		#endregion
	}
}
