/*
 * Extends the shared battle stats with a team level, which starts at 1 and is written after the
 * base fields.
 */
using Shared.BinarySerializer;

namespace Shared.Battle
{
  public class BattleTeamStats : BattleStats
  {
    public int TeamLevel = 1;

    public BattleTeamStats() { }

    public override bool Serialize(IBinarySerializer dst)
    {
      if (!base.Serialize(dst))
        return false;

      dst.Add(ref TeamLevel);
      return true;
    }
  }
}
