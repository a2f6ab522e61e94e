/*
 * Defines the level progress record LevelData and the player summary Common built on it. LevelData
 * writes its short level and three experience integers. Common writes its name, battle fields,
 * balances, social fields and PvP counts first, and only then calls the LevelData part, so on the
 * stream the level data trails the Common fields. Reordering any Add call changes the binary
 * layout the other side expects.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class LevelData : IDataStruct
    {
        public short Level;
        public int Experience;
        /// <summary>
        /// Hero.Progress divides Experience minus ExperienceStartLevel by the span up to
        /// ExperienceEndLevel.
        /// </summary>
        public int ExperienceStartLevel;
        public int ExperienceEndLevel;

        public LevelData()
        {
            
        }

        public LevelData(short level, int experience, int experienceStartLevel, int experienceEndLevel)
        {
            Level = level;
            Experience = experience;
            ExperienceStartLevel = experienceStartLevel;
            ExperienceEndLevel = experienceEndLevel;
        }

        public virtual bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Level);
            dst.Add(ref Experience);
            dst.Add(ref ExperienceStartLevel);
            dst.Add(ref ExperienceEndLevel);
            return true;
        }
    }

    public class Common : LevelData
    {
        public string PlayerName;
        
        public long BattleId;
        public bool WaitMakeTeam;

        // Currency

        public int SessionOrderId;
        public int HardBalance;
        public int SoftBalance;
        public int UncomBalance;
        public int RareBalance;

        public string FacebookId;
        public int Conversions;

        public int SyncPvpWins;
        public int SyncPvpDefeats;
        public int SyncPvpLeaves;

        public int AsyncPvpWins;
        public int AsyncPvpDefeats;

        public Common()
        {
        }

        /// <summary>
        /// SessionOrderId is declared with the balances but written last among the Common fields,
        /// after AsyncPvpDefeats. The stream follows these calls, not the declaration order.
        /// </summary>
        public override bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref PlayerName);

            dst.Add(ref BattleId);
            dst.Add(ref WaitMakeTeam);

            dst.Add(ref HardBalance);
            dst.Add(ref SoftBalance);
            dst.Add(ref UncomBalance);
            dst.Add(ref RareBalance);

            dst.Add(ref FacebookId);
            dst.Add(ref Conversions);

            dst.Add(ref SyncPvpWins);
            dst.Add(ref SyncPvpDefeats);
            dst.Add(ref SyncPvpLeaves);

            dst.Add(ref AsyncPvpWins);
            dst.Add(ref AsyncPvpDefeats);

            dst.Add(ref SessionOrderId);

            // The base fields come after all Common fields here, unlike Hero and Player, which
            // write their LevelData part first.
            if (!base.Serialize(dst))
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            // The placeholders do not follow the argument order: {15} picks SessionOrderId, the
            // sixteenth argument, and {5} picks BattleId.
            return
                string.Format(
                    "[Common] PlayerName = '{0}'; SessionOrderId = '{15}'; BID = '{5}'; WMT = '{6}'; Balance: (Hard = '{1}'; Soft = '{2}'; Uncom = '{3}'; Rare = '{4}'); Conv = '{7}'; Experience = '{8}'; Level = '{9}'; SyncPvp: (Wins = '{10}'; Defeats = '{11}'; Leaves = '{12}'); AsyncPvp: (Wins = '{13}'; Defeats = '{14}')",
                    PlayerName, HardBalance, SoftBalance, UncomBalance, RareBalance, BattleId, WaitMakeTeam, Conversions,
                    Experience, Level, SyncPvpWins, SyncPvpDefeats, SyncPvpLeaves, AsyncPvpWins, AsyncPvpDefeats, SessionOrderId);
        }
    }
}
