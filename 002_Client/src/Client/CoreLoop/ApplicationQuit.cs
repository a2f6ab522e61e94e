/*
 * The core loop's ApplicationQuit state: the end of the run. It closes the server connections
 * and quits the application.
 */
using Client.Network;
using UnityEngine;

namespace Client.CoreLoop
{
	public class ApplicationQuit : BaseState<CoreLoopStateMachine, CoreLoopState>
	{
		public ApplicationQuit(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			Log.i("Application quit");
			NetworkLayer.Instance.CloseAllConnections();
			Application.Quit();
		}
	}
}
