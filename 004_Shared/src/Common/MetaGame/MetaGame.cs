/*
 * Sub-command codes for three meta-game request groups, stored as bytes; each enum starts at
 * Undefined = 0, and its max sits one past the last real command.
 */
using Network.Core.Shared;
using Network.Client;
using Network.Core;
using Network.Core.Operations;

namespace Common.MetaGame
{
	public enum QuestsSubCommand : byte
	{
		Undefined = 0,
		GetSlotsInfo,
		CheckSlots,
		max
	}

	public enum RunesSubCommand : byte
	{
		Undefined = 0,
		UpdateRuneSet,
		GetHeroRunes,
		max
	}

	public enum PurchasesSubCommand : byte
	{
		Undefined = 0,
		GetAllProducts,
		PurchaseProduct,
		PurchaseHero,
		PurchaseRune,
		PurchaseRuneSet,
		PurchaseSkin,
		PurchaseItem,
		PurchaseEquipmentLevelUp,
		max
	}
}
