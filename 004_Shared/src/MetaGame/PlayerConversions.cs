/*
 * Byte-sized flags for player milestones, numbered from IsNameSet = 0 to FirstDailyChestCompleted
 * = 9.
 */
namespace MetaGame
{
	public enum PlayerConversions : byte
	{
		IsNameSet,
		RuneLevelRatingAdded_1,
		RuneLevelRatingAdded_2,
		RuneLevelRatingAdded_3,
		RuneLevelRatingAdded_4,
		RuneLevelRatingAdded_5,
		RuneLevelRatingAdded_6,
		IsPaidUser,
		IsPlayerRenamed,
		FirstDailyChestCompleted
	}
}
