/*
 * Byte codes for quest requests; max comes last, so its value is 4.
 */
namespace MetaGame
{
	public enum QuestsSubCommand : byte
	{
		Undefined,
		GetSlotsInfo,
		CheckSlots,
		CheckDailyChest,
		max
	}
}
