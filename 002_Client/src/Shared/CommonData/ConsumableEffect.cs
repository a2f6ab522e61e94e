/*
 * The effect of a consumable the player has active (IPlayerConsumables: the planetons, energons and account experience buffs);
 * nothing reads one, so it has no members.
 */
namespace Shared.CommonData
{
	public class ConsumableEffect
	{
	}
}
