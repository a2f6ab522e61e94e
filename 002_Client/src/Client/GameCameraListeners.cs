/*
 * The scene's game camera for the objects that turn or move by it: a listener added is told the
 * camera at once (when asked to and one is set), and again each time another camera becomes the
 * scene's game camera (CameraControl2.SetAsDefaultGameCamera).
 */
using System.Collections.Generic;

namespace Client
{
    public interface IGameCameraListener
    {
        void OnCameraSet(IGameCamera newCamera);
    }

    public class GameCameraListeners : NotSingleton<GameCameraListeners>
    {
        private readonly List<IGameCameraListener> mListeners = new List<IGameCameraListener>();
        private IGameCamera mCamera;

        public void AddListener(IGameCameraListener listener, bool fire)
        {
            if (!mListeners.Contains(listener))
            {
                mListeners.Add(listener);
            }
            if (fire && mCamera != null)
            {
                listener.OnCameraSet(mCamera);
            }
        }

        public void RemoveListener(IGameCameraListener listener)
        {
            mListeners.Remove(listener);
        }

        public void SetCamera(IGameCamera camera)
        {
            mCamera = camera;
            foreach (var listener in mListeners.ToArray())
            {
                listener.OnCameraSet(camera);
            }
        }
    }
}
