/*
 * Byte codes for reward requests; max comes last, so its value is 2.
 */
namespace MetaGame
{
	public enum RewardsSubCommand : byte
	{
		Undefined,
		Collect,
		max
	}
}
