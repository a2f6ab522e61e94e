/*
 * The design data of battle items, as the UI is given it. No member is called through it yet.
 */
namespace Shared.CommonData
{
	public interface IBattleItemsDescriptions
	{
	}
}
