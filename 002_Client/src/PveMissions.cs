/*
 * Client cache of PvE mission progress keyed by mission id. Init merges protocol mission records,
 * keeping each MissionData object and overwriting attempts, remaining attempts, completion and
 * stars for known ids. Lookups by id or by mission info return null for unknown missions.
 * IsMissionEnabled uses those lookups to require that every parent mission is cached and
 * completed.
 */
using System.Collections.Generic;

using Shared.CommonData;
using Shared.Protocol.PlayerContext;


public class MissionData
{
    public string Uid = string.Empty;
    public int Attempts;
    public int AttemptsRemains;
    public bool IsCompleted;
    public int Stars;

    /// <summary>
    /// Uid is set only here. Update leaves it alone, since records are already matched by mission
    /// id.
    /// </summary>
    public MissionData(PveMission data)
    {
        Uid = data.MissionId;
        ProcessNewData(data);
    }

    public void Update(PveMission data)
    {
        ProcessNewData(data);
    }

    private void ProcessNewData(PveMission data)
    {
        Attempts = data.Attempts;
        AttemptsRemains = data.AttemptsRemain;
        IsCompleted = data.Completed;
        Stars = data.Stars;
    }
}

public class PveMissions
{
    Dictionary<string, MissionData> _missions = new Dictionary<string, MissionData>();

    public void Init(Shared.Protocol.PlayerContext.PveMissions data)
    {
        if (data == null || data.Items == null)
            return;

        for (int i = 0; i < data.Items.Length; i++)
        {
            PveMission record = data.Items[i];
            MissionData actData;
            if (!_missions.TryGetValue(record.MissionId, out actData))
            {
                actData = new MissionData(record);
                _missions.Add(record.MissionId, actData);
            }
            else
            {
                actData.Update(record);
            }
        }
    }

    public MissionData GetMissionData(IMissionInfo mission)
    {
        if (mission == null)
            return null;

        return GetMissionData(mission.Uid);
    }

    public MissionData GetMissionData(string missionId)
    {
        MissionData data = null;
        _missions.TryGetValue(missionId, out data);
        return data;
    }

    /// <summary>
    /// A mission with no parents is enabled. A parent with no cached data counts as not completed,
    /// and null info is never enabled.
    /// </summary>
    public bool IsMissionEnabled(IMissionInfo missionInfo)
    {
        if (missionInfo == null)
            return false;

        foreach (var missionItem in missionInfo.ParentMissions)
        {
            MissionData actData = GetMissionData(missionItem);
            if (actData == null || actData.IsCompleted == false)
                return false;
        }

        return true;
    }
}
