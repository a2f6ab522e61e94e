/*
 * Where an achievement stage stands; one byte on the wire.
 */
namespace Shared.CommonData
{
	public enum AchievementStageState : byte
	{
		InProgress,
		Completed,
		RewardCollected,
	}
}
