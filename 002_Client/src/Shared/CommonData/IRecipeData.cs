/*
 * The design data of an upgrade recipe (IInventoryData.HaveAllUpgradeRecipeParts); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Shared.CommonData
{
	public interface IRecipeData
	{
	}
}
