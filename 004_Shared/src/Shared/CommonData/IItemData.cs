/*
 * The design data of one inventory item (an artefact's shard, a buff), as the UI shows it: its icon.
 */
namespace Shared.CommonData
{
	public interface IItemData
	{
		string Icon { get; }
	}
}
