/*
 * Runs ClickActionDelegate when the button view is clicked. The click handler is attached in
 * ShowWindow and detached in OnWindowWillHide, so showing the window twice without hiding it in
 * between would attach the handler twice.
 */
using System;
using UISystem;
using static UISystem.Constants;
using UnityEngine;

public class GUIButtonController : BaseWindowController
{
    public Action ClickActionDelegate;

    public GUIButtonController(WindowType type) : base(null, type)
    {
    }

    #region Public methods

    public override void ShowWindow(int priority)
    {
        base.ShowWindow(priority);

		var view = View as UIButtonView;
		view.Command.Clicked += OnClicked;
    }

    public override void OnWindowWillHide()
    {
		var view = View as UIButtonView;
		view.Command.Clicked -= OnClicked;

        base.OnWindowWillHide();
    }

    #endregion

	private void OnClicked(View button)
	{
		// If no delegate is assigned, a click does nothing.
		if (ClickActionDelegate != null)
			ClickActionDelegate();
	}
}
