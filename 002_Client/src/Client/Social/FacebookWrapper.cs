/*
 * Facebook for the social networks, over the Facebook SDK: initializing it, logging the player in
 * (the result goes to the delegate, which binds the account) and out, inviting friends, the popup
 * that asks the player to connect, the check for the reward of connecting, and the app events
 * the statistics send to Facebook.
 */
using System.Collections.Generic;
using Client.CoreLoop;
using Client.UI;
using Facebook.Unity;

namespace Client.Social
{
    public class FacebookWrapper : IFacebookWrapper, IFacebookEventsProvider
    {
        private static readonly string[] READ_PERMISSIONS = { "public_profile", "email", "user_friends" };

        private readonly IFacebookWrapperDelegate _delegate;
        private int _connectPopupShows;
        private bool _rewardsToCheck;

        public FacebookWrapper(IFacebookWrapperDelegate wrapperDelegate, PlayerDataV2 playerData, UISystem.IDelayedWindowQueueController delayedWindowQueue)
        {
            _delegate = wrapperDelegate;
        }

        /// <summary>The signed-in user's id, or null.</summary>
        public string Username
        {
            get { return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.UserId : null; }
        }

        public void Init()
        {
            FB.Init(_delegate.OnInitComplete);
        }

        public void FacebookLogin()
        {
            FB.LogInWithReadPermissions(READ_PERMISSIONS, _delegate.OnAuthorizationComplete);
        }

        public void FacebookLogout()
        {
            FB.LogOut();
        }

        public void InviteFacebookFriends()
        {
            FB.AppRequest(I2.Loc.ScriptLocalization.GetUseKeyIfEmpty("social_networks/facebook_invite_text"), null, null, null, null, null, null,
                result => _delegate.OnInviteComplete(new List<string>(result.To ?? new string[0]).Count, result.Cancelled, result.Error));
        }

        /// <summary>Asks the player to connect Facebook; accepting starts the bind.</summary>
        public void ShowFacebookConnectPopup(bool isFirstRequest)
        {
            _connectPopupShows++;
            var popup = WidgetAlertPopupController.CreateSuccessAlert(
                title: I2.Loc.ScriptLocalization.GetUseKeyIfEmpty("social_networks/facebook_connect_title"),
                message: I2.Loc.ScriptLocalization.GetUseKeyIfEmpty("social_networks/facebook_connect_text"),
                okHandler: _delegate.OnFacebookPopupAccept);
            UISystem.WindowsPool.Instance.ShowWindow(popup, UISystem.Constants.WindowsLayer.System);
            _delegate.OnFacebookPopupShow(_connectPopupShows);
        }

        /// <summary>
        /// Reports whether the signed-in user has earned the reward of connecting.
        /// </summary>
        public void CheckRewards()
        {
            _rewardsToCheck = false;
            AccessToken token = AccessToken.CurrentAccessToken;
            _delegate.OnRewardsComplete(null, token != null ? token.UserId : null, token != null);
        }

        /// <summary>Checks the reward now, or when the application comes back to the front.</summary>
        public void NeedsToCheckRewards(bool checkNow)
        {
            _rewardsToCheck = true;
            if (checkNow)
                CheckRewards();
        }

        public void OnApplicationPause(bool isPause)
        {
            if (!isPause && _rewardsToCheck)
                CheckRewards();
        }

        void IFacebookEventsProvider.LogAppLaunchedEvent() { FB.LogAppEvent("app_launched"); }
        void IFacebookEventsProvider.LogAchievedLevelEvent(int level) { FB.LogAppEvent("achieved_level", level); }
        void IFacebookEventsProvider.LogAddedToCartEvent() { FB.LogAppEvent("added_to_cart"); }
        void IFacebookEventsProvider.LogAddedToWishlistEvent() { FB.LogAppEvent("added_to_wishlist"); }
        void IFacebookEventsProvider.LogCompletedTutorialEvent() { FB.LogAppEvent("completed_tutorial"); }
        void IFacebookEventsProvider.LogPurchasedEvent(float currencyAmount, string currency, string productId)
        {
            FB.LogAppEvent("purchased", currencyAmount, new Dictionary<string, object> { { "currency", currency }, { "content_id", productId } });
        }
        void IFacebookEventsProvider.LogBattle6EndEvent() { FB.LogAppEvent("battle_6_end"); }
        void IFacebookEventsProvider.LogLogin2Event() { FB.LogAppEvent("login_2"); }
    }
}
