/*
 * The design data of one inventory item (an artefact's shard, a currency, a buff), as the UI shows
 * it: its id and icon.
 */
namespace Shared.CommonData
{
	public interface IItemData
	{
		short Id { get; }
		string Icon { get; }
	}

	/// <summary>
	/// The shards of an artefact: their rarity and the account level from which the artefact can
	/// be collected.
	/// </summary>
	public interface IArtefactShardItemData : IItemData
	{
		short ArtefactId { get; }
		ArtefactRarity Rarity { get; }
		int MinAccountLevel { get; }
	}
}
