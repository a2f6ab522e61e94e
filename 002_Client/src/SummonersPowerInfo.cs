/*
 * Plain holder for a battle type and a description id, both set by callers.
 */
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol.PlayerContext;

public class SummonersPowerInfo
{
    public Shared.Meta.BattleType battleType;
    public short descId;

    public SummonersPowerInfo()
    {
    }
}
