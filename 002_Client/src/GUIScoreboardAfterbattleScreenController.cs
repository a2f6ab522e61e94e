/*
 * Post-battle scoreboard window built on the base scoreboard; it shows the win or lose result from
 * IsVictory and passes the continue button's clicks to ClickContinueDelegate.
 */
using UnityEngine;
using UISystem;
using Constants = UISystem.Constants;
using static Shared.Battle.Common;
using Shared;
using Client;
using I2.Loc;

public class GUIScoreboardAfterbattleScreenController : GUIBaseScoreBoardController
{
	public System.Action ClickContinueDelegate;
	public bool IsVictory;
	private GUIScoreboardAfterbattleScreenView _localView;

	public GUIScoreboardAfterbattleScreenController (bool gameWithBots) : base (null, Constants.WindowType.GUI_4_7_scoreboardafterbattle, gameWithBots) {
	}

	GUIScoreboardAfterbattleScreenView LocalView {
		get {
			if (_localView == null) {
				_localView = View as GUIScoreboardAfterbattleScreenView;
			}
			return _localView;
		}
	}

	public override void ShowWindow (int priority)
	{
		base.ShowWindow (priority);
		LocalView.BtnContinue.Command.Clicked += OnClickBtnContinue;
		LocalView.Show ();
	}

	public override void OnWindowWillShow ()
	{
		base.OnWindowWillShow ();
		// IsVictory must be set before the window is shown, because it is read here.
		LocalView.WinLose.SetResult (IsVictory);
	}

	public override void HideWindow ()
	{
		base.HideWindow ();
		LocalView.BtnContinue.Command.Clicked -= OnClickBtnContinue;
	}

	/// <summary>
	/// The click only calls the delegate, if one is set; the window is not hidden here.
	/// </summary>
	void OnClickBtnContinue (View button)
	{
		if (ClickContinueDelegate != null) {
			ClickContinueDelegate ();
		}
	}
}
