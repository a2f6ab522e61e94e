/*
 * Adapts the static OneSignal API to IPushNotificationService. Tag and registration calls pass
 * straight through. Callbacks are kept in fields, OneSignal calls the private handlers, and these
 * forward to them. The ids and tags callbacks are one-shot: each is cleared after its first call,
 * and a second request made before the reply replaces the first caller's callback. The
 * notification callback stays set.
 */
using System.Collections.Generic;

namespace Services.PushNotifications
{
	internal sealed class OneSignalWrapper: IPushNotificationService
	{
		#region Fields

		private IdsAvailable mGetIdsAvailableCallback;
		private NotificationReceived mHandleNotificationCallback;

		private TagsReceived mTagsReceivedCallback;
		#endregion

		#region IPushNotificationService interface

		/// <summary>
		/// The callback is stored before OneSignal.Init, so it is already set whenever
		/// OnHandleNotification is called.
		/// </summary>
		void IPushNotificationService.Init(string appId, string googleProjectNumber, NotificationReceived callback, bool autoRegister)
		{
			mHandleNotificationCallback = callback;
			OneSignal.Init(appId, googleProjectNumber, OnHandleNotification, autoRegister);
		}

		void IPushNotificationService.GetUserIdAndPushToken(IdsAvailable idsAvailableCallback)
		{
			mGetIdsAvailableCallback = idsAvailableCallback;
			OneSignal.GetIdsAvailable(OnIdsAvailable);
		}

		void IPushNotificationService.SendTag(string key, string value)
		{
			OneSignal.SendTag(key, value);
		}

		void IPushNotificationService.SendTags(IDictionary<string, string> tags)
		{
			OneSignal.SendTags(tags);
		}

		void IPushNotificationService.GetTags(TagsReceived tagsReceivedCallback)
		{
			mTagsReceivedCallback = tagsReceivedCallback;
			OneSignal.GetTags(OnTagsReceived);
		}

		void IPushNotificationService.DeleteTag(string key)
		{
			OneSignal.DeleteTag(key);
		}

		void IPushNotificationService.DeleteTags(IList<string> keys)
		{
			OneSignal.DeleteTags(keys);
		}

		void IPushNotificationService.RegisterForPushNotifications()
		{
			OneSignal.RegisterForPushNotifications();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Notifications arriving with no callback registered are dropped.
		/// </summary>
		private void OnHandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
		{
			if (mHandleNotificationCallback != null)
			{
				mHandleNotificationCallback(message, additionalData, isActive);
			}
		}

		/// <summary>
		/// Cleared after use, so a repeated OneSignal callback does not reach the caller twice.
		/// </summary>
		private void OnIdsAvailable(string userID, string pushToken)
		{
			if (mGetIdsAvailableCallback != null)
			{
				mGetIdsAvailableCallback(userID, pushToken);
				mGetIdsAvailableCallback = null;
			}
		}

		private void OnTagsReceived(IDictionary<string, object> tags)
		{
			if (mTagsReceivedCallback != null)
			{
				mTagsReceivedCallback(tags);
				mTagsReceivedCallback = null;
			}
		}
		#endregion
	}
}
