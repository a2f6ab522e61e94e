/*
 * A pooled blueprint message that names an entity id and a tag to spawn. Construct fills a pooled
 * instance.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
  public class SpawnUnit : LogicMessages.BlueprintMessage
  {
    public SpawnUnit()
    {
    }

    public ID<IEntity> Id { get { return mId; } }
    public string Tag { get { return mTag; } }

    public static SpawnUnit Construct(ID<IEntity> id, string tag)
    {
      var msg = ObjectPool<SpawnUnit>.Allocate();

      msg.mId = id;
      msg.mTag = tag;

      return msg;
    }

    public override bool Serialize(IBinarySerializer saver)
    {
      // The base fields go first, then the id, then the tag, and readers depend on this order.
      base.Serialize(saver);
      saver.Add(ref mId);
      saver.Add(ref mTag);
      return true;
    }

    private ID<IEntity> mId;
    private string mTag;
  }
}
