namespace Client.Social
{
    /// <summary>
    /// Реализовать этот интерфейс, если работа ведется с GooglePlay.
    /// Данный интерфейс получает результаты запросов к GooglePlay.
    /// </summary>
    public interface IGooglePlayWrapperDelegate
    {
        void OnAuthorizationComplete(bool success);
        void OnServerAuthTokenReceived(string idToken, string error);
    }
}
