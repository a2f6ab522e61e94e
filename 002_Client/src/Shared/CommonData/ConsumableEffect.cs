/*
 * The effect of a consumable the player has active (IPlayerConsumables: the planetons, energons and account experience buffs); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Shared.CommonData
{
	public class ConsumableEffect
	{
	}
}
