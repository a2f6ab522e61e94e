/*
 * Gets profile section info for a player Id through a callback, and can reset one section or all
 * of them.
 */
namespace Client.UI
{
    public interface IProfileInfoProvider
    {
        void GetSectionInfo(long ID, PlayerProfileSectionType type, System.Action<PlayerProfileSectionInfo> callback);
        void ResetSection(PlayerProfileSectionType type);
        void Reset();
    }   
}
