/// <summary>
/// Turns its object to face the same way as the game camera (a flat picture seen from the front).
/// </summary>
public class Billboard : CameraDependentComponent
{
    protected override void Refresh()
    {
        if (mCamera == null)
        {
            return;
        }
        transform.rotation = mCamera.Rotation;
    }
}
