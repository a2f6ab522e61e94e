using Shared.Protocol;
using Shared.CommonData;
using Shared.Leagues;

namespace Client.Core
{
    /// <summary>
    /// Read-only view of a player's profile. LastBattleTime is counted in seconds, and WorldRank
    /// may be null.
    /// </summary>
    public interface IUserData
    {
        /// <summary>
        /// Уникальный Id игрока
        /// </summary>
        long Id { get; }

        /// <summary>
        /// Ник игрока
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Id аватара игрока
        /// </summary>
        short AvatarID { get; }

        /// <summary>
        /// Уровень игрока
        /// </summary>
        int Level { get; }

        /// <summary>
        /// Является ли игрок недавним
        /// </summary>
        bool IsRecentPlayed { get; }

        /// <summary>
        /// ОБратный отсчет до последней игры, в секундах
        /// </summary>
        int LastBattleTime { get; }

        /// <summary>
        /// Статус игрока
        /// </summary>
        FriendOnlineStatus OnlineStatus { get; }

        /// <summary>
        /// Статус дружбы
        /// </summary>
        FriendRequestStatus Relationship { get; }

        /// <summary>
        /// Флаг привилегированного аккаунта
        /// </summary>
        AccountType AccountType { get; }

        /// <summary>
        /// Данные игрока о сезоне
        /// </summary>
        ClientPlayerSeasonStats SeasonStats { get; }

        /// <summary>
        /// Занимаемое игроком место в мировом топе
        /// </summary>
        long? WorldRank { get; }
    }
}
