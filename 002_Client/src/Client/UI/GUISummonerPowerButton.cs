using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UISystem;

namespace Client.UI {
    public struct SummonerPowerInfo {
        /// <summary>
        /// Icon path
        /// </summary>
        public string iconPath;

        /// <summary>
        /// ID
        /// </summary>
        public short id;

        /// <summary>
        /// Unlock level
        /// </summary>
        public int unlockLevel;

        /// <summary>
        /// Is unlocked
        /// </summary>
        public bool isUnlocked;

        /// <summary>
        /// Default power icon
        /// </summary>
        public Sprite defaultIcon;

        #region Extra info
        /// <summary>
        /// Name
        /// </summary>
        public string name;

        /// <summary>
        /// Cooldown time
        /// </summary>
        public float cooldownTime;

        /// <summary>
        /// Cast type
        /// </summary>
        public string castType;

        /// <summary>
        /// Description
        /// </summary>
        public string description;

        /// <summary>
        /// Small tutorial path
        /// </summary>
        public string smallTutorialPath;
        #endregion

        /// <summary>
        /// Clone
        /// </summary>
        /// <param name="info">Info</param>
        public void Clone(SummonerPowerInfo info) {
            iconPath = info.iconPath;
            id = info.id;
            unlockLevel = info.unlockLevel;
            isUnlocked = info.isUnlocked;
            defaultIcon = info.defaultIcon;
            name = info.name;
            cooldownTime = info.cooldownTime;
            castType = info.castType;
            description = info.description;
            smallTutorialPath = info.smallTutorialPath;
        }
    }

    public class GUISummonerPowerButton : UIButtonView {
        #region Member
        [Header("Main")]

        /// <summary>
        /// Power icon
        /// </summary>
        [SerializeField]
        private Image _imgPowerIcon;

        /// <summary>
        /// Frame image
        /// </summary>
        [SerializeField]
        private Image _imgSelectionFrame;

        [Header("Locked")]
        /// <summary>
        /// Lock state
        /// </summary>
        [SerializeField]
        private GameObject _objLocked;

        /// <summary>
        /// Unlock lvl text
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI _lblUnlockLvl;

        /// <summary>
        /// Is this button selected?
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Power info
        /// </summary>
        private SummonerPowerInfo _info;
        #endregion

        #region Propery
        /// <summary>
        /// Info
        /// </summary>
        public SummonerPowerInfo Info { get { return _info; } }
        #endregion

        [Header("Scales")]
        [SerializeField]
        /// <summary>
        /// Normal scale
        /// </summary>
        private float _normalScale = 1f;

        [SerializeField]
        /// <summary>
        /// Selected scale
        /// </summary>
        private float _selectedScale = 1.15f;

        #region Setup
        /// <summary>
        /// Update info
        /// </summary>
        /// <param name="info">Info</param>
        public void UpdateInfo(SummonerPowerInfo info) {
            _info.Clone(info);

            UpdateVisual();
            UpdateSelection();
        }

        /// <summary>
        /// Change selection state
        /// </summary>
        /// <param name="isSelected">Is selected?</param>
        public void ChangeSelectedState(bool isSelected) {
            _isSelected = isSelected;
            UpdateSelection();
        }

        /// <summary>
        /// Update visual only
        /// </summary>
        private void UpdateVisual() {
            // update icon
            Sprite icon = _info.defaultIcon;
            if (!string.IsNullOrEmpty(_info.iconPath)) {
                icon = ResourceSystem.Instance.LoadAsset<Sprite>(_info.iconPath);
                if (icon == null) {
                    icon = _info.defaultIcon;
                }
            }
            _imgPowerIcon.sprite = icon;

            // update lock
            if (_objLocked.activeSelf == _info.isUnlocked) {
                _objLocked.SetActive(!_info.isUnlocked);
            }

            if (!_info.isUnlocked) {
                _lblUnlockLvl.text = StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("summoner_power/power_unlock_title"), _info.unlockLevel);
            }
        }

        /// <summary>
        /// Update selection
        /// </summary>
        private void UpdateSelection() {
            // update scale
            Vector3 target = transform.localScale;
            if (_isSelected) {
                target.x = _selectedScale;
                target.y = _selectedScale;
            }
            else {
                target.x = _normalScale;
                target.y = _normalScale;
            }
            transform.localScale = target;

            // update frame
            if (_imgSelectionFrame.enabled != _isSelected) {
                _imgSelectionFrame.enabled = _isSelected;
            }

            // disable button
            Enable = !_isSelected;
        }
        #endregion
    }
}
