/*
 * The counters a battle result keeps for a player or a team: kills of heroes, creeps, buildings and
 * neutrals, assists and deaths. Serialize writes and reads them in that order, as ints; the
 * player and team stats add their own fields after them.
 */
using Shared.BinarySerializer;

namespace Shared.Battle
{
  public abstract class BattleStats : IDataStruct
  {
    public int Kills;
    public int CreepKills;
    public int BuildingKills;
    public int NeutralKills;
    public int Assists;
    public int Deaths;

    protected BattleStats() { }

    public virtual bool Serialize(IBinarySerializer dst)
    {
      dst.Add(ref Kills);
      dst.Add(ref CreepKills);
      dst.Add(ref BuildingKills);
      dst.Add(ref NeutralKills);
      dst.Add(ref Assists);
      dst.Add(ref Deaths);
      return true;
    }
  }
}
