/*
 * Describes timed consumable items: Consumables is an ArrayOf<ConsumableItem>, and each item
 * carries a description id and an EndTime that is serialized as is. The time helpers defer to
 * CommonData.SubscriptionEffects. SetActiveTime stores the value that class computes from a
 * duration, and ActiveUntil and isActive read EndTime back through the same class, so EndTime's
 * meaning is defined there.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class Consumables : ArrayOf<ConsumableItem>
    {
        public Consumables()
        {
        }

        public Consumables(ConsumableItem[] items) : base(items)
        {
        }

        public override string ToString()
        {
            return string.Format("[Consumables] {0}", base.ToString());
        }
    }

    public class ConsumableItem : IDataStruct, CommonData.IConsumableItem
    {
        public short DescriptionId;
        public int EndTime;

        public ConsumableItem()
        {
        }

        #region CommonData.IConsumableItem

        short CommonData.IConsumableItem.DescriptionId
        {
            get { return DescriptionId; }
        }

        int CommonData.IConsumableItem.EndTime
        {
            get { return EndTime; }
        }

        #endregion

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescriptionId);
            dst.Add(ref EndTime);
            return true;
        }

        /// <summary>
        /// EndTime is overwritten with whatever SetActiveTimeDelta returns for the given seconds;
        /// the previous EndTime is not passed in, so the new value does not build on it.
        /// </summary>
        public void SetActiveTime(int seconds)
        {
            EndTime = CommonData.SubscriptionEffects.SetActiveTimeDelta(seconds);
        }

        public System.DateTime ActiveUntil
        {
            get { return CommonData.SubscriptionEffects.ActiveUntil(EndTime); }
        }

        public bool isActive
        {
            get { return CommonData.SubscriptionEffects.isActive(EndTime); }
        }

        public override string ToString()
        {
            return string.Format("[Cons] DescId = '{0}'; EndTime = '{1}'", DescriptionId, EndTime);
        }
    }
}
