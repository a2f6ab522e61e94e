/*
 * Byte codes for profile requests; max comes last, so its value is 6.
 */
namespace MetaGame
{
	public enum ProfileSubCommand : byte
	{
		Undefined,
		GetRates,
		GetHeroes,
		GetBattles,
		GetFullBattle,
		GetAchievements,
		max
	}
}
