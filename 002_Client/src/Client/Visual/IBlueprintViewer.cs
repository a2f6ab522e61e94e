/*
 * Gives access to the units, HUD, debug and camera modules of the visual layer.
 */
using Client.Visual.Modules;

namespace Client.Visual
{
    public interface IBlueprintViewer
    {
        UnitsModule Units { get; }
        HUDModule HUD { get; }
        XDebugModule XDebug { get; }
        DebugModule Debug { get; }
        CameraModule2 Camera { get; }
    }
}
