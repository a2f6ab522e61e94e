using Client.Core;
using Client.Auth;

namespace Client.CoreLoop
{
    /// <summary>
    /// Реализовать этот интерфейс, если работа ведется с состоянием авторизации.
    /// Данный интерфейс получает результаты авторизации.
    /// </summary>
    public interface IAuthorizationStateDelegate
    {
        /// <summary>
        /// Выполнен вход в игровой аккаунт
        /// </summary>
        /// <param name="address">адрес для подключения</param>
        /// <param name="key">ключ безопасности для подключения</param>
        void LoginComplete(string address, string key, PlayerInfo playerInfo);

        /// <summary>
        /// Успешное завершение регистрации
        /// </summary>
        void RegisterAccountComplete(PlayerInfo playerInfo);

        /// <summary>
        /// Неудачное завершение регистрации
        /// </summary>
        void RegisterAccountFailed();

        /// <summary>
        /// Выполнен выход из игрового аккаунта
        /// </summary>
        void Logout();
    }
}
