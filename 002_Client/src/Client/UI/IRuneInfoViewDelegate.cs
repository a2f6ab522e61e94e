/*
 * Receives requests to equip a rune into a rune set, and hide requests.
 */
namespace Client.UI
{
    public interface IRuneInfoViewDelegate
    {
        void OnEquipRune(short runeID, short runeSetID);
        void OnHide();
    }
}
