/*
 * Stand-in for the OneSignal push SDK (OneSignal), not the SDK: no push service is reachable, so
 * no remote push arrives. The SDK's calls go to its platform part (OneSignalPlatform, the game's
 * copy of the SDK's interface, built here), which is this device (OneSignalDevice): it has a
 * player id of its own; RegisterForPushNotifications (or Init with autoRegister) gives it a push
 * token; the tags sent are kept. The platform answers GetIdsAvailable (a null token until
 * registered) and GetTags through OneSignal's handlers, as the SDK's platforms do; here at once.
 */
using System;
using System.Collections.Generic;

public static class OneSignal
{
	public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public delegate void IdsAvailable(string playerID, string pushToken);

	public delegate void TagsReceived(IDictionary<string, object> tags);

	private static OneSignalPlatform sPlatform;
	private static IdsAvailable sIdsAvailable;
	private static TagsReceived sTagsReceived;

	private static OneSignalPlatform Platform
	{
		get { return sPlatform ?? (sPlatform = new OneSignalDevice()); }
	}

	public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationReceived, bool autoRegister)
	{
		if (autoRegister)
			Platform.RegisterForPushNotifications();
	}

	/// <summary>Whether this device has a push token (registered for pushes).</summary>
	internal static bool IsRegistered
	{
		get { return OneSignalDevice.PushToken != null; }
	}

	public static void RegisterForPushNotifications()
	{
		Platform.RegisterForPushNotifications();
	}

	public static void GetIdsAvailable(IdsAvailable callback)
	{
		sIdsAvailable = callback;
		Platform.IdsAvailable();
	}

	public static void SendTag(string key, string value)
	{
		Platform.SendTag(key, value);
	}

	public static void SendTags(IDictionary<string, string> tags)
	{
		Platform.SendTags(tags);
	}

	public static void GetTags(TagsReceived callback)
	{
		sTagsReceived = callback;
		Platform.GetTags();
	}

	public static void DeleteTag(string key)
	{
		Platform.DeleteTag(key);
	}

	public static void DeleteTags(IList<string> keys)
	{
		Platform.DeleteTags(keys);
	}

	// The platform's answers.
	internal static void OnIdsAvailable(string playerId, string pushToken)
	{
		if (sIdsAvailable != null)
			sIdsAvailable(playerId, pushToken);
	}

	internal static void OnTagsReceived(IDictionary<string, object> tags)
	{
		if (sTagsReceived != null)
			sTagsReceived(tags);
	}
}

/// <summary>This device as the push SDK's platform: its ids, its tags.</summary>
internal sealed class OneSignalDevice : OneSignalPlatform
{
	private static string sPlayerId = Guid.NewGuid().ToString();
	private readonly Dictionary<string, object> mTags = new Dictionary<string, object>();

	internal static string PushToken { get; private set; }

	public void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel)
	{
	}

	public void RegisterForPushNotifications()
	{
		if (PushToken == null)
			PushToken = Guid.NewGuid().ToString("N");
	}

	public void SendTag(string tagName, string tagValue)
	{
		mTags[tagName] = tagValue;
	}

	public void SendTags(IDictionary<string, string> tags)
	{
		foreach (var tag in tags)
			mTags[tag.Key] = tag.Value;
	}

	public void GetTags()
	{
		OneSignal.OnTagsReceived(new Dictionary<string, object>(mTags));
	}

	public void DeleteTag(string key)
	{
		mTags.Remove(key);
	}

	public void DeleteTags(IList<string> keys)
	{
		foreach (var key in keys)
			mTags.Remove(key);
	}

	public void IdsAvailable()
	{
		OneSignal.OnIdsAvailable(sPlayerId, PushToken);
	}

	// No push service: no subscription, notification, e-mail or location reaches one.
	public void SetSubscription(bool enable)
	{
	}

	public void PostNotification(Dictionary<string, object> data)
	{
	}

	public void SyncHashedEmail(string email)
	{
	}

	public void PromptLocation()
	{
	}
}
