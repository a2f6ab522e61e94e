/*
 * What a unit's ability set tells about one of its slots: the slot, the ability in it and its
 * targeting, and when it is ready again.
 */
namespace Shared.CommonData
{
	public interface IAbilitySlotInfo : Shared.Battle.Common.IIAbilitySlotItemInfo
	{
		AbilitySlotType SlotType { get; }
		int SlotTypeId { get; }

		/// <summary>
		/// Server time from which the ability can be cast again.
		/// </summary>
		Time Readiness { get; }

		/// <summary>
		/// Raised with the slot's type and id when another ability takes the slot.
		/// </summary>
		event System.Action<AbilitySlotType, int> OnActiveAbilityChanged;
	}
}
