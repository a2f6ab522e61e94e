/*
 * The abilities of a unit, slot by slot, as the design data and a unit's creation message hold
 * them. Serialize writes and reads the slot array.
 */
using Shared.BinarySerializer;

namespace Shared.CommonData
{
	public class AbilitySetData : IAbilitySetData, IDataStruct
	{
		public AbilitySlotData[] Slots;

		public AbilitySetData()
		{
		}

		public AbilitySetData(AbilitySlotData[] slots)
		{
			Slots = slots;
		}

		AbilitySlotData[] IAbilitySetData.Slots { get { return Slots; } }

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref Slots);
			return true;
		}
	}
}
