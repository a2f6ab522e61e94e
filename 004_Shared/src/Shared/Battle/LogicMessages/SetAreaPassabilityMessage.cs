/*
 * A pooled logic message that carries an area id, a value and a mask for setting area passability.
 * Construct fills an instance from the pool.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.LogicMessages
{
  public sealed class SetAreaPassabilityMessage : LogicMessage
  {
    public int AreaID;
    public int Value;
    public int Mask;

    public SetAreaPassabilityMessage()
    {
    }

    public static SetAreaPassabilityMessage Construct(int areaId, int value, int mask)
    {
      var msg = ObjectPool<SetAreaPassabilityMessage>.Allocate();

      msg.AreaID = areaId;
      msg.Value = value;
      msg.Mask = mask;

      return msg;
    }

    override public bool Serialize(IBinarySerializer saver)
    {
      // Writes exactly three ints in this order, which both ends must share.
      saver.Add(ref AreaID);
      saver.Add(ref Value);
      saver.Add(ref Mask);
      return true;
    }
  }
}
