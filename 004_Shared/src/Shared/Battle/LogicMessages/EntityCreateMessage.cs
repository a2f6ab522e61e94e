/*
 * Base for creation messages that adds a creation time after the entity id. Subclasses calling
 * base.Serialize therefore always get id, then time, before their own fields.
 */
using Shared.CommonData;

using Shared.BinarySerializer;

namespace Shared.Battle.LogicMessages
{
    public abstract class EntityCreateMessage : EntityIdMessage
    {
        protected Time mCreateionTime;

        /// <summary>
        /// Leaves the time at its default, for pooled instances whose derived Construct assigns it.
        /// </summary>
        protected EntityCreateMessage()
        {
        }

        protected EntityCreateMessage(ID<IEntity> id, Time creationTime) : base(id)
        {
            mCreateionTime = creationTime;
        }

        public Time CreationTime { get { return mCreateionTime; } }

        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
            saver.Add(ref mCreateionTime);
            return true;
        }
    }
}
