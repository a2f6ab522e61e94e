/*
 * An artefact the player owns: which description it uses, how many the player has, and its level.
 */
namespace Client.CoreLoop
{
    public interface IArtefact
    {
        short DescriptionId { get; }
        int Count { get; }
        byte Level { get; }
    }
}
