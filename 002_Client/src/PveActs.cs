/*
 * Client cache of PvE act progress keyed by act id. Init merges protocol act records: it creates
 * entries for new ids and overwrites stars and the reward-consumed flag for known ones.
 * GetPveActData returns null for unknown ids, and acts absent from later data stay cached.
 */
using System.Collections.Generic;

using Shared.CommonData;
using Shared.Protocol.PlayerContext;


public class PveActData
{
    public string ActId;
    public short Stars;
    public bool IsRewardConsumed;

    /// <summary>
    /// Construction and Update share one copy routine, so both fill every field from the record.
    /// </summary>
    public PveActData(PveAct data)
    {
        ProcessNewData(data);
    }

    public void Update(PveAct data)
    {
        ProcessNewData(data);
    }

    private void ProcessNewData(PveAct data)
    {
        ActId = data.ActId;
        Stars = data.Stars;
        IsRewardConsumed = data.RewardUtilized;
    }
}

public class PveActs
{
    Dictionary<string, PveActData> _acts = new Dictionary<string, PveActData>();

    /// <summary>
    /// Null data or a null item list leaves the cache as it is. Repeated calls merge rather than
    /// reset.
    /// </summary>
    public void Init(Shared.Protocol.PlayerContext.PveActs data)
    {
        if (data == null || data.Items == null)
            return;

        for (int i = 0; i < data.Items.Length; i++)
        {
            PveAct record = data.Items[i];
            PveActData actData;
            if (!_acts.TryGetValue(record.ActId, out actData))
            {
                actData = new PveActData(record);
                _acts.Add(record.ActId, actData);
            }
            else
            {
                actData.Update(record);
            }
        }
    }

    public PveActData GetPveActData(string uid)
    {
        if (_acts == null || _acts.ContainsKey(uid) == false)
            return null;

        return _acts[uid];
    }
}
