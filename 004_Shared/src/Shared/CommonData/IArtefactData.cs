/*
 * The design data of one artefact, as the artefact ranking reads it.
 */
namespace Shared.CommonData
{
	public interface IArtefactData
	{
		ArtefactType Type { get; }
		ArtefactRarity Rarity { get; }
	}
}
