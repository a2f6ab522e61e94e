/*
 * Chooses whether a masking offset is measured as a percentage or in pixels.
 */
namespace TMPro
{
    public enum MaskingOffsetMode { Percentage, Pixel }
}
