/*
 * Byte-backed sources of a reward.
 */
namespace Shared.Protocol.Rewards
{
	public enum RewardPart : byte
	{
		Undefined,
		Battle,
		Quest,
		/// <summary>
		/// The explicit 4 restarts numbering here: no member is 3, OperatorGift is 5 and Cheat is
		/// 19.
		/// </summary>
		PlayerLevelUp = 4,
		OperatorGift,
		Purchase,
		InAppPurchase,
		RewardQueue,
		PveMission,
		PveAct,
		SpecialOffer,
		PromoCode,
		Tutorial,
		SocialNetwork,
		Inventory,
		Achievement,
		DailyChest,
		ArtefactResearch,
		Cheat
	}
}
