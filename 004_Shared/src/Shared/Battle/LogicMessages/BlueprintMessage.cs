/*
 * Base for blueprint messages that carry one target entity ID, which stays Invalid unless it is
 * passed to the constructor. Serialize passes the target by reference to the serializer and always
 * returns true.
 */
using Geom2d;
using Shared.BinarySerializer;

namespace Shared.Battle.LogicMessages
{
    //! Сообщение, которое относится к созданию юнитов с помощью чертежей
    public abstract class BlueprintMessage : LogicMessage
    {
        //! цель
        public ID<IEntity> Target { get { return mTarget; } }
        protected ID<IEntity> mTarget;

        protected BlueprintMessage()
        {
            mTarget = ID<IEntity>.Invalid;
        }

        protected BlueprintMessage(ID<IEntity> target)
        {
            mTarget = target;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref mTarget);
            return true;
        }
    }
}
