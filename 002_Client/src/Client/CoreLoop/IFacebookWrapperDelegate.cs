using Facebook.Unity;
using UnityEngine;

namespace Client.CoreLoop
{
    /// <summary>
    /// Заполняют этот интерфес, если подпитываетесь результатами запросов к Фейсбуку
    /// </summary>
    public interface IFacebookWrapperDelegate
    {
        void OnInitComplete();
        /// <summary>
        /// Receives the Facebook SDK login result unchanged.
        /// </summary>
        void OnAuthorizationComplete(ILoginResult result);
        /// <summary>
        /// friendsCount, cancelled and error together describe the outcome of the invite.
        /// </summary>
        void OnInviteComplete(int friendsCount, bool cancelled, string error);
        void OnRewardsComplete(string email, string id, bool success);

        /// <summary>
        /// Popup окна Фейсбука успешно открылся
        /// </summary>
        /// <param name="count"> сколько было до закрытия</param>
        void OnFacebookPopupShow(int count);
        /// <summary>
        /// Пользователь принял предложение войти в аккаунт Фейсбука
        /// </summary>
        void OnFacebookPopupAccept();
    }
}
