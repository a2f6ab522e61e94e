namespace Client.CoreLoop
{
    /// <summary>
    /// Реализовать этот интерфейс, если работа ведется с состоянием поиска игры.
    /// 
    /// Уведомление об окончании поиска игры
    /// </summary>
    public interface IGameSearchDelegate
    {
        /// <summary>
        /// Both flags are passed so the receiver can decide whether the party screen follows the
        /// stop.
        /// </summary>
        void OnGameSearchStop(bool shouldShowPartyScreen, bool isPlayerInParty);
    }
}
