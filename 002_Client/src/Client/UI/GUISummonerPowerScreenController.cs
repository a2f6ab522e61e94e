/*
 * Builds the display list for the summoner power window each time the window is about to show.
 * UpdateSummonerPowerInfo reads every enabled power description and turns it into a
 * SummonerPowerInfo. Each entry gets localized text, an unlock state from the player's level,
 * cooldown and target side from the ability data, and icon and tutorial paths. The list is then
 * sorted by unlock level. The array goes to the view, which fills its button grid, and the view is
 * then told which power to select.
 */
using System;
using System.Collections.Generic;
using UISystem;
using I2.Loc;
using Shared.CommonData;
using Client.Utils;

namespace Client.UI
{
    public class GUISummonerPowerScreenController : BaseWindowController
    {
        GUISummonerPowerScreenView _localView;

        /// <summary>
        /// Casts the base View once and caches it; if the cast yields null, the cast is retried on
        /// the next read.
        /// </summary>
        GUISummonerPowerScreenView localView
        {
            get
            {
                if (_localView == null)
                {
                    _localView = View as GUISummonerPowerScreenView;
                }

                return _localView;
            }
        }

        readonly IPlayerData _playerData;
        readonly ISummonersPowerDescriptions _powerDescription;

        public GUISummonerPowerScreenController(IPlayerData playerData, ISummonersPowerDescriptions powerDesc)
            : base(null, UISystem.Constants.WindowType.GUI_2_20_summonerspower_screen)
        {
            _playerData = playerData;
            _powerDescription = powerDesc;
        }

        public override string GetPathToView()
        {
            return "Assets/_DATA/GUI/windows/2_20_summonerspower_screen/GUI_2_20_summonerspower_screen.prefab";
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            UpdateSummonerPowerInfo();
        }

        public void UpdateSummonerPowerInfo()
        {
            // Stays -1 when no power is enabled; the grid ignores selection when it has no
            // buttons.
            short configuredPowerID = -1;

            List<SummonerPowerInfo> summonerPowerInfos = new List<SummonerPowerInfo>();
            foreach (ISummonersPower desc in _powerDescription.Descriptions)
            {
                if (!desc.Enabled)
                {
                    continue;
                }

                SummonerPowerInfo spInfo = new SummonerPowerInfo();
                spInfo.name = ScriptLocalization.Get(desc.Name);
                spInfo.id = desc.Id;
                spInfo.description = ScriptLocalization.Get(desc.Description, true, Constants.SPARK_DESCRIPTION_META_CHARACTERS_COUNT);
                spInfo.unlockLevel = desc.AccountLevel;
                // A power counts as unlocked once the player level reaches the required level:
                // level 5 against AccountLevel 5 gives true.
                spInfo.isUnlocked = _playerData.CommonData.Get().PlayerLevel >= desc.AccountLevel;

                var abOpType = _powerDescription.GetAbilityData(desc);
                if (abOpType != null)
                {
                    spInfo.cooldownTime = (float)abOpType.Cooldown.Seconds;
                    spInfo.castType = abOpType.TargetSelectorData.UnitData.Side.ToString();
                }
                else
                {
                    // Without ability data the power shows a zero cooldown and the literal side
                    // text none.
                    spInfo.cooldownTime = 0;
                    spInfo.castType = "none";
                }

                spInfo.iconPath = _powerDescription.GetIconPath(desc.Id);
                spInfo.smallTutorialPath = _powerDescription.GetTutorialPath(desc.Id);

                // Picks the first enabled power in description order, taken before sorting, so it
                // need not be the first button shown.
                if (configuredPowerID < 0)
                {
                    configuredPowerID = spInfo.id;
                }

                summonerPowerInfos.Add(spInfo);
            }

            // Orders by ascending unlock level; List.Sort is not stable, so powers sharing a level
            // may appear in any order.
            summonerPowerInfos.Sort((i1, i2) => {
                int comparison = i1.unlockLevel - i2.unlockLevel;
                if (comparison < 0) return -1;
                if (comparison > 0) return 1;
                return 0;
            });

            localView.UpdateSummonerPowersInfo(summonerPowerInfos.ToArray());
            localView.SelectPower(configuredPowerID);
        }
    }
}
