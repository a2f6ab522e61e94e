/*
 * Fills one stat row with an icon, a name and a value text, and picks the value format by whether
 * an upgrade value is given. Both SetData overloads set the icon and name, then pass the value
 * strings to SetStatsOnly. SetRawStat skips formatting entirely.
 */
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public class StatElementView : View
    {
        const string BASE_VALUE_PATTERN = "+{0}";
        const string UPGRADE_VALUE_PATTERN = "+{0} <color=#7ADF5A>+{1}</color>";
        const string ONLY_UPGRADE_VALUE_PATTERN = "<color=#7ADF5A>+{0}</color>";

        [SerializeField] Image _statIcon;
        [SerializeField] TextMeshProUGUI _statName;
        [SerializeField] TextMeshProUGUI _statValue;
        
        public void SetData(string paramKey, Sprite icon, string valueString, string nextValueString = null, bool fullUpgrade = false)
        {
            _statIcon.sprite = icon;
            _statName.text = paramKey;
            SetStatsOnly(valueString, nextValueString, fullUpgrade);
        }

        public void SetData(string paramKey, string iconPath, string valueString, string nextValueString = null)
        {
            // This overload has no fullUpgrade parameter, so SetStatsOnly always gets the default
            // false here.
            _statIcon.sprite = ResourceSystem.Instance.LoadAsset<Sprite>(iconPath);
            _statName.text = paramKey;
            SetStatsOnly(valueString, nextValueString);
        }

        public void SetStatsOnly(string valueString, string nextValueString = null, bool fullUpgrade = false)
        {
            // For example, with value "5" and next "2" the text is "+5" followed by a colored
            // "+2". With an empty value it is only the colored "+2". When fullUpgrade is true or
            // next is empty, it is just "+5".
            if (!fullUpgrade && !string.IsNullOrEmpty(nextValueString))
            {
                if (!string.IsNullOrEmpty(valueString)) _statValue.text = StringUtil.SafeFormat(UPGRADE_VALUE_PATTERN, valueString, nextValueString);
                else _statValue.text = StringUtil.SafeFormat(ONLY_UPGRADE_VALUE_PATTERN, nextValueString);
            }
            else
            {
                _statValue.text = StringUtil.SafeFormat(BASE_VALUE_PATTERN, valueString);
            }
        }

        /// <summary>
        /// The string is shown as given, with no "+" prefix or color.
        /// </summary>
        public void SetRawStat(string valueString)
        {
            _statValue.text = valueString;
        }
    }
}
