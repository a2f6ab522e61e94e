/*
 * The design data of an upgrade recipe (IInventoryData.HaveAllUpgradeRecipeParts);
 * nothing reads one, so it has no members.
 */
namespace Shared.CommonData
{
	public interface IRecipeData
	{
	}
}
