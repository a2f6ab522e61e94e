/*
 * The tooltips of the screen (the other half of TooltipsController): the one controller over the
 * window pool that shows, and the owner of a tooltip, which it hides again.
 */
using UISystem;

namespace Client.UI
{
	public sealed partial class TooltipsController
	{
		/// <summary>
		/// What a tooltip is shown for (a TooltipButton); only the owner of the open tooltip hides it.
		/// </summary>
		public interface ITooltipOwner
		{
		}

		private static TooltipsController sInstance;

		/// <summary>
		/// The tooltips of the window pool of the scene; null when there is none.
		/// </summary>
		public static TooltipsController Instance
		{
			get
			{
				WindowsPool pool = WindowsPool.Instance;
				if (pool == null)
					return null;
				if (sInstance == null || sInstance.pool != pool)
					sInstance = new TooltipsController(pool);
				return sInstance;
			}
		}
	}
}
