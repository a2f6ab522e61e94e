/*
 * Links the player's account to Facebook, Game Center and Google Play, and restores accounts or
 * logs in through whichever vendor network the device offers. Each network keeps a small state
 * value that records what should happen when its next authentication callback arrives. The wrapper
 * callbacks read that state, reset it to Idle, and then post bind, unbind or restore JSON to the
 * auth server. A bind response either reports success, with a reload when the account key changes,
 * or starts a merge query over the meta connection; the merge query shows an account-choice
 * window, and choosing the saved account re-sends the bind with overwrite set. Per-network
 * readiness flags raise OnReady once all three have reported, and failures go through onError,
 * which shows an alert unless the last bind was silent.
 */
using Client.Auth;
using Client.CoreLoop;
using Client.UI;
using HttpClient;
using Shared.Protocol;
using Facebook.Unity;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Client.Social
{
    /// <summary>
    /// Implements the wrapper, network and UI delegate interfaces so that Facebook, Game Center,
    /// Google Play, rate-us and the account-choice window all call back into this one object.
    /// </summary>
    public class SocialNetworks: IFacebookWrapper,
                           IFacebookWrapperDelegate,
                           Meta.Client.Network.INetworkResponseListener,
                           IGUIChoosePlayerAccountControllerDelegate,
                           GameCenter4U.IGameCenter4UDelegate,
                           IRateUsWrapperDelegate,
                           IGooglePlayWrapperDelegate
    {
        /// <summary>
        /// Receives bind and restore failures and every player-info change produced by bind, unbind
        /// and restore responses.
        /// </summary>
        private ISocialNetworksDelegate _delegate;

        /// <summary>
        /// Source of the current account key, cached PlayerInfo and profile data sent in requests
        /// and shown in the merge window.
        /// </summary>
        private PlayerDataV2 playerData;
        private Services.Statistic.IStatisticProvider statistics;
        /// <summary>
        /// Also returned as the events provider by GetFacebookEventsProvider.
        /// </summary>
        private FacebookWrapper facebook;
		private GooglePlayWrapper googlePlay;
        private RateUsWrapper rateUs;
        private StoreWrapper storeWrapper;

        /// <summary>
        /// Changed only through the logging facebookState property, except where
        /// ShouldConnectFacebookAfterTimeout reads the field directly.
        /// </summary>
        private FacebookState _facebookState = FacebookState.Idle;
        /// <summary>
        /// Set by silent binds; onError clears it after suppressing one alert, and a successful
        /// bind response clears it as well.
        /// </summary>
        private bool dontShowNextErrorToUser = false;

        private GameCenterState _gameCenterState = GameCenterState.Idle;
        /// <summary>
        /// A single slot shared by Game Center and Google Play logins; it is set when a login
        /// starts and invoked when the matching authentication callback completes or when the meta
        /// connection drops.
        /// </summary>
        private System.Action<LoginResult> loginCallback;

        /// <summary>
        /// Starts as an empty delegate so checkReady can invoke it with no subscribers.
        /// </summary>
        public System.Action OnReady = delegate {};
        private GooglePlayState _googlePlayState = GooglePlayState.Idle;

        private enum FacebookState
        {
            Idle,
            BindRequestShouldStart,
            /// <summary>
            /// Set by OnMetaDisconnected when a Facebook bind was pending. OnAuthorizationComplete
            /// acts only on BindRequestShouldStart, so it ignores results that arrive while the
            /// state holds this value.
            /// </summary>
            ShouldBindAfterMetaTimeout,
        }

        private enum GameCenterState
        {
            Idle,
            BindRequestShouldStart,
            LoginRequestStarted,
        }

        private enum GooglePlayState
        {
            Idle,
            BindRequestShouldStart,
            /// <summary>
            /// Set only from OnChooseSavedAccount. OnServerAuthTokenReceived then re-sends the
            /// Google Play bind with overwrite true.
            /// </summary>
            BindOverwriteRequestShouldStart,
            RestoreRequestShouldStart,
            LoginRequestStarted,
        }

        /// <summary>
        /// onError uses the command to decide whether closing the error also reports OnBindFailed;
        /// only Bind does.
        /// </summary>
        private enum SocialNetworkCommand
        {
            Bind,
            Unbind,
            Restore
        }

        /// <summary>
        /// Creates the wrappers but starts no authentication; call Init afterwards.
        /// GameCenter4U.Delegate is a static assignment, so the most recently constructed instance
        /// receives Game Center callbacks.
        /// </summary>
        public SocialNetworks(ISocialNetworksDelegate theDelegate, Services.Statistic.IStatisticProvider statistics, PlayerDataV2 playerData, UISystem.IDelayedWindowQueueController delayedWindowQueue)
        {
            _delegate = theDelegate;
            this.playerData = playerData;
            this.statistics = statistics;

            GameConfig conf = GameConfig.GetInstance();

            storeWrapper = new StoreWrapper(conf.appstoreAppID.Data, conf.googleStoreAppID.Data);
            facebook = new FacebookWrapper(this, playerData, delayedWindowQueue);
			GameCenter4U.Delegate = this;
            googlePlay = new GooglePlayWrapper(this, playerData.playerDataLegacy);
            rateUs = new RateUsWrapper(this, playerData.playerDataLegacy, delayedWindowQueue);
        }

        /// <summary>
        /// Backing delegate for OnInviteCompleted. It starts as an empty lambda so OnInviteComplete
        /// can invoke it with no subscribers.
        /// </summary>
        private System.Action _onInviteCompleted = () => {};
        public event System.Action OnInviteCompleted
        {
            add
            {
                // Removing the handler before adding it keeps one subscription per handler, even
                // when the same handler is added twice.
                _onInviteCompleted -= value;
                _onInviteCompleted += value;
            }
            remove
            {
                _onInviteCompleted -= value;
            }
        }

        /// <summary>
        /// Starts each network that has not yet reported ready. Readiness arrives later through the
        /// wrappers' callbacks. The final checkReady raises OnReady only on a false-to-true change,
        /// so calling Init again after readiness does not raise it a second time.
        /// </summary>
        public void Init()
        {
            if ( !googlePlayReady)
            {
                googlePlay.Init();
            }

            if (!facebookReady)
            {
                facebook.Init();
            }

            if (!gameCenterReady)
            {
                GameCenter4U.Authenticate(false);
            }

            checkReady();
        }

        /// <summary>
        /// A pending Facebook bind is kept as ShouldBindAfterMetaTimeout so the caller can retry it
        /// later. Any other Facebook state, including an earlier ShouldBindAfterMetaTimeout,
        /// returns to Idle.
        /// </summary>
        public void OnMetaDisconnected()
        {
            if ( facebookState == FacebookState.BindRequestShouldStart )
            {
                facebookState = FacebookState.ShouldBindAfterMetaTimeout;
            }
            else
            {
                facebookState = FacebookState.Idle;
            }

            // A pending vendor login receives Cancelled at this point. Both vendor states then
            // return to Idle, so later authentication callbacks only update readiness.
            if ( googlePlayState == GooglePlayState.LoginRequestStarted ||
                 gameCenterState == GameCenterState.LoginRequestStarted)
            {
                loginCallback( LoginResult.Cancelled );
            }

            googlePlayState = GooglePlayState.Idle;
            gameCenterState = GameCenterState.Idle;
        }

        /// <summary>
        /// Game Center is checked first, so it wins when both networks report available. None means
        /// neither is available, and every vendor dispatch below then takes its default branch.
        /// </summary>
        public SocialNetworkPlatform VendorSocialNetworkType
        {
            get
            {
                if (IsGameCenterAvailable)
                {
                    return SocialNetworkPlatform.GameCenter;
                }
                if (IsGooglePlayAvailable)
                {
                    return SocialNetworkPlatform.GooglePlay;
                }

                return SocialNetworkPlatform.None;
            }
        }

        public bool IsVendorSocialNetworkAvailable
        {
            get { return VendorSocialNetworkType != SocialNetworkPlatform.None; }
        }

        /// <summary>
        /// For Google Play this returns true whether or not the player is signed in, unlike
        /// IsVendorSocialNetworkAuthenticated, which asks the Google Play wrapper.
        /// </summary>
        public bool CheckSocialVendorAccount()
        {
            switch (VendorSocialNetworkType)
            {
                case SocialNetworkPlatform.GameCenter:
                    return IsGameCenterAuthenticated;
                case SocialNetworkPlatform.GooglePlay:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The ID currently signed in on the device for the vendor network, or null when there is
        /// none.
        /// </summary>
        public string VendorSocialNetworkID
        {
            get
            {
                switch (VendorSocialNetworkType)
                {
                    case SocialNetworkPlatform.GameCenter:
                        return GameCenterID;
                    case SocialNetworkPlatform.GooglePlay:
                        return GooglePlayID;
                    default:
                        return null;
                }
            }
        }
        
        /// <summary>
        /// Reads the ID stored in the given PlayerInfo, not the device's signed-in ID, for the
        /// active vendor network. Returns null when there is none.
        /// </summary>
        public string PlayerInfoSocialNetworkID( Client.Auth.PlayerInfo playerInfo)
        {
            switch (VendorSocialNetworkType)
            {
                case SocialNetworkPlatform.GameCenter:
                    return playerInfo.GameCenterID;
                case SocialNetworkPlatform.GooglePlay:
                    return playerInfo.GooglePlayID;
                default:
                    return null;
            }
        }

        public bool IsVendorSocialNetworkAuthenticated
        {
            get
            {
                switch (VendorSocialNetworkType)
                {
                    case SocialNetworkPlatform.GameCenter:
                        return IsGameCenterAuthenticated;
                    case SocialNetworkPlatform.GooglePlay:
                        return IsGooglePlayAuthenticated;
                    default:
                        return false;
                }
            }
        }

        public bool IsVendorSocialNetworkConnected(PlayerInfo playerInfo)
        {
            switch (VendorSocialNetworkType)
            {
                case SocialNetworkPlatform.GameCenter:
                    return playerInfo.IsGameCenterConnected;
                case SocialNetworkPlatform.GooglePlay:
                    return playerInfo.IsGooglePlayConnected;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Compares the device's signed-in vendor ID with the one stored in playerInfo. Returns
        /// false when no vendor network exists.
        /// </summary>
        public bool IsVendorSocialNetworkCorrectUser(PlayerInfo playerInfo)
        {
            switch (VendorSocialNetworkType)
            {
                case SocialNetworkPlatform.GameCenter:
                    return GameCenterID == playerInfo.GameCenterID;
                case SocialNetworkPlatform.GooglePlay:
                    return GooglePlayID == playerInfo.GooglePlayID;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Game Center restores immediately from the cached identity fields, while Google Play
        /// first authenticates. With no vendor network there is no default branch, so nothing is
        /// sent and the delegate gets no callback.
        /// </summary>
        public void RestoreAccount()
        {
            switch (VendorSocialNetworkType)
            {
                case SocialNetworkPlatform.GameCenter:
                    RestoreGameCenterAccount();
                    break;
                case SocialNetworkPlatform.GooglePlay:
                    RestoreGooglePlayAccount();
                    break;
            }
        }

        /// <summary>
        /// With no vendor network the delegate gets OnBindFailed straight away and no alert is
        /// shown.
        /// </summary>
        public void BindVendorSocialNetwork(bool silent)
        {
            switch (VendorSocialNetworkType)
            {
                case SocialNetworkPlatform.GameCenter:
                    BindGameCenter(silent);
                    break;
                case SocialNetworkPlatform.GooglePlay:
                    BindGooglePlay(silent);
                    break;
                default:
                    _delegate.OnBindFailed();
                    break;
            }
        }

        /// <summary>
        /// Reports Disabled right away when the device has no vendor network.
        /// </summary>
        public void VendorSocialNetworkLogin(System.Action<LoginResult> callback)
        {
            switch (VendorSocialNetworkType)
            {
                case SocialNetworkPlatform.GameCenter:
                    GameCenterLogin( callback );
                    break;
                case SocialNetworkPlatform.GooglePlay:
                    GooglePlayLogin( callback );
                    break;
                default:
                    callback( LoginResult.Disabled );
                    break;
            }
        }

        #region GameCenter

        /// <summary>
        /// The state is set before Authenticate because OnGameCenterAuthenticationInfoAvailable
        /// decides from it whether to bind. There is no Idle check, so this replaces any pending
        /// Game Center login state.
        /// </summary>
        public void BindGameCenter(bool silent = false)
        {
            gameCenterState = GameCenterState.BindRequestShouldStart;
            dontShowNextErrorToUser = silent;
            GameCenter4U.Authenticate(true);
        }

        /// <summary>
        /// Only one Game Center operation may be pending. When the state is not Idle the caller
        /// gets Cancelled at once and the pending operation is left alone.
        /// </summary>
        public void GameCenterLogin(System.Action<LoginResult> callback)
        {
            if (gameCenterState == GameCenterState.Idle)
            {
                gameCenterState = GameCenterState.LoginRequestStarted;
                loginCallback = callback;
                GameCenter4U.Authenticate(true);
            }
            else
            {
                callback( LoginResult.Cancelled );
            }
        }

        public string GameCenterID
        {
            get
            {
                return GameCenter4U.Player.PlayerID;
            }
        }

        public bool IsGameCenterAuthenticated
        {
            get { return GameCenter4U.IsAuthenticated; }
        }

        public bool IsGameCenterAvailable
        {
            get { return GameCenter4U.IsAvailable; }
        }

        /// <summary>
        /// Sends the restore using the identity-verification fields cached on GameCenter4U.Player,
        /// without re-authenticating. The nested "data" layout matches the one used for Game Center
        /// binds.
        /// </summary>
        public void RestoreGameCenterAccount()
        {
            restoreRequest(SocialNetworkPlatform.GameCenter,
                new Dictionary<string, object>()
                    {
                        {
                            "data", new Dictionary<string, object>()
                            {
                                {"publicKeyUrl", GameCenter4U.Player.PublicKeyURL},
                                {"signature", GameCenter4U.Player.Signature},
                                {"timestamp", GameCenter4U.Player.Timestamp},
                                {"salt", GameCenter4U.Player.Salt},
                                {"pid", GameCenter4U.Player.PlayerID}
                            }
                        }
                    });
        }

        /// <summary>
        /// Every transition is logged with its old and new value; OnChooseSavedAccount is the only
        /// place that writes a state's backing field directly.
        /// </summary>
        private GameCenterState gameCenterState
        {
            get { return _gameCenterState; }
            set
            {
                Log.i( "GameCenterState {0} -> {1}", _gameCenterState, value );
                _gameCenterState = value;
            }
        }

        /// <summary>
        /// Marks Game Center ready whatever the status, then acts on the pending state. With an
        /// Idle state the callback only updates readiness.
        /// </summary>
        void GameCenter4U.IGameCenter4UDelegate.OnGameCenterAuthenticationInfoAvailable(GameCenter4U.PlayerInfo info, GameCenter4U.AuthenticationCode statusCode, string error)
        {
            Log.i("Game Center info available: {0} statusCode: {1} error: {2}", info, statusCode, error);
            gameCenterReady = true;
            checkReady();

            if (gameCenterState == GameCenterState.BindRequestShouldStart)
            {
                // The state is reset before the bind is sent, so a repeated callback does not send
                // a second bind.
                gameCenterState = GameCenterState.Idle;
                if (statusCode == GameCenter4U.AuthenticationCode.GameCenter4USuccess)
                {
                    bindRequest(SocialNetworkPlatform.GameCenter,
                        new Dictionary<string, object>()
                            {
                                {
                                    "data", new Dictionary<string, object>()
                                    {
                                        {"publicKeyUrl", info.PublicKeyURL},
                                        {"signature", info.Signature},
                                        {"timestamp", info.Timestamp},
                                        {"salt", info.Salt},
                                        {"pid", info.PlayerID}
                                    }
                                }
                            }, playerData.playerDataLegacy.PlayerInfo.Get().AccountKey);
                }
                else if (statusCode == GameCenter4U.AuthenticationCode.GameCenter4UDisabled)
                {
                    onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(SocialNetworkPlatform.GameCenter), I2.Loc.ScriptLocalization.Get("social_networks/gamecenter_disabled_text"));
                }
                else if (statusCode == GameCenter4U.AuthenticationCode.GameCenter4UCancelled)
                {
                    // A cancelled prompt reports the bind failure without an alert, so the silent
                    // flag stays set until the next onError.
                    _delegate.OnBindFailed();
                }
                else
                {
                    // An unrecognised status gives, for example, the generic error text followed
                    // by a new line and "Status code: " with the enum name.
                    onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(SocialNetworkPlatform.GameCenter), I2.Loc.ScriptLocalization.errors.unexpected_error_text + "\nStatus code: " + statusCode);
                }
            }
            else if ( gameCenterState == GameCenterState.LoginRequestStarted )
            {
                // Any status other than success or disabled is reported to the login as Cancelled.
                // The callback slot is cleared afterwards.
                gameCenterState = GameCenterState.Idle;
                LoginResult result;
                if ( statusCode == GameCenter4U.AuthenticationCode.GameCenter4USuccess )
                {
                    result = LoginResult.Success;
                }
                else if (statusCode == GameCenter4U.AuthenticationCode.GameCenter4UDisabled)
                {
                    result = LoginResult.Disabled;
                }
                else
                {
                    result = LoginResult.Cancelled;
                }
                loginCallback( result );
                loginCallback = null;
            }
        }

        #endregion

        #region Facebook

        /// <summary>
        /// Lets the caller see that a Facebook bind was interrupted by a meta disconnect and can be
        /// started again through BindFacebook.
        /// </summary>
        public bool ShouldConnectFacebookAfterTimeout
        {
            get { return _facebookState == FacebookState.ShouldBindAfterMetaTimeout;}
        }
        
        /// <summary>
        /// The bind itself is sent from OnAuthorizationComplete once the Facebook login returns an
        /// access token.
        /// </summary>
        public void BindFacebook()
        {
            facebookState = FacebookState.BindRequestShouldStart;
            facebook.FacebookLogin();
        }

        /// <summary>
        /// Asks for confirmation first; cancelling does nothing. On confirmation the local Facebook
        /// session is logged out before the unbind is posted, so the logout happens whatever the
        /// server later answers.
        /// </summary>
        public void UnbindFacebook()
        {
            WidgetAlertPopupController alert = WidgetAlertPopupController.CreateErrorAlert(
                message: StringUtil.SafeFormat(Constants.GetLocalizedAlertMessage("social_networks/disconnect_confirmation_alert_text"), SocialNetworkPlatform.Facebook), 
                title: disconnectAlertTitle(SocialNetworkPlatform.Facebook),
                okButtonText: I2.Loc.ScriptLocalization.common.confirm_button_text, 
                cancelButtonText: I2.Loc.ScriptLocalization.common.cancel_button_text, 
                okHandler:  delegate {
                                    facebook.FacebookLogout();
                                    unbindRequest(SocialNetworkPlatform.Facebook);
                            });
            UISystem.WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.System);
        }

        /// <summary>
        /// Records the popup showing in legacy player data before the wrapper displays it.
        /// </summary>
        public void ShowFacebookConnectPopup( bool isFirstRequest )
        {
            playerData.playerDataLegacy.HandleFirstFBRequestShow();
			facebook.ShowFacebookConnectPopup( isFirstRequest );
        }

        /// <summary>
        /// Opens the invite statistics here; OnInviteComplete closes them.
        /// </summary>
        public void InviteFacebookFriends()
        {
            statistics.Facebook.BeginFriendsInvite();
            facebook.InviteFacebookFriends();
        }

        private FacebookState facebookState
        {
            get { return _facebookState; }
            set
            {
                Log.i("FacebookState {0} -> {1}", _facebookState, value);
                _facebookState = value;
            }
        }

        public IFacebookEventsProvider GetFacebookEventsProvider()
        {
            return facebook;
        }

        /// <summary>
        /// For an account already connected to Facebook, the rewards check runs as soon as the SDK
        /// finishes initialising.
        /// </summary>
        void IFacebookWrapperDelegate.OnInitComplete()
        {
            facebookReady = true;
            if (playerData.playerDataLegacy.PlayerInfo.Get().IsFacebookConnected)
            {
                facebook.CheckRewards();
            }

            checkReady();
        }

        /// <summary>
        /// Acts only when a bind was requested through BindFacebook or the connect popup. Other
        /// authorization results are logged and ignored.
        /// </summary>
        void IFacebookWrapperDelegate.OnAuthorizationComplete(ILoginResult result)
        {
            Log.d("OnAuthorizationComplete");
            if (facebookState == FacebookState.BindRequestShouldStart)
            {
                facebookState = FacebookState.Idle;
                // A token is sent as {"data":{"token":...}} together with the current account key;
                // bindRequest adds the platform prefix.
                if (result.AccessToken != null)
                {
                    var accessToken = result.AccessToken;
                    bindRequest(SocialNetworkPlatform.Facebook,
                        new Dictionary<string, object>()
                            {
                                {
                                    "data", new Dictionary<string, object>()
                                    {
                                        {"token", accessToken.TokenString}
                                    }
                                }
                            },
                        playerData.playerDataLegacy.PlayerInfo.Get().AccountKey);
                }
                else
                {
                    // An error string leads to an alert through onError. A plain cancellation
                    // without an error is only logged, and no failure reaches the delegate.
                    if (result.Error != null)
                    {
                        onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(SocialNetworkPlatform.Facebook), result.Error);
                    }
                    Log.e("Facebook authorization error = {0} cancelled = {1}", result.Error, result.Cancelled);
                }
            }
        }

        void IFacebookWrapperDelegate.OnInviteComplete(int friendsCount, bool cancelled, string error)
        {
            // The invite counts as successful when it was not cancelled; the error string and
            // friend count are passed on unchanged.
            statistics.Facebook.EndFriendsInvite(!cancelled, error, friendsCount);
            _onInviteCompleted();
        }

        void IFacebookWrapperDelegate.OnRewardsComplete(string email, string id, bool success)
        {
            statistics.Facebook.EndConnect(success, email, id);
        }

        /// <summary>
        /// Accepting the connect popup starts the same bind flow as BindFacebook.
        /// </summary>
        void IFacebookWrapperDelegate.OnFacebookPopupAccept()
        {
            BindFacebook();
        }

        void IFacebookWrapperDelegate.OnFacebookPopupShow(int count)
        {
            statistics.Facebook.BeginConnect(count);
        }

        #endregion

        #region GooglePlay

        private GooglePlayState googlePlayState
        {
            get { return _googlePlayState; }
            set
            {
                Log.i( "GooglePlayState {0} -> {1}", _googlePlayState, value );
                _googlePlayState = value;
            }
        }

        public bool IsGooglePlayAvailable
        {
            get { return googlePlay.IsSupported; }
        }

        public bool IsGooglePlayAuthenticated
        {
            get { return googlePlay.IsAuthenticated; }
        }

        public string GooglePlayID 
        {
            get { return googlePlay.PlayerID; }
        }

		/// <summary>
		/// The server auth token, not this call, triggers the bind; it arrives through
		/// OnServerAuthTokenReceived with the state set here.
		/// </summary>
		public void BindGooglePlay(bool silent = false)
		{
            dontShowNextErrorToUser = silent;
            googlePlayState = GooglePlayState.BindRequestShouldStart;
            googlePlay.Authenticate( userInitiated: false, ask: true );
		}

        /// <summary>
        /// Same confirmation flow as UnbindFacebook, but no local sign-out is done; only the server
        /// unbind is posted.
        /// </summary>
        public void UnbindGooglePlay()
        {
            WidgetAlertPopupController alert = WidgetAlertPopupController.CreateErrorAlert(
                message: StringUtil.SafeFormat(Constants.GetLocalizedAlertMessage("social_networks/disconnect_confirmation_alert_text"), SocialNetworkPlatform.GooglePlay), 
                title: disconnectAlertTitle(SocialNetworkPlatform.GooglePlay),
                okButtonText: I2.Loc.ScriptLocalization.common.confirm_button_text, 
                cancelButtonText: I2.Loc.ScriptLocalization.common.cancel_button_text, 
                okHandler:  delegate {
                                    unbindRequest(SocialNetworkPlatform.GooglePlay);
                            });
            UISystem.WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.System);
        }

        /// <summary>
        /// Unlike Game Center, a Google Play restore needs a fresh server token, so it
        /// authenticates first and the restore is sent from OnServerAuthTokenReceived.
        /// </summary>
        public void RestoreGooglePlayAccount()
		{
            googlePlayState = GooglePlayState.RestoreRequestShouldStart;
			googlePlay.Authenticate( userInitiated: false, ask: true );
		}

		/// <summary>
		/// Only one Google Play operation may be pending. When the state is not Idle the caller
		/// gets Cancelled at once.
		/// </summary>
		public void GooglePlayLogin(System.Action<LoginResult> callback)
		{
			if (googlePlayState == GooglePlayState.Idle)
            {
                googlePlayState = GooglePlayState.LoginRequestStarted;
                loginCallback = callback;
                googlePlay.Authenticate( userInitiated: false, ask: true );
            }
            else
            {
                callback( LoginResult.Cancelled );
            }
		}

        /// <summary>
        /// The success flag is ignored; the first callback of any outcome marks Google Play ready,
        /// and later callbacks change nothing.
        /// </summary>
        void IGooglePlayWrapperDelegate.OnAuthorizationComplete(bool success)
        {
            if (!googlePlayReady)
            {
                googlePlayReady = true;
                checkReady();
            }
        }

        /// <summary>
        /// Dispatches on the pending operation; with an Idle state the token is dropped.
        /// </summary>
        void IGooglePlayWrapperDelegate.OnServerAuthTokenReceived( string token, string error )
        {
            switch ( googlePlayState )
            {
                case GooglePlayState.BindRequestShouldStart:
                case GooglePlayState.BindOverwriteRequestShouldStart:
                    // The overwrite flag must be read before the state is reset to Idle, otherwise
                    // it would be lost.
                    bool overwrite = googlePlayState == GooglePlayState.BindOverwriteRequestShouldStart;
                    googlePlayState = GooglePlayState.Idle;
                    if (!string.IsNullOrEmpty(token))
                    {
                        bindRequest(SocialNetworkPlatform.GooglePlay,
                            new Dictionary<string, object>()
                                {
                                    {
                                        "data", new Dictionary<string, object>()
                                        {
                                            {"token", token}
                                        }
                                    }
                                },
                            playerData.playerDataLegacy.PlayerInfo.Get().AccountKey, overwrite);
                    }
                    else
                    {
                        // onError substitutes the generic error text when the error string is null
                        // or empty.
                        onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(SocialNetworkPlatform.GooglePlay), error);
                    }
                    break;
                case GooglePlayState.RestoreRequestShouldStart:
                    googlePlayState = GooglePlayState.Idle;
                    if (!string.IsNullOrEmpty(token))
                    {
                        restoreRequest(SocialNetworkPlatform.GooglePlay,
                            new Dictionary<string, object>()
                                {
                                    {
                                        "data", new Dictionary<string, object>()
                                        {
                                            {"token", token}
                                        }
                                    }
                                });
                    }
                    else
                    {
                        // A restore without a token skips the server and reports UnknownError
                        // directly.
                        _delegate.OnRestoreFailed( RestoreFailureReason.UnknownError );
                    }
                    break;
                case GooglePlayState.LoginRequestStarted:
                    googlePlayState = GooglePlayState.Idle;
                    // Only a null token counts as a cancelled login; an empty string still counts
                    // as Success, unlike the bind and restore branches, which use IsNullOrEmpty.
                    LoginResult result = token != null ? LoginResult.Success : LoginResult.Cancelled;
                    loginCallback( result );
                    loginCallback = null;
                    break;
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// The three per-network flags are only ever set to true, so ready never returns to false
        /// once reached.
        /// </summary>
        private bool ready;
        private bool facebookReady;
        private bool gameCenterReady;
        private bool googlePlayReady;

        public bool Ready { get { return ready; } }

        /// <summary>
        /// OnReady is raised only on the false-to-true change, so it fires at most once per
        /// instance.
        /// </summary>
        private void checkReady()
        {
            bool prevReady = ready;
            ready = facebookReady && gameCenterReady && googlePlayReady;
            if (ready && ready != prevReady)
            {
                OnReady();
            }
        }

        /// <summary>
        /// Adds the prefix to socialData next to its own "data" entry, then nests it. For a
        /// Facebook token the body is
        /// {"accountKey":k,"data":{"data":{"token":t},"snPrefix":"fb"},"overwrite":false}. The
        /// platform is captured so onBindResponse can word its alerts.
        /// </summary>
        private void bindRequest(SocialNetworkPlatform platform, Dictionary<string, object> socialData, string accountKey, bool overwrite = false)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("accountKey", accountKey);
            socialData.Add("snPrefix", prefixForPlatform(platform));
            parameters.Add("data", socialData);
            parameters.Add("overwrite", overwrite);

            var url = RequestBase.concatUrl(GameConfig.GetInstance().authServerAddress.Data, "bind");
            HttpClient.HttpClient.Instance.sendPOSTJson(url, Facebook.MiniJSON.Json.Serialize(parameters),
                response => onBindResponse(platform, response));
        }

        /// <summary>
        /// The unbind body is flat, for example {"accountKey":k,"snPrefix":"gp"}. The account key
        /// comes from the cached PlayerInfo at send time.
        /// </summary>
        private void unbindRequest(SocialNetworkPlatform platform)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("accountKey", playerData.playerDataLegacy.PlayerInfo.Get().AccountKey);
            parameters.Add("snPrefix", prefixForPlatform(platform));

            var url = RequestBase.concatUrl(GameConfig.GetInstance().authServerAddress.Data, "unbind");
            HttpClient.HttpClient.Instance.sendPOSTJson(url, Facebook.MiniJSON.Json.Serialize(parameters),
                response => onUnbindResponse(platform, response));
        }

        /// <summary>
        /// Asks the meta server for the data of the account found by the bind, using the string the
        /// bind response returned. It then shows the current and the found account side by side.
        /// The request stays null when meta is not connected, or when SendQuery returns null, and
        /// the player is then told to try again after the battle.
        /// </summary>
        private void mergeRequest(SocialNetworkPlatform platform, string data)
        {
            Meta.Client.Network.ClientMessage request = null;
            if (Network.NetworkLayer.Instance.IsMetaConnected)
            {
                request =
                    Network.NetworkLayer.Instance.MetaNetwork
                            .SendQuery(MetaGame.MetaCommand.Player, (byte)MetaGame.PlayerSubCommand.GetPlayerDataForMerge,
                                        new ObjectValueString(data), this )
                            .ResponseHandler((msg) =>
                            {
                                if (msg.IsOk)
                                {
                                    PlayerDataForMerge response = msg.ResponseData as PlayerDataForMerge;
                                    // Currencies are required because the second account card
                                    // reads its balances from them.
                                    if (response != null && response.currencies != null)
                                    {
                                        Log.i("MERGE SHOULD CONTINUE {0}", response);
                                        var alert =
                                        new GUIChoosePlayerAccountController(this, connectAlertTitle(platform), platform);
                                        alert.SetPlayers(
                                        new GUIChoosePlayerAccountController.PlayerAccountData(
                                                playerData.playerDataLegacy.CommonData.Get().PlayerName,
                                                playerData.playerDataLegacy.CommonData.Get().PlayerLevel,
                                                playerData.playerDataLegacy.CommonData.Get().Balance.UncomBalance,
                                                playerData.playerDataLegacy.CommonData.Get().Balance.HardBalance,
                                                playerData.playerDataLegacy.CommonData.Get().AccountType),
                                        new GUIChoosePlayerAccountController.PlayerAccountData(
                                                response.name,
                                                response.level,
                                                response.currencies.UncomValue,
                                                response.currencies.HardValue,
                                                response.accountType)
                                        );
                                        UISystem.WindowsPool.Instance.ShowWindow(alert,
                                                                                UISystem.Constants.WindowsLayer.System);
                                    }
                                    else
                                    {
                                        Log.e("GetPlayerDataForMerge response {0}", msg.ResponseState);
                                        onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), I2.Loc.ScriptLocalization.errors.unexpected_error_text + "\n" + "Empty data");
                                    }
                                }
                                else
                                {
                                    Log.e("GetPlayerDataForMerge response {0}", msg.ResponseState);
                                    onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), I2.Loc.ScriptLocalization.errors.unexpected_error_text + "\n" + msg.ResponseState);
                                }
                            });
                          }
            if (request == null)
            {
                onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), I2.Loc.ScriptLocalization.Get("social_networks/no_meta_connection_try_after_battle"));
            }
        }

        /// <summary>
        /// A successful body either holds "data", meaning the social account already belongs to
        /// another account and a merge choice is needed, or is itself the bound PlayerInfo.
        /// </summary>
        private void onBindResponse(SocialNetworkPlatform platform, IResponse response)
        {
            Log.i("BIND RESPONSE {0} {1} {2}", platform, response.getContent(), response.getStatusCode());
            string error = null;
            var body = parseResponse(response, out error);
            if (body != null && string.IsNullOrEmpty(error))
            {
                // Clearing the silent flag here makes any error from the merge step show an alert.
                dontShowNextErrorToUser = false;
                if (body.ContainsKey("data"))
                {
                    object playerInfoData;
                    if (body.TryGetValue("data", out playerInfoData) && playerInfoData is string)
                    {
                        mergeRequest(platform, playerInfoData as string);
                    }
                    else
                    {
                        // A "data" value that is not a string reaches onError with null info,
                        // which shows the generic error text.
                        onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), null);
                    }
                }
                else
                {
                    PlayerInfo playerInfo = PlayerInfo.FromDictionary(body);
                    
                    Log.i( "Bind Success PlayerInfo {0}", playerInfo );
                    // A returned account key that differs from the local one means the device now
                    // belongs to another account, so the game must reload.
                    bool needReload = playerInfo.AccountKey != playerData.playerDataLegacy.PlayerInfo.Get().AccountKey;
                    string username = UsernameForPlatform(platform);
                    WidgetAlertPopupController popup;
                    if (!needReload)
                    {
                        popup = WidgetAlertPopupController.CreateSuccessAlert(
                            title: connectAlertTitle(platform),
                            message: StringUtil.SafeFormat(Constants.GetLocalizedAlertMessage("social_networks/connect_success_alert_text"), PlatformName(platform), username));
                        // Without a reload, closing the success popup checks Facebook rewards at
                        // once and hands over the new PlayerInfo.
                        popup.SetCloseCallback(delegate {
                            facebook.NeedsToCheckRewards( checkNow:true );
                            _delegate.OnPlayerInfoChanged( playerInfo, false );
                        });
                    }
                    else
                    {
                        // With a reload, the close buttons are hidden so the reload button is the
                        // only exit. Its handler defers the rewards check and asks the delegate to
                        // reload.
                        popup = WidgetAlertPopupController.CreateSuccessAlert(
                            title: connectAlertTitle(platform),
                            message: StringUtil.SafeFormat(Constants.GetLocalizedAlertMessage("social_networks/connect_success_with_reload_alert_text"), PlatformName(platform), username),
                            okButtonText: I2.Loc.ScriptLocalization.Get("social_networks/reload_button"),
                            okHandler: delegate {
                                facebook.NeedsToCheckRewards( checkNow:false );
                                _delegate.OnPlayerInfoChanged( playerInfo, isNeededToReload: true );
                            });
                        popup.SetHideCloseButtons(hide:true);
                    }
                    UISystem.WindowsPool.Instance.ShowWindow(popup, UISystem.Constants.WindowsLayer.System);
                }
            }
            else
            {
                Log.e("Bind Request error: {0} | code: {1} text: {2}", error, response.getStatusCode(), response.getContent());
                // An error body may carry a numeric "code" that is turned into
                // AuthorizationErrorSubCode. Without one, the sub-code stays SubcodeDoesntExist
                // and the default message shows it.
                if (body != null)
                {
                    AuthorizationErrorSubCode subCode = AuthorizationErrorSubCode.SubcodeDoesntExist;
                    object subCodeObj;
                    if (body.TryGetValue("code", out subCodeObj))
                        subCode = (AuthorizationErrorSubCode)int.Parse(subCodeObj.ToString());

                    switch (subCode)
                    {
                        case AuthorizationErrorSubCode.FacebookAlreadyBinding:
                            // The message names both the platform being bound and the platform
                            // already bound; the two already-binding cases below follow the same
                            // pattern.
                            onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("social_networks/social_network_already_binding_error_text"), PlatformName(platform), PlatformName(SocialNetworkPlatform.Facebook)));
                            break;
                        case AuthorizationErrorSubCode.GameCenterAlreadyBinding:
                            onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("social_networks/social_network_already_binding_error_text"), PlatformName(platform), PlatformName(SocialNetworkPlatform.GameCenter)));
                            break;
						case AuthorizationErrorSubCode.GooglePlayAlreadyBinding:
							onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("social_networks/social_network_already_binding_error_text"), PlatformName(platform), PlatformName(SocialNetworkPlatform.GooglePlay)));
							break;
                        default:
                            onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), string.Format("{0}\nerror subcode: {1}", I2.Loc.ScriptLocalization.errors.unexpected_error_text, subCode));
                            break;
                    }
                }
                else
                {
                    // No body at all, for example empty content or a non-object JSON value, shows
                    // parseResponse's error text.
                    onError(SocialNetworkCommand.Bind, connectFailureAlertTitle(platform), error);
                }
            }
        }

        /// <summary>
        /// Success depends only on the error string; the parsed body is discarded.
        /// </summary>
        private void onUnbindResponse(SocialNetworkPlatform platform, IResponse response)
        {
            Log.d("UNBIND RESPONSE {0}", response);
            string error = response.getError();
            // The out parameter replaces the value read one line earlier; parseResponse starts
            // from getError and sets "no connection" when the content is empty.
            parseResponse(response, out error);
            if (string.IsNullOrEmpty(error))
            {
                // The cached PlayerInfo is edited in place, clearing only the unbound platform's
                // ID, before it is passed to the delegate.
                var playerInfo = playerData.playerDataLegacy.PlayerInfo.Get();
                switch (platform)
                {
                    case SocialNetworkPlatform.Facebook:
                        playerInfo.FacebookID = null;
                        break;
                    case SocialNetworkPlatform.GameCenter:
                        playerInfo.GameCenterID = null;
                        break;
                    case SocialNetworkPlatform.GooglePlay:
                        playerInfo.GooglePlayID = null;
                        break;
                }
                _delegate.OnPlayerInfoChanged(playerInfo, isNeededToReload:false);
            }
            else
            {
                Log.e("Unbind request error: {0} | code: {1}", error, response.getStatusCode());
                onError(SocialNetworkCommand.Unbind, disconnectAlertTitle(platform), error);
            }
        }

        /// <summary>
        /// Unlike bind, the restore body carries no account key; socialData gets the prefix and is
        /// sent as is, for example {"data":{"token":t},"snPrefix":"gp"}.
        /// </summary>
        private void restoreRequest(SocialNetworkPlatform platform, Dictionary<string, object> socialData)
        {
            socialData.Add("snPrefix", prefixForPlatform(platform));

            var url = RequestBase.concatUrl(GameConfig.GetInstance().authServerAddress.Data, "restore");
            HttpClient.HttpClient.Instance.sendPOSTJson(url, Facebook.MiniJSON.Json.Serialize(socialData),
                response => onRestoreResponse(platform, response));
        }

        private void onRestoreResponse(SocialNetworkPlatform platform, IResponse response)
        {
            Log.i("RESTORE RESPONSE {0} | {1} | {2}", response.getContent(), response.getError(), response.getStatusCode());
            // A status code of -1 is reported as a timeout before the body is parsed.
            if (response.getStatusCode() == -1)
            {
                _delegate.OnRestoreFailed(RestoreFailureReason.Timeout);
                return;
            }

            PlayerInfo playerInfo = new PlayerInfo();
            string error = null;
            var body = parseResponse(response, out error);
            bool restored = false;
            if (body != null && string.IsNullOrEmpty(error))
            {
                // A body that parses but yields an invalid PlayerInfo still counts as a failure,
                // and error may then be null when it is logged.
                playerInfo = PlayerInfo.FromDictionary(body);
                if (playerInfo.IsValid)
                {
                    restored = true;
                    _delegate.OnPlayerInfoChanged(playerInfo, isNeededToReload:false);
                }
            }

            if (!restored)
            {
                AuthorizationErrorSubCode subCode = AuthorizationErrorSubCode.SubcodeDoesntExist;
                object subCodeObj;
                if (body != null && body.TryGetValue("code", out subCodeObj))
                    subCode = (AuthorizationErrorSubCode)int.Parse(subCodeObj.ToString());

                // Only the PlayerNotFound subcode maps to AccountDoesntExist. Any other
                // code, or no body at all, is reported as UnknownError.
                RestoreFailureReason reason = subCode == AuthorizationErrorSubCode.PlayerNotFound ?
                                RestoreFailureReason.AccountDoesntExist : RestoreFailureReason.UnknownError;
                Log.e( error );
                _delegate.OnRestoreFailed( reason );
            }
        }

        #endregion

        #region Rate us

        public void ShowRateUsPopup()
        {
            rateUs.ShowRateUsPopup();
        }

        public bool NeedShowRateUsPopup()
        {
            return rateUs.NeedShowRateUsPopup();
        }

        public void OpenStore()
        {
            storeWrapper.OpenStorePage();
        }

        public void OnRateUsPopupShow(int count)
        {
        }

        #endregion
        /// <summary>
        /// error starts as the transport error and is replaced by "no connection" when the content
        /// is empty, or by the parse message when deserialising throws. Content that parses to
        /// something other than a JSON object gives a null body and may leave error null, so
        /// callers check both values.
        /// </summary>
        private Dictionary<string, object> parseResponse(IResponse response, out string error)
        {
            error = response.getError();
            Dictionary<string, object> body = null;
            var messageBody = response.getContent();
            if (string.IsNullOrEmpty(messageBody))
            {
                error = "no connection";
            }
            else
            {
                try
                {
                    // A body and a transport error can both be returned; onBindResponse then
                    // treats the call as failed and still reads "code" from the body.
                    body = Facebook.MiniJSON.Json.Deserialize(messageBody) as Dictionary<string, object>;
                }
                catch (Exception e)
                {
                    error = string.Format("JSON parse error: {0}", e);
                }
            }
            return body;
        }

        /// <summary>
        /// Maps the platform to the short prefix the auth server expects. Any other platform
        /// throws, so bind, unbind and restore support only these three.
        /// </summary>
        private string prefixForPlatform(SocialNetworkPlatform platform)
        {
            switch (platform)
            {
                case SocialNetworkPlatform.Facebook:
                    return "fb";
                case SocialNetworkPlatform.GameCenter:
                    return "gc";
                case SocialNetworkPlatform.GooglePlay:
                    return "gp";
                default:
                    throw new NotImplementedException("Unknown platform " + platform);
            }
        }

        /// <summary>
        /// Bind errors always end with OnBindFailed; Unbind errors only inform the player.
        /// </summary>
        private void onError(SocialNetworkCommand command, string title, string errorInfo)
        {
            Log.d("SocialNetworks.onError {0} {1} {2}", command, title, errorInfo);
            System.Action handleError = delegate {
                if (command == SocialNetworkCommand.Bind)
                {
                    _delegate.OnBindFailed();
                }
            };
            // A silent bind suppresses just this one alert and reports the failure at once, then
            // clears the flag.
            if (dontShowNextErrorToUser)
            {
                handleError();
                dontShowNextErrorToUser = false;
            }
            else
            {
                // A null or empty detail falls back to the generic error text.
                if (string.IsNullOrEmpty(errorInfo))
                {
                    errorInfo = I2.Loc.ScriptLocalization.errors.unexpected_error_text;
                }
                var alert = WidgetAlertPopupController.CreateErrorAlert(
                    title,
                    errorInfo);
                // With an alert, OnBindFailed is deferred until the player closes it.
                alert.SetCloseCallback(delegate {
                    handleError();
                });
                UISystem.WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.System);
            }
        }

        /// <summary>
        /// Prefixes a rich-text sprite tag to the name the wrapper reports, for example
        /// "&lt;sprite=googleplay&gt;" followed by the Google Play username. Other platforms get
        /// the literal "&lt;username&gt;".
        /// </summary>
        public string UsernameForPlatform(SocialNetworkPlatform platform)
        {
            switch (platform)
            {
                case SocialNetworkPlatform.Facebook:
                    return "<sprite=facebook>" + facebook.Username;
                case SocialNetworkPlatform.GameCenter:
                    return "<sprite=gamecenter>" + GameCenter4U.Player.UserName;
				case SocialNetworkPlatform.GooglePlay:
					return "<sprite=googleplay>" + googlePlay.Username;
            }
            return "<username>";
        }

        /// <summary>
        /// Display names used in alert texts and titles; any other platform falls back to the enum
        /// name.
        /// </summary>
        public static string PlatformName(SocialNetworkPlatform platform)
        {
            switch ( platform )
            {
                case SocialNetworkPlatform.Facebook:
                    return "Facebook";
                case SocialNetworkPlatform.GameCenter:
                    return "Game Center";
                case SocialNetworkPlatform.GooglePlay:
                    return "Google Play";
            }
            return platform.ToString();
        }

        /// <summary>
        /// These three title helpers format a localized template with the platform's display name.
        /// </summary>
        private string connectAlertTitle(SocialNetworkPlatform platform)
        {
            return StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("social_networks/connect_alert_title"), PlatformName(platform));
        }

        private string connectFailureAlertTitle(SocialNetworkPlatform platform)
        {
            return StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("social_networks/connect_failure_alert_title"), PlatformName(platform));
        }

        private string disconnectAlertTitle(SocialNetworkPlatform platform)
        {
            return StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("social_networks/disconnect_confirmation_alert_title"), PlatformName(platform));
        }

        /// <summary>
        /// Choosing the saved account re-sends the bind with overwrite true after the choice window
        /// is hidden. Facebook reuses the SDK's current access token and Game Center the cached
        /// identity fields.
        /// </summary>
        void IGUIChoosePlayerAccountControllerDelegate.OnChooseSavedAccount(GUIChoosePlayerAccountController alert)
        {
            UISystem.WindowsPool.Instance.HideWindow(UISystem.Constants.WindowType.ChoosePlayerAccountAlert);
            switch (alert.Platform)
            {
                case SocialNetworkPlatform.Facebook:
                {
                    bindRequest(SocialNetworkPlatform.Facebook,
                         new Dictionary<string, object>()
                        {
                            {
                                "data", new Dictionary<string, object>()
                                {
                                    {"token", AccessToken.CurrentAccessToken.TokenString} 
                                }
                            }
                        },
                    playerData.playerDataLegacy.PlayerInfo.Get().AccountKey, overwrite: true);
                }
                    break;
                case SocialNetworkPlatform.GameCenter:
                {
                    bindRequest(SocialNetworkPlatform.GameCenter,
                        new Dictionary<string, object>()
                            {
                                {
                                    "data", new Dictionary<string, object>()
                                    {
                                        {"publicKeyUrl", GameCenter4U.Player.PublicKeyURL},
                                        {"signature", GameCenter4U.Player.Signature},
                                        {"timestamp", GameCenter4U.Player.Timestamp},
                                        {"salt", GameCenter4U.Player.Salt},
                                        {"pid", GameCenter4U.Player.PlayerID}
                                    }
                                }
                            }, playerData.playerDataLegacy.PlayerInfo.Get().AccountKey,
                        overwrite: true);
                }
                break;
                case SocialNetworkPlatform.GooglePlay:
                {
					// Google Play needs a fresh server token, so the overwrite is only recorded
					// here and OnServerAuthTokenReceived sends it. The backing field is written
					// directly, so this transition is not logged.
					_googlePlayState = GooglePlayState.BindOverwriteRequestShouldStart;
					googlePlay.Authenticate( userInitiated: false, ask: true );
                }
                break;
                default:
                    Log.e("Unsupported platform");
                    break;
            }
        }

        /// <summary>
        /// Declining the merge hides the window and reports the bind as failed without an alert.
        /// </summary>
        void IGUIChoosePlayerAccountControllerDelegate.OnCancel(GUIChoosePlayerAccountController alert)
        {
            UISystem.WindowsPool.Instance.HideWindow(UISystem.Constants.WindowType.ChoosePlayerAccountAlert);
            _delegate.OnBindFailed();
        }

        /// <summary>
        /// Only the Facebook wrapper receives pause notifications.
        /// </summary>
        public void OnApplicationPause(bool isPause)
        {
            facebook.OnApplicationPause(isPause);
        }
	}
}
