using System;
using UnityEngine;
using TMPro;
using UISystem;
using Client.UI;

public class GUIPopupSummonerPowerView : View {
    #region Member
    /// <summary>
    /// Power name
    /// </summary>
    [Header("Info")]
    [SerializeField]
    private TextMeshProUGUI _lblPowerName;

    /// <summary>
    /// Cooldown time
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _lblCooldownTime;

    /// <summary>
    /// Cast type
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _lblCastType;

    /// <summary>
    /// Power description
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _lblPowerDescription;

    /// <summary>
    /// Grid to hold buttons
    /// </summary>
    [Header("Powers")]
    [SerializeField]
    private GUISummonerPowerGrid _buttonsGrid;

    /// <summary>
    /// Default power sprite
    /// </summary>
    [SerializeField]
    private Sprite _defaultPowerSprite;

    /// <summary>
    /// Select power button
    /// </summary>
    [SerializeField]
    private UIButtonView _btnSelectPower;

    /// <summary>
    /// Currently selected power
    /// </summary>
    private SummonerPowerInfo _selectedInfo;
    #endregion

    #region Event
    /// <summary>
    /// On select new summoner power callback
    /// </summary>
    public Action<short> OnSelectSummonerPower = delegate(short a) {};
    #endregion

    #region Override
    /// <summary>
    /// Show view with priority
    /// </summary>
    /// <param name="priority">Priority</param>
    public override void Show(int priority) {
        base.Show(priority);

        _buttonsGrid.Init();
        _buttonsGrid.OnSummonerPowerSelect = OnSummonerPowerSelectCallback;

        // add select power action
        _btnSelectPower.Command.Clicked -= HandleBtnSelectPowerClick;
        _btnSelectPower.Command.Clicked += HandleBtnSelectPowerClick;
    }

    /// <summary>
    /// Hide view
    /// </summary>
    public override void Hide() {
        _buttonsGrid.OnSummonerPowerSelect = delegate (SummonerPowerInfo a) {};

        // remove select power action
        _btnSelectPower.Command.Clicked -= HandleBtnSelectPowerClick;

        base.Hide();
    }
    #endregion

    #region Setup
    /// <summary>
    /// Update power info
    /// </summary>
    /// <param name="powers">Infos</param>
    public void UpdateSummonerPowersInfo(SummonerPowerInfo[] powers) {
        for (int i = 0; i < powers.Length; i++) {
            powers[i].defaultIcon = _defaultPowerSprite;
        }

        _buttonsGrid.OnSummonerPowerSelect = OnSummonerPowerSelectCallback;
        _buttonsGrid.UpdatePowers(powers);
    }

    /// <summary>
    /// Select power
    /// </summary>
    /// <param name="summonerPowerID">Power id</param>
    public void SelectPower(short summonerPowerID) {
        _buttonsGrid.SelectPower(summonerPowerID);
    }
    #endregion

    #region Delegate
    /// <summary>
    /// Power select callback
    /// </summary>
    /// <param name="info">Info</param>
    private void OnSummonerPowerSelectCallback(SummonerPowerInfo info) {
        UpdateInfo(info);
    }
    #endregion

    #region Event
    /// <summary>
    /// Update info
    /// </summary>
    /// <param name="info">Info</param>
    private void UpdateInfo(SummonerPowerInfo info) {
        _lblPowerName.text = info.name;
        _lblPowerDescription.text = info.description;
        _lblCooldownTime.text = StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("summoner_power/cooldown_time_pattern"), info.cooldownTime);
        _lblCastType.text = info.castType;
        _selectedInfo = info;
    }

    /// <summary>
    /// BTN Select Power - ACTION Click callback
    /// </summary>
    /// <param name="button">The button that receive input</param>
    void HandleBtnSelectPowerClick(View button) {
        OnSelectSummonerPower(_selectedInfo.id);
    }
    #endregion
}
