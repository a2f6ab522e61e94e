/*
 * Receives mission clicks, by mission Id, and hide requests from the equipment info view.
 */
namespace Client.UI
{
    public interface IEquipmentInfoDelegate
    {
        void OnMissionClick(string missionID);
        void OnHideClick();
    }
}
