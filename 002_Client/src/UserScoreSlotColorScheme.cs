using UnityEngine;

/// <summary>
/// Asset of scoreboard colors for each team, the player and the battle-result labels. LoadScheme
/// loads it through ResourceSystem when given a path, or else through Resources.Load.
/// </summary>
public class UserScoreSlotColorScheme : ScriptableObject
{
    private const string DEFAULT_SCHEME_PATH = "";

    [Header("Color")]
    public Color playerNameColor;

    [Header("Color: Blue team")]
    public Color blueTeamColor;
    public Color myBlueTeamColor;

    public Color blueTeamLabelColor;
    public Color blueTeamLevelColor;
    public Color blueTeamScoreColor;

    public Color bluePlayerColor;

    [Header("Color: Red team")]
    public Color redTeamColor;

    public Color redTeamLabelColor;
    public Color redTeamLevelColor;
    public Color redTeamScoreColor;

    public Color redPlayerColor;

    [Header("Color: Battle result")]
    public Color vicrotyLabelColor;
    public Color victoryHighlightColor;
    public Color defeatLabelColor;
    public Color defeatHighlightColor;

    public static UserScoreSlotColorScheme LoadScheme(string path = null)
    {
        UserScoreSlotColorScheme scheme = null;
        // A null or empty path doesn't go through ResourceSystem; Resources.Load returns null when
        // it finds no asset of this type.
        if (!string.IsNullOrEmpty(path))
        {
            scheme = Client.ResourceSystem.Instance.LoadAsset<UserScoreSlotColorScheme>(path);
        }
        else
        {
            scheme = Resources.Load<UserScoreSlotColorScheme>(string.Empty);
        }
        return scheme;
    }
}
