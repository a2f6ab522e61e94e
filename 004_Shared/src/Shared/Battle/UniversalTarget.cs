/*
 * What an ability, a dispatch or a trajectory aims at: nothing, an entity (followed wherever it
 * goes) or a fixed point of the map. On the wire: the kind as one byte, then the entity id or the
 * point; nothing more for None. default(UniversalTarget) is None.
 */
using Geom2d;
using Shared.BinarySerializer;

namespace Shared.Battle
{
    public struct UniversalTarget : IDataStruct
    {
        public enum UniversalTargetType : byte
        {
            None = 0,
            Target,
            Position,
        }

        public static readonly UniversalTarget None = new UniversalTarget();

        private UniversalTargetType mType;
        private ID<IEntity> mEntity;
        private Vector mPosition;

        public static UniversalTarget FromEntity(ID<IEntity> entity)
        {
            var result = new UniversalTarget();
            result.mType = UniversalTargetType.Target;
            result.mEntity = entity;
            return result;
        }

        public static UniversalTarget FromPosition(Vector position)
        {
            var result = new UniversalTarget();
            result.mType = UniversalTargetType.Position;
            result.mPosition = position;
            return result;
        }

        public UniversalTargetType Type { get { return mType; } }

        public bool HasEntity { get { return mType == UniversalTargetType.Target; } }

        public bool HasPosition { get { return mType == UniversalTargetType.Position; } }

        /// <summary>
        /// Invalid unless the target is an entity.
        /// </summary>
        public ID<IEntity> TargetAsEntity { get { return HasEntity ? mEntity : ID<IEntity>.Invalid; } }

        /// <summary>
        /// The point aimed at now: the fixed point, or where the entity (a unit, else a dispatch)
        /// stands in the given world. Vector.Zero when there is no target or the entity is gone.
        /// </summary>
        public Vector Position(IWorldView world)
        {
            if (HasPosition)
                return mPosition;

            if (HasEntity && world != null)
            {
                var unit = world.FindUnit(mEntity);
                if (unit != null)
                    return unit.Position;
                var dispatch = world.FindDispatch(mEntity);
                if (dispatch != null)
                    return dispatch.Position;
            }

            return Vector.Zero;
        }

        public bool Serialize(IBinarySerializer saver)
        {
            byte type = (byte)mType;
            saver.Add(ref type);
            mType = (UniversalTargetType)type;

            switch (mType)
            {
                case UniversalTargetType.Target:
                    saver.Add(ref mEntity);
                    break;
                case UniversalTargetType.Position:
                    saver.Add(ref mPosition);
                    break;
            }
            return true;
        }

        public override string ToString()
        {
            switch (mType)
            {
                case UniversalTargetType.Target:
                    return "Target(" + mEntity + ")";
                case UniversalTargetType.Position:
                    return "Position(" + mPosition + ")";
                default:
                    return "None";
            }
        }
    }
}
