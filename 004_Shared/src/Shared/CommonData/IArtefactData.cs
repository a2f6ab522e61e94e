/*
 * The design data of one artefact, as the artefact ranking reads it, and its tag, which the
 * localization keys of its name and description are made from.
 */
namespace Shared.CommonData
{
	public interface IArtefactData
	{
		ArtefactType Type { get; }
		ArtefactRarity Rarity { get; }
		string Tag { get; }
	}
}
