/*
 * Byte codes for purchase requests: listing products, buying heroes, skins, upgrades, quest skips,
 * cooldown resets, avatars, renames, and artefact research, upgrades, rerolls and slots.
 */
namespace MetaGame
{
	public enum PurchasesSubCommand : byte
	{
		Undefined,
		GetAllProducts,
		PurchaseProduct,
		PurchaseHero,
		PurchaseSkin,
		PurchaseEquipmentLevelUp,
		PurchaseQuestSkip,
		PurchaseSlotCooldownReset,
		PurchasePlayerAvatar,
		PurchasePlayerRename,
		PurchaseArtefactResearchInstantComplete,
		PurchaseArtefactUpgrade,
		PurchaseArtefactMarketReroll,
		PurchaseArtefactMarketSlot,
		/// <summary>
		/// Because max is the last member, its value is 14, one past PurchaseArtefactMarketSlot at
		/// 13.
		/// </summary>
		max
	}
}
