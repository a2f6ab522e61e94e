/*
 * Quest slot states: InProgress is 0, Completed is 1 and OnCooldown is 2.
 */
namespace Shared.Protocol.Quests
{
	public enum SlotStatus
	{
		InProgress,
		Completed,
		OnCooldown
	}
}
