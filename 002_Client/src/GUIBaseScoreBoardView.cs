using UISystem;
using UnityEngine;
using TMPro;

/// <summary>
/// GUI 4.x SCOREBOARD
/// </summary>
public class GUIBaseScoreBoardView : View
{
    [Header("GUIBaseScoreBoardView")]
    public GUIScoreboardTeamView leftTeam;
    public GUIScoreboardTeamView rightTeam;

    public Color RedTeamColor;
    public Color BlueTeamColor;
    
    public Color MyRedTeamColor;
    public Color MyBlueTeamColor;

    public Color RedTeamLabelColor;
    public Color BlueTeamLabelColor;

    public Color RedTeamLevelColor;
    public Color BlueTeamLevelColor;

    public Color RedTeamScoreColor;
    public Color BlueTeamScoreColor;

    public Color PlayerNameColor;

    public Color BluePlayerColor;
    public Color RedPlayerColor;

    public Color VicrotyLabelColor;
    public Color VictoryHighlightColor;
    public Color DefeatLabelColor;
    public Color DefeatHighlightColor;

    [SerializeField]
    private TextMeshProUGUI _lblMatchTime;

    public override void Hide()
    {
        base.Hide();
    }

    public void ClearTeamPanels()
    {
        leftTeam.Hide();
        rightTeam.Hide();
    }

    /// <summary>
    /// The label is optional, so views without it ignore the match time.
    /// </summary>
    public void SetMatchTime(string formattedTime)
    {
        if (_lblMatchTime != null)
        {
            _lblMatchTime.text = formattedTime;
        }
    }
}
