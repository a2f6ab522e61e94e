/*
 * The design data of items. Nothing provides it yet (ResourceSystem.LoadItemsDescriptions gives
 * null) and no member is called through it.
 */
namespace Shared.CommonData
{
	public interface IItemsDescriptions
	{
	}
}
