/*
 * Shows one chapter cell in a scroll list. SetupView copies a ChapterInfoData into the labels, the
 * chest reward visuals and the selection state, and SelectCell and DeSelectCell resize and restyle
 * the cell. The cell keeps a reference to that same ChapterInfoData and writes its IsSelected flag
 * back, so the data object tracks the selection. Clicks reach OnChapterClicked only between Show
 * and Hide, while the button handler is attached.
 */
using System;
using Client;
using Client.UI;
using Shared;
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UISystem;

public class ChapterView : UIScrollViewCell
{
    public Color PressedColor = Color.white;

    /// <summary>
    /// Starts as an empty lambda so invoking it never needs a null check.
    /// </summary>
    public Action<ChapterView> OnChapterClicked = (a) => { };

    public RectTransform.Axis ResizeDirection;
    public float BaseSize;

    [Header("Common section")]
    public TextMeshProUGUI ChapterName;
    public UIButtonView cellButton;

    [Header("Selected section")] 
    public RectTransform SelectedSection;
    public TextMeshProUGUI ChapterStars;
    public float SelectedSize;
    public Color SelectedColor;

    [Header("Avalible section")]
    public Color AvalibleColor;

    [Header("Locked section")]
    public Color LockedColor;
    
    [Header("Act reward section")]
    public Image ChestImage;
    [SerializeField]
    private TooltipButton chestTooltipButton;
    
    [Header("Reward unavalible")] 
    public Color RewardUnavalibleColor;
    public GameObject RewardUnavalibleGO;
    [Header("Reward avalible")] 
    public Color RewardAvalibleColor;
    public GameObject RewardAavalibleGO;
    public GameObject RewardTapFXGO;
    [Header("Reward claimed")]
    public Color RewardClaimedColor;
    public GameObject RewardClaimedGO;

    public string ChapterTitle { get; private set; }
    public string ChapterUid { get; private set; }

    private ChapterInfoData _chapterInfo;

    public override void Show(int priority) {
        base.Show(priority);

        // Removing the handler before adding it keeps exactly one subscription, even if Show runs
        // again without a Hide in between.
        cellButton.Command.Clicked -= HandleChapterClick;
        cellButton.Command.Clicked += HandleChapterClick;
    }

    public override void Hide() {
        cellButton.Command.Clicked -= HandleChapterClick;
        RewardTapFXGO.SetActive(false);
        base.Hide();
    }

    public void SetupView(ChapterInfoData chapter) {
        _chapterInfo         = chapter;
        ChapterName.text  = _chapterInfo.ChapterName;
        ChapterStars.text = GetStarsString(_chapterInfo.StarsAchived, _chapterInfo.StarsMax);
        
        // The chest tooltip works only while the reward is still locked, meaning the chapter is
        // neither mastered nor claimed.
        chestTooltipButton.enabled = !chapter.IsChapterMastered && !chapter.IsRewardClaimed;

        // Selection is applied after _chapterInfo is assigned, because SelectCell and DeSelectCell
        // read it and write to it.
        if (!_chapterInfo.IsSelected)
            DeSelectCell();
        else
            SelectCell();

        ChapterUid    = _chapterInfo.ChapterUid;
        ChapterTitle = _chapterInfo.ChapterName;

        // Claimed takes precedence over mastered. A chapter that is mastered but not claimed gets
        // RewardAvalibleColor, and a chapter with neither flag gets RewardUnavalibleColor.
        ChestImage.color = chapter.IsRewardClaimed ? 
            RewardClaimedColor : chapter.IsChapterMastered ? RewardAvalibleColor : RewardUnavalibleColor;
        RewardUnavalibleGO.SetActive(!chapter.IsRewardClaimed && !chapter.IsChapterMastered);
        RewardAavalibleGO.SetActive(!chapter.IsRewardClaimed && chapter.IsChapterMastered);
        // The claimed marker needs both flags, so a chapter that is claimed but not mastered shows
        // none of the three markers.
        RewardClaimedGO.SetActive(chapter.IsRewardClaimed && chapter.IsChapterMastered);
    }

    public void SelectCell() {
        ViewBounds.SetSizeWithCurrentAnchors(ResizeDirection, SelectedSize);

        _chapterInfo.IsSelected = true;
        SelectedSection.gameObject.SetActive(true);
        ChapterName.color       = SelectedColor;
        cellButton.State        = ButtonState.Selected;
        
        // While the cell is selected, the button stays enabled only when the reward is claimable,
        // meaning mastered and not yet claimed. In every other case the button is disabled until
        // DeSelectCell enables it again.
        var buttonShouldBeLocked = !_chapterInfo.IsRewardClaimed && _chapterInfo.IsChapterMastered;
        if (!buttonShouldBeLocked)
        {
            cellButton.Enable = false;
        }
    }

    public void DeSelectCell() {
        ViewBounds.SetSizeWithCurrentAnchors(ResizeDirection, BaseSize);

        _chapterInfo.IsSelected = false;
        SelectedSection.gameObject.SetActive(false);
        ChapterName.color       = _chapterInfo.IsEnabled ? AvalibleColor : LockedColor;
        cellButton.State        = ButtonState.Unselected;
        cellButton.Enable       = true;
    }

    #region Private

    private void HandleChapterClick(View button) {
        // The tap effect plays only when the click lands on the cell that is already selected and
        // its reward is claimable. The click is passed to listeners in every case.
        RewardTapFXGO.SetActive(_chapterInfo.IsSelected 
                                && !_chapterInfo.IsRewardClaimed 
                                && _chapterInfo.IsChapterMastered);
        OnChapterClicked(this);
    }

    /// <summary>
    /// Maps 1 to 5 to Roman numeral strings. Any other value, including 0 or a negative number,
    /// gives "??".
    /// </summary>
    private string GetNamedIndex(int index) {
        switch (index) {
            case 1:
                return "I";
            case 2:
                return "II";
            case 3:
                return "III";
            case 4:
                return "IV";
            case 5:
                return "V";
            default:
                return "??";
        }
    }

    private string GetStarsString(int currentStars, int maxStars) {
        return string.Format("{0}/{1}", currentStars, maxStars);
    }

    #endregion
}
