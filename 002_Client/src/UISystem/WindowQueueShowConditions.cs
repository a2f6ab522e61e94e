/*
 * Builds the conditions that DelayedWindowQueueController checks before showing the head of a
 * queue. Each factory call returns a new instance. One condition passes while the main menu screen
 * controller exists and is active. The other passes once a given controller is no longer in the
 * pool.
 */
namespace UISystem
{
	public static class WindowQueueShowConditions
	{
		public static BaseWindowQueueShowConditions GetAfterBattleCondition()
		{
			return new AfterBattleWindowQueueShowConditions();
		}
		
		public static BaseWindowQueueShowConditions GetAfterTargetCondition(BaseWindowController targetController)
		{
			return new AfterTargetControllerHideConditions(targetController);
		}
	}

	/// <summary>
	/// Abstract class using for create window show conditions
	/// </summary>
	public abstract class BaseWindowQueueShowConditions
	{
		/// <summary>
		/// Result of conditions to show window via returning bool value
		/// </summary>
		public abstract bool CanShowWindow();
	}

	public class AfterBattleWindowQueueShowConditions : BaseWindowQueueShowConditions
	{
		public override bool CanShowWindow()
		{
			BaseWindowController homeScreenController = WindowsPool.Instance.GetWindowControllerByType(Constants.WindowType.GUI_2_0_mainmenu_screen);
			// If the pool has no main menu controller, the condition stays false and the queued
			// window waits.
			if (homeScreenController != null)
			{
				return homeScreenController.IsActive();
			} else
			{
				return false;
			}
		}
	}

	public class AfterTargetControllerHideConditions : BaseWindowQueueShowConditions
	{
		private BaseWindowController _targetController;

		public AfterTargetControllerHideConditions(BaseWindowController targetController)
		{
			_targetController = targetController;
		}

		public override bool CanShowWindow()
		{
			// Passes as soon as the target controller leaves the pool, and also when it was never
			// added.
			return !WindowsPool.Instance.IsWindowControllerInPool(_targetController);
		}
	}
}
