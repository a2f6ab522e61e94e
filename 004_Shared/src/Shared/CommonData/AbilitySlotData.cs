/*
 * One slot of a unit's ability set: which slot it is, the ability in it, and the localization keys
 * of the ability's title and text. The slot type travels as one byte.
 */
using Shared.BinarySerializer;

namespace Shared.CommonData
{
	public class AbilitySlotData : IDataStruct
	{
		public AbilitySlotType SlotType;
		public int SlotTypeId;
		public int AbilityId;
		public string OverviewHeader;
		public string Overview;

		public AbilitySlotData()
		{
		}

		public AbilitySlotData(AbilitySlotType slotType, int slotTypeId, int abilityId, string overviewHeader, string overview)
		{
			SlotType = slotType;
			SlotTypeId = slotTypeId;
			AbilityId = abilityId;
			OverviewHeader = overviewHeader;
			Overview = overview;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			byte slotType = (byte)SlotType;
			dst.Add(ref slotType);
			SlotType = (AbilitySlotType)slotType;
			dst.Add(ref SlotTypeId);
			dst.Add(ref AbilityId);
			dst.Add(ref OverviewHeader);
			dst.Add(ref Overview);
			return true;
		}
	}
}
