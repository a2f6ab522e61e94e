/*
 * Receives per-frame update, destroy and application focus callbacks.
 */
namespace Client.Core
{
    public interface IDirectorHelperOwner
    {
        void Update();
        void OnDestroy();
        void OnApplicationFocus(bool focusStatus);
    }
}
