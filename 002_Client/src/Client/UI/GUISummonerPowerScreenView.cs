/*
 * Shows the details of one summoner power beside a grid of power buttons. The controller passes
 * the power array through UpdateSummonerPowersInfo, which stamps the fallback sprite on each entry
 * before the grid builds its buttons. It then calls SelectPower, which remembers the chosen ID.
 * Whenever the grid reports a selection, UpdateInfo fills the icon, name, description, cooldown,
 * target side, unlock notice and tutorial image.
 */
using UISystem;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Client.Utils;
using I2.Loc;

namespace Client.UI
{
    public class GUISummonerPowerScreenView : View 
    {
        [SerializeField, Header("Info")]
        Image _imgPowerIcon;
        [SerializeField]
        TextMeshProUGUI _lblPowerName;
        [SerializeField]
        TextMeshProUGUI _lblCooldownTime;
        [SerializeField]
        TextMeshProUGUI _lblCastType;
        [SerializeField]
        TextMeshProUGUI _lblUnlockCondition;
        [SerializeField]
        TextMeshProUGUI _lblPowerDescription;
        [SerializeField]
        Image _imgPowerVisualTutorial;




        [SerializeField, Header("Powers")]
        GUISummonerPowerGrid _buttonsGrid;

        [SerializeField]
        Sprite _defaultPowerSprite;

        /// <summary>
        /// Kept so that Show can reselect the same power after the view has been hidden and shown
        /// again.
        /// </summary>
        short _selectedPowerID;

        public override void Show(int priority)
        {
            base.Show(priority);

            // Button clicks are rewired first, then the callback is set and the stored power
            // reselected, so on every show the detail panel matches the highlighted button.
            _buttonsGrid.Init();
            _buttonsGrid.OnSummonerPowerSelect = OnSummonerPowerSelectCallback;
            _buttonsGrid.SelectPower(_selectedPowerID);
        }

        public override void Hide()
        {
            // Replaced with a no-op so grid selections made while hidden don't write into the
            // detail labels.
            _buttonsGrid.OnSummonerPowerSelect = a => { };
            
            base.Hide();
        }

        public void UpdateSummonerPowersInfo(SummonerPowerInfo[] powers)
        {
            for (int i = 0; i < powers.Length; i++)
            {
                // The grid buttons fall back to this sprite when an icon path is empty or the load
                // returns null.
                powers[i].defaultIcon = _defaultPowerSprite;
            }
            _buttonsGrid.UpdatePowers(powers);
        }

        public void SelectPower(short powerID)
        {
            _selectedPowerID = powerID;
            _buttonsGrid.SelectPower(powerID);
        }

        private void OnSummonerPowerSelectCallback(SummonerPowerInfo info)
        {
            UpdateInfo(info);
        }
        
        void UpdateInfo(SummonerPowerInfo info)
        {
            Sprite iconSpr = _defaultPowerSprite;
            if (!string.IsNullOrEmpty(info.iconPath))
            {
                iconSpr = ResourceSystem.Instance.LoadAsset<Sprite>(info.iconPath);
                if (iconSpr == null)
                {
                    iconSpr = _defaultPowerSprite;
                }
            }
            _imgPowerIcon.sprite = iconSpr;
            _lblPowerName.text = info.name;
            _lblPowerDescription.text = info.description;
            // Cooldown seconds, and below the unlock level, are inserted into localized patterns
            // through StringUtil.SafeFormat.
            _lblCooldownTime.text = StringUtil.SafeFormat(ScriptLocalization.Get("summoner_power/cooldown_time_pattern"), info.cooldownTime);
            _lblCastType.text = info.castType;

            // The unlock notice is visible only for locked powers; enabled is written only when it
            // has to change.
            if (!info.isUnlocked)
            {
                _lblUnlockCondition.text = StringUtil.SafeFormat(ScriptLocalization.Get("summoner_power/unlock_condition_text"), info.unlockLevel);
                if (!_lblUnlockCondition.enabled)
                {
                    _lblUnlockCondition.enabled = true;
                }
            }else if (_lblUnlockCondition.enabled)
            {
                _lblUnlockCondition.enabled = false;
            }

            // Unlike the icon, the tutorial image has no fallback: an empty path or a null load
            // hides the image.
            iconSpr = null;
            if (!string.IsNullOrEmpty(info.smallTutorialPath))
            {
                iconSpr = ResourceSystem.Instance.LoadAsset<Sprite>(info.smallTutorialPath);
            }
            _imgPowerVisualTutorial.sprite = iconSpr;
            var needShowTutorialImg = (iconSpr != null);
            if (_imgPowerVisualTutorial.enabled != needShowTutorialImg)
            {
                _imgPowerVisualTutorial.enabled = needShowTutorialImg;
            }
        }
    }
}
