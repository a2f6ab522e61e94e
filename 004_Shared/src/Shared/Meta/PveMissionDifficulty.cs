/*
 * Three PvE difficulty steps stored in one byte, with Easy as zero.
 */
namespace Shared.Meta
{
    public enum PveMissionDifficulty : byte
    {
        Easy,
        Medium,
        Hard
    }
}
