/*
 * A spark's description id, count, level and unlocked flag.
 */
namespace Client.CoreLoop
{
    public interface ISpark
    {
        short DescriptionId { get; }
        int Count { get; }
        byte Level { get; }
        bool Unlocked { get; }
    }
}
