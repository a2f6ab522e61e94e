/*
 * Connects the game to the push service. On construction it initialises the service, keeps the
 * first server time delta and picks a platform proxy. On connect it asks for the push player id,
 * tags the build version and schedules a keep-alive tag. A push player id that differs from the
 * stored one is sent to the meta server and stored only when the reply is true. It also reports
 * whether the permission request was shown and whether alerts are on, combined into
 * NotificationsSettingState.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Client.Core;
using Client.Network;
using Meta.Client.Network;
using Shared.Protocol;
using System.Runtime.InteropServices;

namespace Services.PushNotifications
{
	internal sealed class PushNotificationManager: INetworkResponseListener, IPushNotificationManager 
	{
		#region Nested types

		/// <summary>
		/// Platform-specific answers to the two settings queries.
		/// </summary>
		private abstract class PushProxyNative
		{
			#region Abstract methods

			public abstract bool IsPushNotificationsAlertSettingEnabled();
			#endregion

			#region Abstract properties

			public abstract bool RequestWasShown { get; }
			#endregion
		}

		/// <summary>
		/// If the Java object cannot be created, the field stays null and alerts read as disabled.
		/// </summary>
		private sealed class PushProxyAndroid: PushProxyNative
		{
			private readonly UnityEngine.AndroidJavaObject mNativeProxy;
			#region Constructors

			public PushProxyAndroid()
			{
				try
				{
					mNativeProxy = new UnityEngine.AndroidJavaObject("com.my.push.PushProxy");
				}
				catch (Exception e)
				{
					Log.e("Push notifications android proxy initialization failed: " + e.Message);
				}
			}
			#endregion

			#region IPushNotificationsProxy implementation

			public override bool IsPushNotificationsAlertSettingEnabled()
			{
				return mNativeProxy != null && mNativeProxy.Call<bool>("ArePushNotificationsEnabled");
			}

			/// <summary>
			/// Always true, so on this proxy the settings state is never NotRequested.
			/// </summary>
			public override bool RequestWasShown
			{
				get { return true; }
			}
			#endregion
		}
			
		/// <summary>
		/// Reads the request-shown flag from the data holder, which RequestNotifications sets.
		/// </summary>
		private sealed class PushProxyIos: PushProxyNative
		{
			private readonly IPushNotificationDataHolder mPushNotificationDataHolder;
			#region Constructors

			public PushProxyIos(IPushNotificationDataHolder pushNotificationDataHolder)
			{
				mPushNotificationDataHolder = pushNotificationDataHolder;
			}
			#endregion

			[DllImport("__Internal")]
			private static extern bool ArePushNotificationsEnabledNative();

			[DllImport("__Internal")]
			private static extern bool IsPushNotificationsAlertSettingEnabledNative();

			#region IPushNotificationsProxy implementation

			public override bool IsPushNotificationsAlertSettingEnabled()
			{
				return IsPushNotificationsAlertSettingEnabledNative();
			}

			public override bool RequestWasShown
			{
				get { return mPushNotificationDataHolder.PushNotificationRequestWasShown.Get(); }
			}
			#endregion
		}

		/// <summary>
		/// Both queries return false, so in the editor the settings state is always NotRequested.
		/// </summary>
		private sealed class EditorPushProxy: PushProxyNative
		{
			#region IPushNotificationsProxy implementation

			public override bool IsPushNotificationsAlertSettingEnabled()
			{
				Log.i("EditorPushProxy::ArePushNotificationsEnabled call");
				return false;
			}

			public override bool RequestWasShown
			{
				get
				{
					Log.i("EditorPushProxy::RequestWasShown call");
					return false;
				}
			}
			#endregion
		}

		#endregion

		#region Readonly & Static Fields

		private readonly IPushNotificationService mNotificationService;
		private readonly IPushNotificationDataHolder mPushNotificationDataHolder;
		private readonly IPlayerInfo mPlayerInfo;

		/// <summary>
		/// Interval handed to the scheduler, read from OneSignalKeepAliveMessageSendSec.
		/// </summary>
		private readonly int mKeepAliveMessageTimeSend;
		private readonly string mBuildVersion;

		private readonly PushProxyNative mPushProxyNative;

		#endregion

		#region Fields

		/// <summary>
		/// Last id the push service reported; it is copied to the data holder only after the server
		/// confirms it.
		/// </summary>
		private string mPushNotificationPlayerId;
		/// <summary>
		/// Zero until the first server time delta arrives.
		/// </summary>
		private TimeSpan mServerTimeDelta;

		#endregion

		#region Constructors

		public PushNotificationManager(IPushNotificationService pushService,
			GameConfig gameConfig,
			IPushNotificationDataHolder pushNotificationDataHolder,
			IPlayerInfo playerInfo)
		{
			// The asserts report bad settings but do not stop construction.
			DBG.Diagnostics.Assert(gameConfig != null, "Game config not provided");

			var appId = gameConfig.OneSignalApplicationId.Get();
			var googleProjectNumber = gameConfig.GoogleProjectNumber.Get();
			var keepAliveMessageTimeSend = gameConfig.OneSignalKeepAliveMessageSendSec.Get();

			DBG.Diagnostics.Assert(pushService != null, "Push service is not provided");
			DBG.Diagnostics.Assert(!string.IsNullOrEmpty(appId), "Push Notifications: Application id is empty");
			DBG.Diagnostics.Assert(!string.IsNullOrEmpty(googleProjectNumber), "Push Notifications: Google project number is empty");
			DBG.Diagnostics.Assert(keepAliveMessageTimeSend > 0, "Keep alive send message interval is invalid: \"{0}\"", keepAliveMessageTimeSend);
			DBG.Diagnostics.Assert(pushNotificationDataHolder != null, "Push notification data holder not provided");
			DBG.Diagnostics.Assert(playerInfo != null, "Player info is not provided");

			mBuildVersion = gameConfig.BuildVersion.Get();
			mPushNotificationDataHolder = pushNotificationDataHolder;
			mKeepAliveMessageTimeSend = keepAliveMessageTimeSend;
			mPlayerInfo = playerInfo;
			// The service field is assigned and initialised only when the service is given, the
			// interval is positive and player info is present.
			if (pushService != null && keepAliveMessageTimeSend > 0 && mPlayerInfo != null)
			{
				mNotificationService = pushService;
				// Passes false for autoRegister; registration is requested through
				// RequestNotifications.
				mNotificationService.Init(appId, googleProjectNumber, OnHandleNotification, false);

				// The handler detaches itself, so only the first delta it receives is kept.
				mPlayerInfo.ServerTimeDelta.Bind(ServerTimeDeltaChanged, true);
			}

			// The editor check comes first, so the editor gets the editor proxy whatever the
			// target. Any player platform other than iPhone gets the Android proxy.
			if (UnityEngine.Application.isEditor)
				mPushProxyNative = new EditorPushProxy();
			else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
				mPushProxyNative = new PushProxyIos(mPushNotificationDataHolder);
			else
				mPushProxyNative = new PushProxyAndroid();
		}
		#endregion

		#region IPushNotificationManager implementation

		void IPushNotificationManager.OnConnect()
		{
			mNotificationService.GetUserIdAndPushToken(OnPlayerIdAndPushTokenReceived);

			mNotificationService.SendTag("version", mBuildVersion);

			MonoSingleton<Director>.Instance.Scheduler.ScheduleUpdate(SendKeepAliveMessageToOneSignal, mKeepAliveMessageTimeSend);
		}

		void IPushNotificationManager.SetPlayerId(long playerId)
		{
			mNotificationService.SendTag("player_id", playerId.ToString());
		}
		#endregion

		#region Private methods

		private void ServerTimeDeltaChanged(TimeSpan newValue)
		{
			mServerTimeDelta = newValue;

			mPlayerInfo.ServerTimeDelta.Detach(ServerTimeDeltaChanged);
		}

		private void SendKeepAliveMessageToOneSignal()
		{
			// Sends local Unix time shifted by the server delta; for example, local 1000 and a
			// delta of 30.9 s send "1030", because the cast truncates.
			mNotificationService.SendTag("keep_alive", (Shared.UnixTime.UnixTimeNow() + (long)mServerTimeDelta.TotalSeconds).ToString());
		}

		/// <summary>
		/// Only logs. Each entry becomes "{key, value},", so {a: 1} logs as "{a, 1},", and null or
		/// empty data logs as "empty".
		/// </summary>
		private void OnHandleNotification(string message, IDictionary<string, object> additionalData, bool isActive)
		{
			var additionalDataAsString = string.Empty;
			if (additionalData != null && additionalData.Count > 0)
			{
				var message2 = new System.Text.StringBuilder();
				foreach (var entry in additionalData)
				{
					message2.Append("{" + entry.Key + ", " + entry.Value + "},");
				}
				additionalDataAsString = message2.ToString();
			}

			Log.i("Received push notification message: \"{0}\", additional data: \"{1}\", is active \"{2}\"", message, !string.IsNullOrEmpty(additionalDataAsString) ? additionalDataAsString : "empty", isActive);
		}

		private void OnPlayerIdAndPushTokenReceived(string playerId, string pushToken)
		{
			mPushNotificationPlayerId = playerId;

			DBG.Diagnostics.Assert(!string.IsNullOrEmpty(mPushNotificationPlayerId), "Received empty player id from one signal callback");

			// Sends only a non-empty id that differs from the stored one, which avoids resending
			// the same id on every connect.
			if (!string.IsNullOrEmpty(mPushNotificationPlayerId) && !mPushNotificationPlayerId.Equals(mPushNotificationDataHolder.PushNotificationPlayerId.Get()))
			{
				var objectValue = new ObjectValueString(playerId);

				DBG.Diagnostics.Assert(NetworkLayer.Instance.IsMetaConnected, "Can not send push player id to meta network, meta is disconnected");
				// When meta is disconnected nothing is sent or stored, so a later callback with
				// the same id tries again.
				if (NetworkLayer.Instance.IsMetaConnected)
				{
					var message = NetworkLayer.Instance.MetaNetwork.SendQuery(MetaGame.MetaCommand.Auth, (byte)MetaGame.AuthSubCommand.SetPushNotificationPlayerId, objectValue, this, false, 0);
					message.ResponseHandler(OnPlayerIdAndPushTokenResponse);
				}
			}
		}

		/// <summary>
		/// Any reply that is not a boolean true leaves the stored id unchanged, so the id is sent
		/// again next time.
		/// </summary>
		private void OnPlayerIdAndPushTokenResponse(ClientMessage message)
		{
			var result = message.ResponseData as ObjectValueBoolean;

			if (result != null)
			{
				Log.i("OnPlayerIdAndPushTokenResponse result is: " + result.value);

				if (result.value)
				{
					mPushNotificationDataHolder.PushNotificationPlayerId.Set(mPushNotificationPlayerId);
				}
			}
		}
		#endregion

		#region IPushNotificationManager Interface

		/// <summary>
		/// Marks the request as shown whatever the user answers.
		/// </summary>
		public void RequestNotifications()
		{
			mNotificationService.RegisterForPushNotifications();
			mPushNotificationDataHolder.PushNotificationRequestWasShown.Set(true);
		}

		public bool NotificationsAlertSettingEnabled
		{
			get
			{
				return mPushProxyNative.IsPushNotificationsAlertSettingEnabled();
			}
		}

		public bool RequestWasShown
		{
			get
			{
				return mPushProxyNative.RequestWasShown;
			}
		}

		/// <summary>
		/// A request not yet shown gives NotRequested; after it, the alert setting picks Enabled or
		/// Disabled.
		/// </summary>
		public NotificationsSettingsState NotificationsSettingState
		{
			get
			{
				var notificationSettingState = NotificationsSettingsState.NotRequested;
				var requested = RequestWasShown;
				if (requested)
				{
					notificationSettingState = NotificationsAlertSettingEnabled ? NotificationsSettingsState.Enabled : NotificationsSettingsState.Disabled;
				}
				return notificationSettingState;
			}
		}
		#endregion
	}
}
