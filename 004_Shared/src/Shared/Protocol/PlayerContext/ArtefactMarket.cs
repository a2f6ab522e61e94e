/*
 * Holds the artefact market: a list of slots plus reroll timing, reroll count and two price
 * multipliers. Read-only views come through IArtefactMarketSlots and IArtefactMarketSlot.
 * Serialize writes the slot array first and then the four market fields. Update merges newer
 * market data into this object, matching slots by DescId.
 */
using System;
using System.Collections.Generic;
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
	public class ArtefactMarketSlots : ArrayOf<ArtefactMarketSlot>, IArtefactMarketSlots
	{
		public Int32 NextRerollTime;
		public Int32 CountOfRerolls;
		public float ConsecutiveMarketRestartMultiplier;
		public float SlotPurchaseMultiplier;

		public ArtefactMarketSlots()
		{}

		public ArtefactMarketSlots(ArtefactMarketSlot[] items)
			: base(items)
		{
		}

		Int32 IArtefactMarketSlots.NextRerollTime
		{
			get { return NextRerollTime; }
		}
		Int32 IArtefactMarketSlots.CountOfRerolls
		{
			get { return CountOfRerolls; }
		}
		float IArtefactMarketSlots.ConsecutiveMarketRestartMultiplier
		{
			get { return ConsecutiveMarketRestartMultiplier; }
		}
		float IArtefactMarketSlots.SlotPurchaseMultiplier
		{
			get { return SlotPurchaseMultiplier; }
		}
		IEnumerable<IArtefactMarketSlot> IArtefactMarketSlots.Slots
		{
			get { return Items; }
		}

		IArtefactMarketSlot IArtefactMarketSlots.GetArtefactMarketSlotBySlotId(Int16 slotId)
		{
			return GetArtefactMarketSlotBySlotId(slotId);
		}

		/// <summary>
		/// The four market fields are always overwritten. Each existing slot is swapped for the
		/// object in newData with the same DescId, so the instance is shared and not copied. The
		/// array length never changes. For example, with slots 1,2 and newData slots 2,3, slot 1 is
		/// kept, slot 2 is replaced and slot 3 is ignored.
		/// </summary>
		void IArtefactMarketSlots.Update (ArtefactMarketSlots newData)
		{
			NextRerollTime = newData.NextRerollTime;
			CountOfRerolls = newData.CountOfRerolls;
			ConsecutiveMarketRestartMultiplier = newData.ConsecutiveMarketRestartMultiplier;
			SlotPurchaseMultiplier = newData.SlotPurchaseMultiplier;

			for (int i=0; i<Items.Length; i++)
			{
				var t = newData.GetArtefactMarketSlotBySlotId (Items [i].DescId);
				if (t != null) 
				{
					Items [i] = t;
				}
			}
		}

		public override string ToString()
		{
			return string.Format("[{0}] {1}", typeof(ArtefactMarketSlots).Name, base.ToString());
		}

		/// <summary>
		/// If the base array fails to serialize, false is returned before the four fields are
		/// written.
		/// </summary>
		public override bool Serialize(IBinarySerializer saver)
		{
			if (!base.Serialize(saver))
				return false;
			saver.Add(ref NextRerollTime);
			saver.Add(ref CountOfRerolls);
			saver.Add(ref ConsecutiveMarketRestartMultiplier);
			saver.Add(ref SlotPurchaseMultiplier);
			return true;
		}

		public int SlotsCount
		{
			// A null Items array counts as zero slots rather than throwing.
			get { return Items == null ? 0 : Items.Length; }
		}

		/// <summary>
		/// Scans linearly and returns the first slot with a matching DescId, so a duplicate DescId
		/// is shadowed by the earlier slot. Returns null when nothing matches or Items is null.
		/// </summary>
		public ArtefactMarketSlot GetArtefactMarketSlotBySlotId(Int16 slotId)
		{
			if (Items != null)
				for (int i = 0; i < Items.Length; i++)
				{
					var slot = Items[i];
					if (slot.DescId == slotId)
						return slot;
				}

			return null;
		}
	}

	public class ArtefactMarketSlot : IDataStruct, IArtefactMarketSlot
	{
		public Int16 DescId;
		public Int16 ShardDescId;
		public Int32 Count;
		public Int32 MaxCount;
        public bool IsSpecial;

        public ArtefactMarketSlot()
        {}

		Int16 IArtefactMarketSlot.DescId
		{
			get { return DescId; }
		}
		Int16 IArtefactMarketSlot.ShardDescId
		{
			get { return ShardDescId; }
		}
		Int32 IArtefactMarketSlot.Count
		{
			get { return Count; }
		}
		Int32 IArtefactMarketSlot.MaxCount
		{
			get { return MaxCount; }
		}
		bool IArtefactMarketSlot.IsSpecial
		{
			get { return IsSpecial; }
		}
		
		public override string ToString()
		{
			return string.Format(
				"[{0}] DescId = '{1}', ShardDescId = '{2}', Count = '{3}/{4}', Special = '{5}'",
				typeof (ArtefactMarketSlot).Name,
				DescId,
				ShardDescId,
				Count,
				MaxCount,
			    IsSpecial);
		}

		/// <summary>
		/// The call order fixes this slot's binary layout, and it is written once per array entry.
		/// </summary>
		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref DescId);
			dst.Add(ref ShardDescId);
			dst.Add(ref Count);
			dst.Add(ref MaxCount);
            dst.Add(ref IsSpecial);

			return true;
		}
	}

}
