/*
 * Byte-backed reward item kinds, numbered from Undefined = 0 to Chest = 4.
 */
namespace Shared.Protocol.Rewards
{
	public enum RewardItemType : byte
	{
		Undefined,
		HeroExperience,
		PlayerExperience,
		InventoryItem,
		Chest
	}
}
