/*
 * After-battle scoreboard view with a continue button and a win/lose display; Show plays the
 * animation and Hide clears the team panels first.
 */
using UISystem;
using UnityEngine;

public class GUIScoreboardAfterbattleScreenView : GUIBaseScoreBoardView
{
    [Header("GUIScoreboardAfterbattleScreenView")]
    public UIButtonView BtnContinue;

    public Client.WinLose WinLose;

    [SerializeField]
    private Animation animation;

    public void Show()
    {
        animation.Play();
    }
    
    public override void Hide()
    {
        // Returning the rows here lets the next showing spawn fresh ones.
        ClearTeamPanels();

        base.Hide();
    }
}
