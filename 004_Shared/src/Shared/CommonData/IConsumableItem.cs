/*
 * A consumable the player owns: which item it is and when its effect ends (as SubscriptionEffects
 * stores it).
 */
namespace Shared.CommonData
{
	public interface IConsumableItem
	{
		short DescriptionId { get; }
		int EndTime { get; }
	}
}
