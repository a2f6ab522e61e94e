/*
 * The after-battle view of a won PVE mission: the after-battle view with the mission's quest
 * lines (progress text, stars, and whether the quest was completed in this battle), each a copy of
 * a template line in the quest list; the list is hidden when the mission reported no quests.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GUIVictoryPVEView : GUIAfterBattlePVEView
{
    [SerializeField]
    private RectTransform _questList;

    [SerializeField]
    private GUIVictoryPVEQuestLine _questTemplate;

    private readonly List<GUIVictoryPVEQuestLine> _questLines = new List<GUIVictoryPVEQuestLine>();

    public void AddQuestResult(string progress, int stars, bool isCompleted)
    {
        _questList.gameObject.SetActive(true);
        _questTemplate.gameObject.SetActive(false);
        GUIVictoryPVEQuestLine line = Instantiate(_questTemplate, _questList);
        line.gameObject.SetActive(true);
        line.Set(progress, stars, isCompleted);
        _questLines.Add(line);
    }

    public void HideQuestResult()
    {
        _questList.gameObject.SetActive(false);
    }

    public override void Hide()
    {
        for (int i = 0; i < _questLines.Count; i++)
        {
            Destroy(_questLines[i].gameObject);
        }
        _questLines.Clear();
        base.Hide();
    }
}

/// <summary>
/// One quest line of the PVE victory view.
/// </summary>
public class GUIVictoryPVEQuestLine : MonoBehaviour
{
    public TextMeshProUGUI LblProgress;
    public TextMeshProUGUI LblStars;
    public GameObject CompletedMark;

    public void Set(string progress, int stars, bool isCompleted)
    {
        LblProgress.text = progress;
        LblStars.text = stars.ToString();
        CompletedMark.SetActive(isCompleted);
    }
}
