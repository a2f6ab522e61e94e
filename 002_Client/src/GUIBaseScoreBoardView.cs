/*
 * Base scoreboard view with two team panels, inspector-set colors and an optional match-time
 * label. Each team's row array is built on first access: the team panel is activated and three
 * rows are spawned from it. ClearTeamPanels hides both panels, which returns their rows, and drops
 * the arrays, so the next access spawns fresh rows. The label properties expose the team panels'
 * own labels.
 */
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

    private UIUserScoreControlView[] _leftTeamBoards;
    private UIUserScoreControlView[] _rightTeamBoards;

    public TextMeshProUGUI LblLeftTeam { get { return leftTeam._lblTeam; } }
    public TextMeshProUGUI LblRightTeam { get { return rightTeam._lblTeam; } }
    public TextMeshProUGUI LblLeftTeamLevel { get { return leftTeam.LblTeamLevel; } }
    public TextMeshProUGUI LblRightTeamLevel { get { return rightTeam.LblTeamLevel; } }

    /// <summary>
    /// The three score rows of each team, spawned into the team panels when first asked for
    /// (again after ClearTeamPanels returned them and hid the panels, which show again with them).
    /// </summary>
    public UIUserScoreControlView[] LeftTeamBoards
    {
        get { return _leftTeamBoards ?? (_leftTeamBoards = SpawnBoards(leftTeam)); }
    }

    public UIUserScoreControlView[] RightTeamBoards
    {
        get { return _rightTeamBoards ?? (_rightTeamBoards = SpawnBoards(rightTeam)); }
    }

    /// <summary>
    /// Only the two score labels are recolored; other header colors are set through each team
    /// panel.
    /// </summary>
    public void SetScoreLabelColors(Color leftTeamColor, Color rightTeamColor)
    {
        leftTeam.LblTeamScore.color = leftTeamColor;
        rightTeam.LblTeamScore.color = rightTeamColor;
    }

    public void SetLeftTeamScore(string score)
    {
        leftTeam.LblTeamScore.text = score;
    }

    public void SetRightTeamScore(string score)
    {
        rightTeam.LblTeamScore.text = score;
    }

    public void ClearTeamPanels()
    {
        leftTeam.Hide();
        rightTeam.Hide();
        // Dropping the arrays is what makes the next access spawn again; otherwise they would
        // still point at rows the panels have already despawned.
        _leftTeamBoards = null;
        _rightTeamBoards = null;
    }

    private static UIUserScoreControlView[] SpawnBoards(GUIScoreboardTeamView team)
    {
        team.gameObject.SetActive(true);
        // An entry is null if SpawnTeammate finds no empty row and the panel already holds three.
        var boards = new UIUserScoreControlView[3];
        for (int i = 0; i < boards.Length; i++)
        {
            boards[i] = team.SpawnTeammate();
        }
        return boards;
    }

    public void SetMatchTime(string formattedTime)
    {
        // The label is optional, and setting the time does nothing when it isn't assigned.
        if (_lblMatchTime != null)
        {
            _lblMatchTime.text = formattedTime;
        }
    }
}
