/*
 * Rarity of a spark (the artefacts of the older meta API), as the client's colour and text tables
 * (Client.Constants) are keyed.
 */
namespace Shared.CommonData
{
	public enum SparkRarity : byte
	{
		Common,
		Uncommon,
		Legendary,
	}
}
