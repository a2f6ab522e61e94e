/*
 * Render pass modes: render, skip rendering, or compute only the preferred sizes.
 */
namespace TMPro
{
    public enum TextRenderFlags { Render, DontRender, GetPreferredSizes }
}
