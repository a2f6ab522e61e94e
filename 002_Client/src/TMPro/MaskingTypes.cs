/*
 * Masking choices: off, hard-edged or soft-edged.
 */
namespace TMPro
{
    public enum MaskingTypes { MaskOff, MaskHard, MaskSoft, }
}
