/*
 * The core loop's Init state: sets up what every later state shows its windows on, the window
 * pool (the UI root object, kept for the whole run), and the queue of delayed windows on it, and
 * the client battle's own kinds of the battle messages; starts the social networks and the support
 * chat; then goes on to Loading, which starts the resource system afresh.
 */
using UISystem;
using UnityEngine;

namespace Client.CoreLoop
{
	public class Init : BaseState<CoreLoopStateMachine, CoreLoopState>
	{
		public Init(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();

			if (WindowsPool.Instance == null)
			{
				var ui = new GameObject("UI", typeof(RectTransform));
				Object.DontDestroyOnLoad(ui);
				ui.AddComponent<WindowsPool>();
			}
			_context.DelayedWindowQueue.Init();
			_context.SocialNetworks.Init();
			_context.Support.Init();
			Client.Battle.Untrusted.ExtendProtoModels();

			_context.SwitchState(CoreLoopState.Loading, new LoadingParameters { ReloadResourceSystem = true });
		}
	}
}
