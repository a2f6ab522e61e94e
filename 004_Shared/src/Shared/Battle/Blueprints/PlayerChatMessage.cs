/*
 * A pooled blueprint message that carries a chat message group and message id for a target entity.
 * Construct takes an instance from the pool and fills it, and the getters expose the two values.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
  public sealed class PlayerChatMessage : LogicMessages.BlueprintMessage
  {
    Common.ChatMessageGroup mMessageGroup;
    short mMessageId;

    public PlayerChatMessage()
      : base()
    {
    }

    public static PlayerChatMessage Construct(ID<IEntity> target, Common.ChatMessageGroup messageGroup, short messageId)
    {
      var msg = ObjectPool<PlayerChatMessage>.Allocate();

      msg.mTarget = target;
      msg.mMessageGroup = messageGroup;
      msg.mMessageId = messageId;

      return msg;
    }

    override public bool Serialize(IBinarySerializer saver)
    {
      base.Serialize(saver);
      // The group goes over as one byte and is cast back after Add, so on a reader the value just
      // read replaces the field.
      byte num = (byte)mMessageGroup;
      saver.Add(ref num);
      mMessageGroup = (Common.ChatMessageGroup)num;
      saver.Add(ref mMessageId);
      return true;
    }

    public Common.ChatMessageGroup MessageGroup
    {
      get { return mMessageGroup; }
    }

    public short MessageId
    {
      get { return mMessageId; }
    }
  }

}
