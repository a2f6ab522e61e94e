using Client.Auth;

namespace Client.Social
{
    /// <summary>
    /// Основные триггеры, на которые нужно навесить обработчик с отправкой PlayerInfo на сервер.
    /// 
    /// На данный момент определены: 
    /// авторизация игрока через GameCenter, 
    /// при первом входе в предаккаунт на iOS,
    /// авторизация через фейсбук,
    /// прогрузка первой игры из реплея (в первый раз где это происходит)
    /// </summary>
    public interface ISocialNetworksDelegate
    {
        /// <summary>
        /// isNeededToReload tells whether a reload follows the change of player info.
        /// </summary>
        void OnPlayerInfoChanged(PlayerInfo playerInfo, bool isNeededToReload);
        void OnBindFailed();
        void OnRestoreFailed(RestoreFailureReason reason);
    }
}
