/*
 * Rarity of an artefact description; None for an artefact with no description. Common, Rare and
 * Epic stand in the order of the spark rarities (SparkRarity: Common, Uncommon, Legendary) the
 * client's colour and text tables are keyed by.
 */
namespace Shared.CommonData
{
	public enum ArtefactRarity : byte
	{
		Common,
		Rare,
		Epic,
		None = 0xFF,
	}
}
