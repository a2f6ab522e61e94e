/*
 * Provides two IUserData implementations that describe a player to the client. CurrentUserData
 * answers for the local player: id, name, avatar, level and account type come from IPlayerData on
 * every read, season stats and world rank come from a wrapped UserData, and the friend-related
 * values are fixed. UserData is a mutable record filled from another UserData, a PlayerShort or a
 * FriendInfo through UpdateFrom overloads. The CreateFrom factories wrap those overloads, and
 * CreateStubData builds a placeholder from an id alone.
 */
using Shared.CommonData;
using Shared.Leagues;
using Shared.Protocol;

namespace Client.Core
{
    public class CurrentUserData : IUserData
    {
        private readonly IPlayerData playerData;
        private readonly UserData userData;

        public CurrentUserData(IPlayerData playerData, UserData userData)
        {
            this.playerData = playerData;
            this.userData = userData;
        }

        long IUserData.Id { get { return playerData.PlayerID; } }
        /// <summary>
        /// Name, avatar and account type call CommonData.Get() on each read, so later changes to
        /// the player data show up without rebuilding this object.
        /// </summary>
        string IUserData.Name { get { return playerData.CommonData.Get().PlayerName; } }
        short IUserData.AvatarID { get { return playerData.CommonData.Get().PlayerAvatarID; } }
        int IUserData.Level { get { return playerData.PlayerLevel; } }
        /// <summary>
        /// The local player is always reported as not recently played, with no last battle time,
        /// online, and in a confirmed relationship, whatever the real state.
        /// </summary>
        bool IUserData.IsRecentPlayed { get { return false; } }
        int IUserData.LastBattleTime { get { return 0; } }
        FriendOnlineStatus IUserData.OnlineStatus { get { return FriendOnlineStatus.Online; } }
        FriendRequestStatus IUserData.Relationship { get { return FriendRequestStatus.CONFIRMED; } }
        AccountType IUserData.AccountType { get { return playerData.CommonData.Get().AccountType; } }
        ClientPlayerSeasonStats IUserData.SeasonStats { get { return userData.SeasonStats; } }
        long? IUserData.WorldRank { get { return userData.WorldRank; } }
    }

    public class UserData : IUserData
    {
        public long Id;
        public string Name;
        public short AvatarID;
        public int Level;
        public bool IsRecentPlayed;
        public int LastBattleTime;
        public FriendOnlineStatus OnlineStatus;
        public FriendRequestStatus Relationship;
        public AccountType AccountType;
        public ClientPlayerSeasonStats SeasonStats;
        public long? WorldRank;

        long IUserData.Id { get { return Id; } }
        string IUserData.Name { get { return Name; } }
        short IUserData.AvatarID { get { return AvatarID; } }
        int IUserData.Level { get { return Level; } }
        bool IUserData.IsRecentPlayed { get { return IsRecentPlayed; } }
        int IUserData.LastBattleTime { get { return LastBattleTime; } }
        FriendOnlineStatus IUserData.OnlineStatus { get { return OnlineStatus; } }
        FriendRequestStatus IUserData.Relationship { get { return Relationship; } }
        AccountType IUserData.AccountType { get { return AccountType; } }
        ClientPlayerSeasonStats IUserData.SeasonStats { get { return SeasonStats; } }
        long? IUserData.WorldRank { get { return WorldRank; } }

        /// <summary>
        /// Copies identity and social fields but not LastBattleTime, SeasonStats or WorldRank, so
        /// those keep whatever values this instance already held.
        /// </summary>
        public void UpdateFrom(UserData from)
        {
            Id = from.Id;
            Name = from.Name;
            AvatarID = from.AvatarID;
            Level = from.Level;
            IsRecentPlayed = from.IsRecentPlayed;
            OnlineStatus = from.OnlineStatus;
            Relationship = from.Relationship;
            AccountType = from.AccountType;
        }

        /// <summary>
        /// Unlike the UserData overload, this one also copies SeasonStats, but it leaves
        /// IsRecentPlayed, LastBattleTime and WorldRank untouched.
        /// </summary>
        public void UpdateFrom(PlayerShort info)
        {
            Id = info.playerId;
            Name = info.name;
            AvatarID = info.avatarDescId;
            Level = info.level;
            OnlineStatus = info.onlineStatus;
            Relationship = info.relationship;
            AccountType = info.accountType;
            SeasonStats = info.SeasonStats;
        }

        public void UpdateFrom(FriendInfo info)
        {
            // The cast selects the PlayerShort overload, so a FriendInfo fills the same fields.
            // Without the cast, overload resolution would pick this method again and recurse
            // without end.
            UpdateFrom((PlayerShort) info);
        }

        /// <summary>
        /// Because this goes through UpdateFrom, the copy has LastBattleTime 0 and null SeasonStats
        /// and WorldRank, whatever the source holds.
        /// </summary>
        public static UserData CreateFrom(UserData from)
        {
            UserData user = new UserData();
            user.UpdateFrom(from);
            return user;
        }

        public static UserData CreateFrom(PlayerShort info)
        {
            UserData user = new UserData();
            user.UpdateFrom(info);
            return user;
        }

        public static UserData CreateFrom(FriendInfo info)
        {
            UserData user = new UserData();
            user.UpdateFrom(info);
            return user;
        }

        /// <summary>
        /// For example, id 42 gives the name "#Player42", level 1, avatar 0 and a guest account.
        /// SeasonStats and WorldRank stay null.
        /// </summary>
        public static UserData CreateStubData(long id)
        {
            UserData user = new UserData()
            {
                Id = id,
                AvatarID = 0,
                Name = "#Player" + id,
                Relationship = FriendRequestStatus.CONFIRMED,
                OnlineStatus = FriendOnlineStatus.Default,
                IsRecentPlayed = false,
                Level = 1,
                AccountType = AccountType.GUEST
            };
            return user;
        }
    }
}
