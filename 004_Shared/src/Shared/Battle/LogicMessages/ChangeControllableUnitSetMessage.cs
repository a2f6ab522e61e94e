/*
 * Logic message naming the currently controlled unit and the set of units that can be controlled.
 * Constuct fills a pooled instance, and Serialize writes the int id followed by the id array, with
 * no base fields.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.LogicMessages
{
    public sealed class ChangeControllableUnitSetMessage : LogicMessage
    {
        public int ControlledUnitId
        {
            get { return mControlledUnitId; }
        }

        public ID<IEntity>[] ControllableUnits
        {
            get { return mControllableUnits; }
        }

        public ChangeControllableUnitSetMessage()
        {
        }

        private int mControlledUnitId;
        private ID<IEntity>[] mControllableUnits;
        public static ChangeControllableUnitSetMessage Constuct(int controlledUnitId, ID<IEntity>[] allUnits)
        {
            var result = ObjectPool<ChangeControllableUnitSetMessage>.Allocate();
            // The array is stored by reference, not copied, so later changes by the caller show
            // through ControllableUnits.
            result.mControllableUnits = allUnits;
            result.mControlledUnitId = controlledUnitId;

             return result;
        }
        
        public override bool Serialize(IBinarySerializer saver)
        {
            // There is no base.Serialize call, so these two fields in this order are the whole
            // layout.
            saver.Add(ref mControlledUnitId);
            saver.Add(ref mControllableUnits);

            return true;
        }
    }
}
