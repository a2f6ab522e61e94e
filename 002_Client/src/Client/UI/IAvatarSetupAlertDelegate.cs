/*
 * Supplies the avatar count, fills scroll cells by index and changes the selected avatar.
 */
namespace Client.UI
{
    public interface IAvatarSetupAlertDelegate
    {
        int GetAvatarCount();
        void UpdateAvatarCell(GUIAvatarScrollCell cell, int index);
        void ChangeSelectedAvatar(int avatarID);
    }
}
