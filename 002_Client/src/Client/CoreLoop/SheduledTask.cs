/*
 * A task the core loop runs in its queue (SheduledTaskQueue) while the game goes on: Start once,
 * with the core loop, then Update each frame until it sets IsDone; the next task starts after it.
 */
namespace Client.CoreLoop
{
	public abstract class SheduledTask
	{
		public bool IsStarted { get; private set; }

		public bool IsDone { get; protected set; }

		public virtual void Start(CoreLoopStateMachine sm)
		{
			IsStarted = true;
		}

		public abstract void Update();
	}
}
