/*
 * In-game scoreboard view. It adds a dead-unit color applied to every row of both teams, and a
 * release button sized to the screen at start.
 */
using Client;
using UISystem;
using UnityEngine;
using TMPro;

/// <summary>
/// GUI 4.4 INGAMESTATS
/// </summary>
public class GUIIngameScoreboardScreenView : GUIBaseScoreBoardView
{
    [Header("GUIIngameScoreboardScreenView")]
    public Color DeadUnitColor;
    
    public UIButtonView BtnRelease;

    public void UpdateDeathColor()
    {
        leftTeam.SetTeammatesDeadColor(DeadUnitColor);
        rightTeam.SetTeammatesDeadColor(DeadUnitColor);
    }

    private void Start()
    {
        RectTransform rectTransform = BtnRelease.transform as RectTransform;
        if (rectTransform != null)
        {
            // Screen pixels are divided by the world scale, so a width of 1920 at scale 2 gives
            // 960 local units; the x scale is used for both axes.
            rectTransform.sizeDelta = new Vector2(Screen.width / rectTransform.lossyScale.x, Screen.height / rectTransform.lossyScale.x);
        }
    }
}
