/*
 * Receives late update, pause, focus, quit and destroy callbacks from the application lifecycle.
 */
namespace Client.Sound
{
    public interface ISoundSystemHelperOwner
    {
        void LateUpdate();
        void OnApplicationPause(bool pauseStatus);
        void OnApplicationFocus(bool focus);
        void OnApplicationQuit();
        void OnDestroy();
    }
}
