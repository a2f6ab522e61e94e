/*
 * Rarity of an artefact description; None for an artefact with no description.
 */
namespace Shared.CommonData
{
	public enum ArtefactRarity : byte
	{
		None,
		Common,
		Rare,
		Epic,
	}
}
