/*
 * A piece of battle logic that can be shown to a developer (a collision shape, an area): its id,
 * its kind, and the id of the logic object it belongs to.
 */
namespace Shared.Battle
{
	public interface ILogicInfo
	{
		ID<ILogicInfo> Id { get; }

		LogicInfoType InfoType { get; }

		ID<ILogicInfo> OwnerId { get; }
	}
}
