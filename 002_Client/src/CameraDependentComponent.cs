using Client;
using UnityEngine;

/// <summary>
/// Base of the components that turn their object by the scene's game camera (bullets, walls,
/// billboards): Refresh runs when the camera is set and each late update after.
/// </summary>
public abstract class CameraDependentComponent : MonoBehaviour, IGameCameraListener
{
    protected CameraUtils mCamera;

    protected virtual void Awake()
    {
        GameCameraListeners.InstanceForScene(gameObject.scene).AddListener(this, true);
    }

    protected virtual void OnDestroy()
    {
        GameCameraListeners.InstanceForScene(gameObject.scene).RemoveListener(this);
    }

    protected virtual void LateUpdate()
    {
        Refresh();
    }

    protected abstract void Refresh();

    void IGameCameraListener.OnCameraSet(IGameCamera newCamera)
    {
        mCamera = newCamera.CameraUtils;
        Refresh();
    }
}
