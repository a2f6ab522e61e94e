/*
 * Reports whether a cast from an ability slot succeeded, tied to a target entity and the command
 * time. Unlike the other blueprints, Serialize does not call the base. It handles the time, then
 * the target as a 16-bit id, then a single ushort packing slot type, slot id and result. A reader
 * decodes the same layout.
 */
using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.CommonData;
using Shared.Pool;


namespace Shared.Battle.Blueprints
{
    public sealed class TryCastResult : BlueprintMessage
    {
        public AbilitySlotType SlotType { get { return mSlotType; } }

        public int SlotTypeId { get { return mSlotTypeId; } }

        public bool Result { get { return mResult; } }

        public Time CommandTime { get { return mCommandTime; } }

        private AbilitySlotType mSlotType;
		private int mSlotTypeId;
        private bool mResult;
        private Time mCommandTime;
        

		public TryCastResult()
        {
        }

        public static TryCastResult Construct(ID<IEntity> target, AbilitySlotType SlotType, int SlotTypeId, Time CommandTime, bool Result)
        {
            var result = ObjectPool<TryCastResult>.Allocate();
			result.mTarget = target;
			result.mSlotType = SlotType;
            result.mSlotTypeId = SlotTypeId;
            result.mResult = Result;
            result.mCommandTime = CommandTime;

            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            // The command time comes first, then the target and the packed word, and this method
            // alone defines that layout.
            saver.Add(ref mCommandTime);

            if (saver.isReader())
            {
                short tid = 0;
                saver.Add(ref tid);
                // The target travels as a short produced by SerializeTo and is turned back into an
                // id by DeserializeFrom.
                mTarget = ID<IEntity>.DeserializeFrom(tid);

                ushort data = 0;
                saver.Add(ref data);

                // Decoding layout: bits 0-2 hold the slot type, bits 3-8 the slot id. The reader
                // treats any of bits 9 to 14 as a true result, while the writer only sets bit 9.
                // For example, 554 decodes to type 2, id 5, result true.
                mSlotType = (AbilitySlotType)(data & 0x7);
                mSlotTypeId = (int)((data & 0x1F8) >> 3);
                mResult = (data & 0x7E00) != 0;
            }
            else
            {
                short tid = (short)mTarget.SerializeTo();
                saver.Add(ref tid);

                // Encoding requires a slot type of 0..7 and a slot id of 0..63, or they spill into
                // the neighbouring bits. For example, type 2, id 5 and true give 2 | 40 | 512 =
                // 554.
                ushort data = (byte)mSlotType;
                data |= (ushort)(mSlotTypeId << 3);
                data |= (ushort)((mResult ? 1 : 0) << 9); // bit 9 is 'Result'
                saver.Add(ref data);
            }

            return true;
        }
    }
}
