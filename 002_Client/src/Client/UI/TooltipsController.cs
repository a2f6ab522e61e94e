/*
 * Keeps at most one tooltip window open and remembers which owner asked for it. ShowTooltip hides
 * any current tooltip first, creates a TooltipController only if none exists, fills it and shows
 * it through the pool. HideTooltip acts only for the current owner. The pool's back action, or the
 * pool showing any ITooltipHider window, closes the tooltip at once.
 */
using Client.UI;
using UISystem;
using UnityEngine;

namespace Client.UI
{
	public sealed partial class TooltipsController
	{
		private WindowsPool pool;
		private TooltipController tooltipController;

		public TooltipsController(WindowsPool pool)
		{
			this.pool = pool;
			pool.OnWindowShown += OnWindowShown;
			pool.OnBackAction += OnBackAction;
		}

		private TooltipsController.ITooltipOwner owner;

		public void ShowTooltip(ITooltipOwner owner, string title, string description, RectTransform anchor, UISystem.Constants.WindowsLayer layer, float width,
			TooltipPositionSide defaultSide, bool activeOnHold, string[] parameters)
		{
			if (this.owner != null)
			{
				HideTooltip(this.owner);
			}

			// If both texts are null nothing is shown, but any earlier tooltip has already been
			// hidden above.
			if (title != null  || description != null)
			{
				if (tooltipController == null)
				{
					tooltipController = new TooltipController();
					tooltipController.OnHide = OnHideTooltip;
				}
				tooltipController.SetContent(title, description, anchor, width, defaultSide, activeOnHold, parameters);
				this.owner = owner;
				pool.ShowWindow(tooltipController, layer);
			}
		}

		private void OnHideTooltip()
		{
			HideTooltip(owner);
		}

		public void ForceHideTooltip()
		{
			HideTooltip(owner);
		}

		public void HideTooltip(ITooltipOwner owner, bool animated = false)
		{
			// A call from an owner that no longer holds the tooltip is ignored, so a stale owner
			// can't close another owner's tooltip.
			if (this.owner == owner && tooltipController != null)
			{
				if (animated)
				{
					tooltipController.HideAnimated();
				}
				else
				{
					// OnHide is detached before the window is hidden, so this discarded controller
					// can no longer call OnHideTooltip.
					tooltipController.OnHide = null;
					pool.HideWindow(tooltipController);
					// Dropping the controller means the next ShowTooltip builds a new one.
					tooltipController = null;
					this.owner = null;
				}
			}
		}

		void OnWindowShown(BaseWindowController window)
		{
			if (window is ITooltipHider)
			{
				ForceHideTooltip();
			}
		}

		void OnBackAction()
		{
			ForceHideTooltip();
		}

		~TooltipsController()
		{
			if (pool != null)
			{
				pool.OnWindowShown -= OnWindowShown;
				pool.OnBackAction -= OnBackAction;
			}
		}
	}
}
