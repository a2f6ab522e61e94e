namespace Client.CoreLoop
{
    public interface IFacebookWrapper
    {
        /// <summary>
        /// isFirstRequest tells whether this is the first time the popup is offered.
        /// </summary>
        void ShowFacebookConnectPopup(bool isFirstRequest);

        /// <summary>
        /// Отобразить стандартное диалоговое окно Facebook для приглашения друзей
        /// </summary>
        void InviteFacebookFriends();
    }
}
