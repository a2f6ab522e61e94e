/*
 * Defines the quest slot messages: a request naming slot ids to check, responses carrying
 * SlotsInfo and rewards, and SlotInfo records with an update variant. SlotsInfo writes the daily
 * revive time and count, then the daily slot array, then the other slot array. SlotInfoUpdate
 * appends its update type, quest status and reward after the SlotInfo fields.
 */
using Shared.BinarySerializer;
using Shared.Meta.Rewards;
using Shared.Protocol.Rewards;

namespace Shared.Protocol.Quests
{
    public class CheckSlotsRequest : IDataStruct
    {
        public int[] slotIds;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref slotIds);
            return true;
        }

        public bool Validate()
        {
            // A null or empty id list is rejected; duplicate ids are not checked.
            return slotIds != null && slotIds.Length > 0;
        }
    }

    public class CheckSlotsResponse : IDataStruct
    {
        public SlotsInfo Slots;
        public RewardsResponse Rewards;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Slots);
            dst.Add(ref Rewards);

            return true;
        }
    }

    public class SlotInfo : IDataStruct
    {
        public int typeId;
        public int questTypeId;
        public short counterValue;
        public bool complete;

        public virtual bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref typeId);
            dst.Add(ref questTypeId);
            dst.Add(ref counterValue);
            dst.Add(ref complete);
            return true;
        }

        public override string ToString()
        {
            // counterValue is written to the stream but left out of this text.
            return string.Format("SlotInfo(typeId = {0}, questTypeId = {1}, complete = {2})", typeId, questTypeId, complete);
        }
    }

    public class SlotInfoUpdate : SlotInfo
    {
        public SlotUpdateType updateType;
        public QuestStatus questStatus;
        public Reward reward;

        public override bool Serialize(IBinarySerializer dst)
        {
            if (!base.Serialize(dst))
            {
                return false;
            }

            // Both enums travel as one byte each. Add takes the byte by ref and the cast back
            // stores what it leaves. Enum values above 255 would be truncated by the cast.
            byte updateTypeByte = (byte)updateType;
            dst.Add(ref updateTypeByte);
            updateType = (SlotUpdateType)updateTypeByte;
            
            byte questStatusByte = (byte)questStatus;
            dst.Add(ref questStatusByte);
            questStatus = (QuestStatus)questStatusByte;

            // The Reward is nested last, after both enum bytes.
            dst.Add(ref reward);
            return true;
        }
    }

    public class GetSlotsInfoResponse : IDataStruct
    {
        public SlotsInfo Slots;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Slots);
            return true;
        }
    }

    public class SlotsInfo : IDataStruct
    {
        public int DailySlotsReviveTime;
        public int DailySlotsReviveCount;
        public SlotInfo[] DailySlotInfos;
        public SlotInfo[] SlotInfos;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DailySlotsReviveTime);
            dst.Add(ref DailySlotsReviveCount);
            dst.Add(ref DailySlotInfos);
            dst.Add(ref SlotInfos);

            return true;
        }
    }
}
