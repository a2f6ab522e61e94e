/*
 * Confirm view with save, discard and cancel buttons. Setting Delegate routes each button's clicks
 * to the matching delegate handler, and while the view is shown any of those clicks also hides it.
 * The delegate subscriptions last across Show and Hide. The hide-on-click handler is added on Show
 * and removed on Hide.
 */
using System;
using UnityEngine;
using UISystem;

public class GUIHeroInfoRuneSetConfirmView : View {

	#region Member
	/// <summary>
	/// Save button
	/// </summary>
	[SerializeField]
	private UIButtonView _btnSaveBuild;

	/// <summary>
	/// Discard button
	/// </summary>
	[SerializeField]
	private UIButtonView _btnDiscardBuild;

	/// <summary>
	/// Cancel button
	/// </summary>
	[SerializeField]
	private UIButtonView _btnCancelBuild;
	#endregion

	#region Delegate
	/// <summary>
	/// Delegate
	/// </summary>
	private IRuneSetConfirmDelegate _delegate;
	#endregion

	#region Property
	/// <summary>
	/// Delegate
	/// </summary>
	public IRuneSetConfirmDelegate Delegate {
		// Unsubscribe the previous delegate first so that reassigning, or setting null, leaves no
		// stale handlers on the buttons.
		set {
			if (_delegate != null) {
				_btnSaveBuild.Command.Clicked  -= _delegate.OnClickBtnSave;
				_btnDiscardBuild.Command.Clicked  -= _delegate.OnClickBtnDiscard;
				_btnCancelBuild.Command.Clicked  -= _delegate.OnClickBtnCancel;
			}

			_delegate = value;
			if (_delegate != null) {
				_btnSaveBuild.Command.Clicked  += _delegate.OnClickBtnSave;
				_btnDiscardBuild.Command.Clicked  += _delegate.OnClickBtnDiscard;
				_btnCancelBuild.Command.Clicked  += _delegate.OnClickBtnCancel;
			}
		}
	}
	#endregion

	#region Overriden from View
	/// <summary>
	/// Overrides View.Show()
	/// </summary>
	/// <param name="priority">Priority</param>
	public override void Show(int priority) {
		base.Show(priority);

		// btn 3
		_btnSaveBuild.Command.Clicked += OnBtnClicked;
		_btnDiscardBuild.Command.Clicked += OnBtnClicked;
		_btnCancelBuild.Command.Clicked += OnBtnClicked;
	}

	/// <summary>
	/// Overrides View.Hide()
	/// </summary>
	public override void Hide() {
		// Each Show adds one hide-on-click subscription and each Hide removes one, so the calls
		// must stay paired or a click would run Hide several times.
		_btnSaveBuild.Command.Clicked -= OnBtnClicked;
		_btnDiscardBuild.Command.Clicked -= OnBtnClicked;
		_btnCancelBuild.Command.Clicked -= OnBtnClicked;

		base.Hide();
	}
	#endregion

	#region Handles
	private void OnBtnClicked(View button) {
		Hide();
	}
	#endregion
}
