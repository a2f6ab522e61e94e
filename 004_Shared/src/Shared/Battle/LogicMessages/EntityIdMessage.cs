/*
 * Base for logic messages about a single entity: it holds that entity's id and serializes only the
 * id.
 */
using Shared.CommonData;
using Shared.BinarySerializer;

using Shared.Pool;
namespace Shared.Battle.LogicMessages
{
    public abstract class EntityIdMessage : LogicMessage
    {
        protected ID<IEntity> mId;

        protected EntityIdMessage()
        {
            // Without an id, the message starts as ID.Invalid rather than a default value.
            mId = ID<IEntity>.Invalid;
        }

        protected EntityIdMessage(ID<IEntity> id)
        {
            mId = id;
        }

        public ID<IEntity> Id { get { return mId; } }

        public override bool Serialize(IBinarySerializer saver)
        {
            // Derived messages call this first, so the id always leads their layout.
            saver.Add(ref mId);

            return true;
        }
    }
}
