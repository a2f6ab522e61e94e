/*
 * Stand-in for the game's push proxy Android plugin (com.my.push.PushProxy, which the game makes
 * through AndroidJavaObject), not the plugin: it tells whether this device shows the game's push
 * notifications. Here they are shown once the device has registered with the push service (the
 * OneSignal stand-in has given it a push token).
 */
using UnityEngine;

namespace Push.StandIn
{
	[JavaClass("com.my.push.PushProxy")]
	public sealed class PushProxy
	{
		public bool ArePushNotificationsEnabled()
		{
			return OneSignal.IsRegistered;
		}
	}
}
