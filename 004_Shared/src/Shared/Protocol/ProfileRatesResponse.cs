/*
 * Sends a player's profile statistics: the inherited LevelData fields, then name, avatar, win and
 * loss counts per mode, social and collection counts, combat records and experience values, and
 * finally account type and friend status. All of it moves through one Serialize method, so reading
 * and writing share a single field order.
 */
using Shared.Protocol.PlayerContext;
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class ProfileRatesResponse : LevelData
    {
        public string PlayerName;
        public short AvatarDescId;
        public CommonData.AccountType AccountType;
        public FriendRequestStatus FriendStatus;
        public double Rating;
        public int TimeOnline;

        public int SyncPvpWins;
        public int SyncPvpDefeats;
        public int SyncPvpLeaves;

        public int AsyncPvpWins;
        public int AsyncPvpDefeats;

        public int PveWins;
        public int PveDefeats;

        public short FriendsCount;
        public short HeroesCount;
        public short RunesCount;

        public int KillsCount;
        public int DeathsCount;
        public int AssistsCount;
        public int RoshanKillCount;
        public int DoubleKillCount;
        public int TripleKillCount;
        public int MaxKillingSpree;
        public int SpiderKillCount;
        public int MaxBattleKills;
        public int MaxWinStreakCount;
        public int TowersKillCount;

        public float ExperienceSiege;
        public float ExperienceDefense;
        public float ExperienceJungle;
        public float ExperienceRoshan;
        public float Kda;
        public int MvpWinCount;
        public int MvpDefeatCount;

        public ProfileRatesResponse()
        {}

        /// <summary>
        /// Wire order follows this method, not the field declarations. FriendsCount comes before
        /// Rating and TimeOnline, the MVP counts come before SpiderKillCount, and AccountType and
        /// FriendStatus come last. Adding or moving a call shifts where every later value sits.
        /// </summary>
        public override bool Serialize(IBinarySerializer dst)
        {
            // If the LevelData part fails, the rest is skipped and false is returned.
            if (!base.Serialize(dst))
                return false;

            dst.Add(ref PlayerName);
            dst.Add(ref AvatarDescId);

            dst.Add(ref SyncPvpWins);
            dst.Add(ref SyncPvpDefeats);
            dst.Add(ref SyncPvpLeaves);

            dst.Add(ref AsyncPvpWins);
            dst.Add(ref AsyncPvpDefeats);

            dst.Add(ref PveWins);
            dst.Add(ref PveDefeats);

            dst.Add(ref FriendsCount);
            dst.Add(ref Rating);
            dst.Add(ref TimeOnline);
            dst.Add(ref HeroesCount);
            dst.Add(ref RunesCount);

            dst.Add(ref KillsCount);
            dst.Add(ref DeathsCount);
            dst.Add(ref AssistsCount);

            dst.Add(ref RoshanKillCount);
            dst.Add(ref DoubleKillCount);
            dst.Add(ref TripleKillCount);
            dst.Add(ref MaxKillingSpree);

            dst.Add(ref ExperienceSiege);
            dst.Add(ref ExperienceDefense);
            dst.Add(ref ExperienceJungle);
            dst.Add(ref ExperienceRoshan);

            dst.Add(ref Kda);

            dst.Add(ref MvpWinCount);
            dst.Add(ref MvpDefeatCount);

            dst.Add(ref SpiderKillCount);
            dst.Add(ref MaxBattleKills);
            dst.Add(ref MaxWinStreakCount);
            dst.Add(ref TowersKillCount);

            // Both enums travel as single bytes, and both are written before either is converted
            // back. The casts to the enum types run only when reading.
            var accountType = (byte)AccountType;
            dst.Add(ref accountType);

            var friendStatus = (byte)FriendStatus;
            dst.Add(ref friendStatus);

            if (dst.isReader())
            {
                AccountType = (CommonData.AccountType)accountType;
                FriendStatus = (FriendRequestStatus)friendStatus;
            }
            return true;
        }
    }
}
