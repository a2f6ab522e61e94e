/*
 * Stand-in for the OneSignal push SDK (OneSignal), not the SDK: no push service is reachable, so
 * no remote push arrives. Init gives this device a player id of its own; RegisterForPushNotifications
 * (or Init with autoRegister) gives it a push token; GetIdsAvailable answers both (a null token
 * until registered); the tags sent are kept and GetTags answers them. Callbacks come at once.
 */
using System;
using System.Collections.Generic;

public static class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public delegate void IdsAvailable(string playerID, string pushToken);

	public delegate void TagsReceived(IDictionary<string, object> tags);

	private static readonly Dictionary<string, object> sTags = new Dictionary<string, object>();
	private static string sPlayerId;
	private static string sPushToken;

	public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationReceived, bool autoRegister)
	{
		if (sPlayerId == null)
			sPlayerId = Guid.NewGuid().ToString();
		if (autoRegister)
			RegisterForPushNotifications();
	}

	/// <summary>Whether this device has a push token (registered for pushes).</summary>
	internal static bool IsRegistered
	{
		get { return sPushToken != null; }
	}

	public static void RegisterForPushNotifications()
	{
		if (sPushToken == null)
			sPushToken = Guid.NewGuid().ToString("N");
	}

	public static void GetIdsAvailable(IdsAvailable callback)
	{
		callback(sPlayerId, sPushToken);
	}

	public static void SendTag(string key, string value)
	{
		sTags[key] = value;
	}

	public static void SendTags(IDictionary<string, string> tags)
	{
		foreach (var tag in tags)
			sTags[tag.Key] = tag.Value;
	}

	public static void GetTags(TagsReceived callback)
	{
		callback(new Dictionary<string, object>(sTags));
	}

	public static void DeleteTag(string key)
	{
		sTags.Remove(key);
	}

	public static void DeleteTags(IList<string> keys)
	{
		foreach (var key in keys)
			sTags.Remove(key);
	}
}
