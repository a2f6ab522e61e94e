/*
 * Byte codes for reward queue requests; max comes last, so its value is 3.
 */
namespace MetaGame
{
	public enum RewardQueueSubCommand : byte
	{
		Undefined,
		CurrentItem,
		UtilizeReward,
		max
	}
}
