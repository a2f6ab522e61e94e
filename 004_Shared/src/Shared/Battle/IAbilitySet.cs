/*
 * Looks up ability slots by slot type and, optionally, a slot type id and a synonym switch.
 * GetSynonimSlot returns a slot id and writes a time through its out parameter.
 */
using Shared.CommonData;

namespace Shared.Battle {
	public interface IAbilitySet {
		int[] GetSlotTypeIds(AbilitySlotType slotType);

		IAbilitySlotInfo GetSlotInfo(AbilitySlotType slotType);
		IAbilitySlotInfo GetSlotInfo(AbilitySlotType slotType, int slotTypeId);
		IAbilitySlotInfo GetSlotInfo(AbilitySlotType slotType, int slotTypeId, bool useSynonyms);

		int GetSynonimSlot(AbilitySlotType slotType, int slotTypeId, out Time tillTime);
	}
}
