using System;
using System.Collections.Generic;
using Client.Core;
using Shared.Protocol;
using Meta;

namespace Client.Core
{
    /// <summary>
    /// Cache and server gateway for player data. TryGet returns null when the player is not found,
    /// while Get delivers data through its callback instead. ForceUpdate ignores cached data and
    /// requests it from the server, and accepts one id or an array of ids. Find accepts either a
    /// nickname or an id. The friendship and party-invite calls take optional callbacks that
    /// receive a MetaGame.Error and also raise the matching ...Done events, so a caller may use
    /// either route. Listeners tied to an object are removed with Unsubscribe. WorldTop and
    /// FriendsTop are refreshed through UpdateWorldTop and announced by WorldTopUpdate and
    /// FriendsTopUpdate. UsersWasUpdated fires once all data compared with the server has been
    /// refreshed.
    /// </summary>
    public interface IUsersStorage
    {
        /// <summary>
        /// Данные текущего игрока
        /// </summary>
        IUserData CurrentUser { get; }

        /// <summary>
        /// Попытаться получить пользователя по его Id. Если не нашли, то вернем NULL.
        /// </summary>
        /// <param name="playerId"></param>
        IUserData TryGet(long playerId);

        /// <summary>
        /// Получить данные об игроке в колбеке.
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="callback"></param>
        void Get(long playerId, Action<IUserData> callback);

        /// <summary>
        /// Принудительное обновление данных об игроке с сервера
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="callback"></param>
        void ForceUpdate(long playerId, Action<IUserData> callback = null);

        /// <summary>
        /// Принудительное обновление данных об игроках с сервера
        /// </summary>
        /// <param name="playerIds"></param>
        /// <param name="callback"></param>
        void ForceUpdate(long[] playerIds, Action<IUserData> callback = null);

        /// <summary>
        /// Найти игрока по нику или по Id на сервере
        /// </summary>
        /// <param name="nickname"></param>
        /// <param name="callback"></param>
        void Find(string nickname, Action<IUserData> callback = null);

        /// <summary>
        /// Отписаться от событий об игроке
        /// </summary>
        /// <param name="listener"></param>
        void Unsubscribe(object listener);

        /// <summary>
        /// Последние игравшие
        /// </summary>
        IEnumerable<IUserData> RecentPlayers { get; }

        /// <summary>
        /// Проверяет данные Player PvP на признаки обновления данных о недавних игроках.
        /// </summary>
        /// <param name="pvpData"></param>
        void CheckForRecentPlayedUpdate(Shared.Protocol.PlayerContext.Common pvpData);

        /// <summary>
        /// Запрос на проверку обновлений для статуса "Недавних игроков"
        /// </summary>
        void UpdateRecentPlayedStatus();

        /// <summary>
        /// Друзья
        /// </summary>
        IEnumerable<IUserData> Friends { get; }

        /// <summary>
        /// Предлагает дружить с игроком с указанным Id
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="callback"></param>
        void OfferFriendship(long playerId, Action<IUserData, MetaGame.Error> callback = null);

        /// <summary>
        /// Подтверждает дружбу с игроком с указанным Id
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="callback"></param>
        void ConfirmFriendship(long playerId, Action<long, MetaGame.Error> callback = null);

        /// <summary>
        /// Отклоняет дружбу с игроком с указанным Id
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="callback"></param>
        void RejectFriendship(long playerId, Action<long, MetaGame.Error> callback = null);

        /// <summary>
        /// Разрушает дружбу с игроком с указанным Id
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="callback"></param>
        void BreakFriendship(long playerId, Action<long, MetaGame.Error> callback = null);

        /// <summary>
        /// Allows you to invite your friend to the game party
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="callback"></param>
        void FriendGroupInvite(long playerId, Action<long, MetaGame.Error> callback = null);

        /// <summary>
        /// Обновляет данные о списке друзей
        /// </summary>
        void UpdateFriends();

        /// <summary>
        /// Сообщение об успешном запросе OfferFriendShip.
        /// Возвращается UserData друга и клиентскую ошибку.
        /// </summary>
        event Action<IUserData, MetaGame.Error> OfferFriendshipDone;

        /// <summary>
        /// Сообщение об успешном запросе FindUser.
        /// Возвращается UserData найденного по нику пользователя.
        /// </summary>
        event Action<IUserData, MetaGame.Error> FindUserDone;

        /// <summary>
        /// Сообщение об успешном запросе ConfirmFriendship.
        /// Возвращается Id друга.
        /// </summary>
        event Action<long, MetaGame.Error> ConfirmFriendshipDone;

        /// <summary>
        /// Сообщение об успешном запросе RejectFriendship.
        /// Возвращается Id друга.
        /// </summary>
        event Action<long, MetaGame.Error> RejectFriendshipDone;

        /// <summary>
        /// Сообщение об успешном запросе BreakFriendship.
        /// Возвращается Id друга.
        /// </summary>
        event Action<long, MetaGame.Error> BreakFriendshipDone;

        /// <summary>
        /// Сообщение об успешном запросе FriendGroupInvite.
        /// Возвращается Id друга.
        /// </summary>
        event Action<long, MetaGame.Error> FriendGroupInviteDone;

        /// <summary>
        /// Топ мира
        /// </summary>
        IEnumerable<IUserData> WorldTop { get; }

        /// <summary>
        /// Топ друзей
        /// </summary>
        IEnumerable<IUserData> FriendsTop { get; }

        /// <summary>
        /// Запросить обновление топа мира
        /// </summary>
        void UpdateWorldTop();

        /// <summary>
        /// Получены обновления топа мира
        /// </summary>
        event Action<IEnumerable<IUserData>> WorldTopUpdate;

        /// <summary>
        /// Получены обновления топа друзей
        /// </summary>
        event Action<IEnumerable<IUserData>> FriendsTopUpdate;

        /// <summary>
        /// Все данные полученные при сравнении с сервером обновлены
        /// </summary>
        event Action UsersWasUpdated;
    }
}
