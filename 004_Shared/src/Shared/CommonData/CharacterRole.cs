/*
 * The part a hero plays in a team; quest texts name it by its number.
 */
namespace Shared.CommonData
{
	public enum CharacterRole : byte
	{
		Tank,
		Fighter,
		Assassin,
		Mage,
		Marksman,
		Support,
	}
}
