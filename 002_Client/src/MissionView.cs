/*
 * Mission cell in a scroll list. SetupView copies a MissionInfoData into the name, the required
 * power and the tinted image and icons, shows the available or locked section, loads an icon and
 * lights the stars. A button click between Show and Hide is passed on through OnMissionClicked
 * with this cell, and MissionUid holds the uid of the last mission set.
 */
using System;
using Client;
using Client.UI;
using Shared;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

public class MissionView : UIScrollViewCell {

    /// <summary>
    /// Empty lambda by default, so it can be invoked without a null check.
    /// </summary>
    public Action<MissionView> OnMissionClicked = (a) => { };

    [Header("Common section")]
    public TextMeshProUGUI MissionName;
    public Image MissionImage;
    public UIButtonView missionButton;
    public TextMeshProUGUI RequiredHeroesPower;
    public Image[] RequiredHeroesPowerIcons;

    [Header("Avalible section")]
    public RectTransform AvalibleSection;
    public UIStatefullImageView[] Stars;
    public Color AvalibleColor;
    public Color AvalibleImageColor;
    public Color AvaliblePowerImageColor;
    public Color LastAvalibleImageColor;
    
    [Header("Locked section")]
    public RectTransform LockedSection;
    public Color LockedColor;
    public Color LockedImageColor;
    public Color LockedPowerImageColor;

    public string MissionUid { get; private set; }
    
    public override void Show(int priority)
    {
        base.Show(priority);

        // Removing before adding leaves a single subscription even if Show runs again.
        missionButton.Command.Clicked -= HandleMissionButtonClick;
        missionButton.Command.Clicked += HandleMissionButtonClick;
    }

    public override void Hide()
    {
        missionButton.Command.Clicked -= HandleMissionButtonClick;
        
        base.Hide();
    }

    public void SetupView(MissionInfoData mission) {
        MissionUid = mission.MissionUid;

        MissionName.text          = mission.MissionName;
        RequiredHeroesPower.text  = mission.RequiredHeroesPower.ToString();
        // Enabled missions use LastAvalibleImageColor when IsLastAvalible is set and
        // AvalibleImageColor otherwise. Disabled missions always use LockedImageColor, whatever
        // IsLastAvalible says.
        MissionImage.color        = mission.IsEnabled ? (mission.IsLastAvalible ? LastAvalibleImageColor : AvalibleImageColor) : LockedImageColor;
        MissionName.color         = mission.IsEnabled ? AvalibleColor : LockedColor;
        RequiredHeroesPower.color = mission.IsEnabled ? AvalibleColor : LockedColor;
        
        // The power icons follow only IsEnabled and use their own pair of colors.
        for (int i = 0, count = RequiredHeroesPowerIcons.Length; i < count; i++)
            RequiredHeroesPowerIcons[i].color = (mission.IsEnabled) ? AvaliblePowerImageColor : LockedPowerImageColor;
        
        AvalibleSection.gameObject.SetActive(mission.IsEnabled);
        LockedSection.gameObject.SetActive(!mission.IsEnabled);

        Sprite icon = null;

        // First we check if mission has own icon
        if (!string.IsNullOrEmpty(mission.MissionIconPath))
            icon = ResourceSystem.Instance.LoadAsset<Sprite>(mission.MissionIconPath);
        
        // if we still do not have icon - we will took default
        if (icon == null)
            icon = ResourceSystem.Instance.LoadAsset<Sprite>("Assets/_CONTENT/GUI/Missions/default.png");
        
        MissionImage.sprite = icon;

        // Stars with an index below StarsAchieved get state 1 and the rest get 0. With three stars
        // and StarsAchieved of 2, the states are 1, 1 and 0. A value above the star count lights
        // every star.
        for (int i = 0; i < Stars.Length; i++) {
            Stars[i].SetState((i < mission.StarsAchieved) ? 1 : 0);
        }
    }

    #region Private

    private void HandleMissionButtonClick(View button)
    {
        OnMissionClicked(this);
    }

    #endregion
}
