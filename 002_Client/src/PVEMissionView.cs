/*
 * A scroll cell that holds one mission. Setting MissionInfo stores the mission and shows its
 * DisplayName, looked up as a localization key, in the name label.
 */
using I2.Loc;
using Shared.CommonData;
using TMPro;
using UISystem;

public class PVEMissionView : UIScrollViewCell {
    public TextMeshProUGUI MissionName;
    public UIButtonView missionButton;

    private IMissionInfo _missionInfo;


    public IMissionInfo MissionInfo {
        get {
            return _missionInfo;
        }
        set {
            _missionInfo = value;
            MissionName.text = ScriptLocalization.Get(_missionInfo.DisplayName);
        }
    }
}
