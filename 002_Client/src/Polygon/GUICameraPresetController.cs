using UISystem;

namespace Polygon
{
    /// <summary>
    /// The camera presets window the viewer shows in free camera mode.
    /// </summary>
    public class GUICameraPresetController : BaseWindowController
    {
        public GUICameraPresetController(UIData data, UISystem.Constants.WindowType type) : base(data, type)
        {
        }
    }
}
