/*
 * Byte codes for rune requests; max comes last, so its value is 3.
 */
namespace MetaGame
{
	public enum RunesSubCommand : byte
	{
		Undefined,
		UpdateRuneSet,
		GetHeroRunes,
		max
	}
}
