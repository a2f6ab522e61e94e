/*
 * Loads a profile section's info and delivers it through a callback.
 */
namespace Client.UI
{
    public interface IPlayerProfileSectionDelegate
    {
        void GetSectionInfo(PlayerProfileSectionType type, System.Action<PlayerProfileSectionInfo> callback);     
    }
}
