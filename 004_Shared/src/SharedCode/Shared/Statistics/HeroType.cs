/*
 * Kinds of hero recorded in statistics, with Player as zero.
 */
namespace SharedCode.Shared.Statistics
{
    public enum HeroType
    {
        Player,
        Bot,
        Creep,
        Neutral
    }
}
