/*
 * Holds several player progress records. Player adds the previous level data to LevelData,
 * PveMissions and PveMission list per-mission attempts and results, and Quests counts completed
 * quests. Each Serialize writes its fields in declaration order, and Player writes its LevelData
 * fields before the nested OldLevelData.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
        public class Player : LevelData
        {
            public LevelData OldLevelData;

            public Player()
            {
            }

            public Player(short level, int experience, int experienceStartLevel, int experienceEndLevel)
            : base(level, experience, experienceStartLevel, experienceEndLevel)
            {
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                // The base LevelData fields come first, as in Hero and the reverse of Common.
                if (!base.Serialize(dst))
                {
                    return false;
                }
                
                // OldLevelData is a separate nested LevelData, which RewardsResponse.IsLevelUp
                // compares against the current Level.
                dst.Add<LevelData>(ref OldLevelData);

                return true;
            }
        }

    public class PveMissions : ArrayOf<PveMission>
    {
        public PveMissions()
        {
        }

        public PveMissions(PveMission[] missions) : base(missions)
        {
        }

        public override string ToString()
        {
            return string.Format("[PveMissions] {0}", base.ToString());
        }
    }

    public class PveMission : IDataStruct
    {
        public string MissionId;
        public short Attempts;
        public short AttemptsRemain;
        public bool Completed;
        public short Stars;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref MissionId);
            dst.Add(ref Attempts);
            dst.Add(ref AttemptsRemain);
            dst.Add(ref Completed);
            dst.Add(ref Stars);
            return true;
        }

        public override string ToString()
        {
            // AttemptsRemain is the fifth argument, hence {4}, though it is printed third.
            return string.Format("[PveMission] MissionId = '{0}'; Attempts = '{1}'; AttemptsRemains = '{4}'; Completed = '{2}'; Stars = '{3}'", MissionId, Attempts, Completed, Stars, AttemptsRemain);
        }
    }

    public class Quests : IDataStruct
    {
        public int CompletedQuestsCount;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref CompletedQuestsCount);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[Quests] CompletedQuestsCount = {0}", CompletedQuestsCount);
        }
    }
}
