/*
 * Controls the in-battle ability info window, which lists a unit's abilities. UpdateDescription
 * builds the list from the unit's ability slots and the chosen summoner power, loading localized
 * text and icon sprites, and passes it to the view as one array. ShowWindow wires the view's hide
 * button to close the window through WindowsPool. HideWindow replaces that wiring with an empty
 * delegate. The back action closes the window the same way.
 */
using System.Collections.Generic;
using Client;
using I2.Loc;
using Shared.CommonData;
using static Shared.Battle.Common;
using UISystem;
using static UISystem.Constants;
using Constants = Client.Constants;
using UnityEngine;

public class GUIIngameAbilityInfoController : BaseWindowController, IBackActionHandler
{
    public GUIIngameAbilityInfoController() : base(null, WindowType.GUI_IngameAbiltiyInfo_screen) {}

    #region IBackActionHandler implementation

    bool IBackActionHandler.HandleBackAction()
    {
        // Returning true reports the back action as handled, after the window has been asked to
        // close.
        HandleHideBtnClick();
        return true;
    }

    #endregion

    private GUIIngameAbilityInfoView _localview;
    /// <summary>
    /// Casts View once and caches the result, so later reads reuse the same reference.
    /// </summary>
    private GUIIngameAbilityInfoView localview
    {
        get
        {
            if (_localview == null)
            {
                _localview = View as GUIIngameAbilityInfoView;
            }

            return _localview;
        }
    }

    public override string GetPathToView()
    {
        return "Assets/_DATA/GUI/windows/IngameAbilityInfo/GUI_IngameAbiltiyInfo_screen.prefab";
    }

    public override void ShowWindow(int priority)
    {
        base.ShowWindow(priority);

        localview.OnHideButtonClick = HandleHideBtnClick;
    }

    public override void HideWindow()
    {
        base.HideWindow();

        // An empty delegate rather than null lets the view invoke the callback after hiding
        // without a null check, and the invocation does nothing.
        localview.OnHideButtonClick = delegate {};
    }

    /// <summary>
    /// Builds the list in a fixed order: the simple abilities from slots 1 to 3 in slot order, then
    /// the passive ability, then the summoner power. For example, with six slots where slot 4 is
    /// passive with type id 0, the result holds slots 1, 2 and 3, then slot 4 marked as passive;
    /// slots 0 and 5 are dropped.
    /// </summary>
    public void UpdateDescription(UnitDescription description, ISummonersPowerDescriptions summonerPowerDescription, int summonerPowerID)
    {
        List<IngameAbilityInfo> tempAbilityDescription = new List<IngameAbilityInfo>();

        var abilities = description.Abilities as AbilitySetData;
		AbilitySlotData abilitySlot = null;

        IngameAbilityInfo ability;
        //If passive ability exists.
        IngameAbilityInfo passiveAbility = new IngameAbilityInfo();
        bool isSimpleAbility = false;
        var iconPath = string.Empty;

        for (byte i = 0; i < abilities.Slots.Length; i++)
        {
            abilitySlot = abilities.Slots[i];

            // Only a passive slot with type id 0 counts as the passive ability. If several slots
            // match, the last one overwrites the earlier ones.
            if (abilitySlot.SlotType == AbilitySlotType.Passive && abilitySlot.SlotTypeId == 0)
            {
                passiveAbility.description = ScriptLocalization.Get(abilitySlot.Overview, true, (int)Constants.ABILITY_IN_BATTLE_DESCRIPTION_CHARACTERS_COUNT);
                passiveAbility.name = ScriptLocalization.Get(abilitySlot.OverviewHeader) + " (" + ScriptLocalization.Get("battle/ability/passive_title") + ")";
                iconPath = description.GetAbilityIcon(abilitySlot.SlotTypeId);
                passiveAbility.icon = ResourceSystem.Instance.LoadAsset<Sprite>(iconPath);
            }
            else
            {
                // Slot index 0 and any index from 4 up are skipped unless they hold the passive
                // ability.
                isSimpleAbility = i >= 1 && i < 4;

                if (isSimpleAbility)
                {
                    ability = new IngameAbilityInfo();

                    ability.description = ScriptLocalization.Get(abilitySlot.Overview, true, (int)Constants.ABILITY_IN_BATTLE_DESCRIPTION_CHARACTERS_COUNT);
                    ability.name = ScriptLocalization.Get(abilitySlot.OverviewHeader);
                    iconPath = description.GetAbilityIcon(abilitySlot.SlotTypeId);
                    ability.icon = ResourceSystem.Instance.LoadAsset<Sprite>(iconPath);

                    tempAbilityDescription.Add(ability);
                }
            }
        }

        // The name stays null only when no slot matched as passive, because a matched name is
        // always a concatenated, non-null string.
        if (passiveAbility.name != null)
            tempAbilityDescription.Add(passiveAbility);

        ISummonersPower tempSummonerPower = null;

        // Takes the first enabled power whose Id matches. A disabled power with the same Id is
        // ignored, and if none match, no summoner power entry is added.
        foreach (var sp in summonerPowerDescription.Descriptions)
        {
            if (!sp.Enabled)
            {
                continue;
            }

            if (sp.Id == summonerPowerID)
            {
                tempSummonerPower = sp;
                break;
            }
        }

        if (tempSummonerPower != null)
        {
            ability = new IngameAbilityInfo();
            
            ability.description = ScriptLocalization.Get(tempSummonerPower.Description, true, (int)Constants.ABILITY_IN_BATTLE_DESCRIPTION_CHARACTERS_COUNT);
            ability.name = ScriptLocalization.Get(tempSummonerPower.Name) + " (" + ScriptLocalization.Get("battle/ability/spark_title") + ")";
            iconPath = summonerPowerDescription.GetIconPath(tempSummonerPower.Id);
            ability.icon = ResourceSystem.Instance.LoadAsset<Sprite>(iconPath);

            tempAbilityDescription.Add(ability);
        }
		localview.SetupInfo(tempAbilityDescription.ToArray());
    }

	private void HandleHideBtnClick()
	{
		WindowsPool.Instance.HideWindow(WindowType.GUI_IngameAbiltiyInfo_screen);
	}
}
