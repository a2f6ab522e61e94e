/*
 * Support chat service wrapping a native chat SDK. The constructor creates a GameObject named
 * ZendeskListener that persists across scenes, with the ZendeskListener component on it. It then
 * picks an iOS proxy, which calls the extern functions, or an Android proxy, which wraps a Java
 * object. Init hands the app id and that object's name to the native chat. The listener forwards
 * app pauses and unread counts to Zendesk, which caches the count and raises MessageReceived.
 */
using System;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Services.Support
{
	/// <summary>
	/// Component on the listener GameObject that forwards app pauses and unread message counts to
	/// its Zendesk.
	/// </summary>
	public sealed class ZendeskListener : MonoBehaviour 
	{
		#region Readonly & Static Fields

		private Zendesk mZendeskProxy;
		#endregion

		#region Package internal methods

		internal void Init(Zendesk zendeskProxy)
		{
			mZendeskProxy = zendeskProxy;
		}
		#endregion

		#region Overriden methods

		/// <summary>
		/// Relies on Init having set the proxy, which CreateListener does right after AddComponent.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			UnityEngine.Debug.Log("App pause " + pauseStatus);
			mZendeskProxy.SendAppPausedEvent(pauseStatus);
		}
			
		private void OnNewMessageReceived(string message)
		{
			if (mZendeskProxy != null)
			{
				int messageCount;
				// On a failed parse TryParse leaves 0, so an unparsable string such as "abc" is
				// logged and 0 is still reported.
				if (!int.TryParse(message, out messageCount))
				{
					Log.e("Can't parse messages count from string: " + message);
				}

				mZendeskProxy.OnMessageReceived(messageCount);
			}
		}
		#endregion
	}

	internal sealed class Zendesk: IDisposable, ISupportService
	{
		#region Nested types

		/// <summary>
		/// Stores the app id and listener object name that Init passes to the native chat.
		/// </summary>
		private abstract class ProxyInternal: IDisposable
		{
			#region Readonly & Static Fields

			protected readonly string mGameObjectName;
			protected readonly string mAppId;
			#endregion

			#region Constructors

			protected ProxyInternal(string appId, string gameObjectName)
			{
				mAppId = appId;
				mGameObjectName = gameObjectName;
			}
			#endregion

			#region Abstract methods

			public abstract void Init();
			public abstract void OpenChat();
			public abstract void SetVisitorsInfo(string name, string email, string phoneNumber);
			public abstract void SendAppPausedEvent(bool pauseStatus);
			public abstract void Dispose();
			#endregion
		}

		#region AndroidProxy

		/// <summary>
		/// If the Java object cannot be created, every call on this proxy does nothing.
		/// </summary>
		private sealed class AndroidProxy: ProxyInternal
		{
			#region Readonly & Static Fields

			private readonly AndroidJavaObject mZendeskProxy;
			#endregion


			#region Constructors

			public AndroidProxy(string appId, string gameObjectName): base(appId, gameObjectName)
			{
				try
				{
					mZendeskProxy = new AndroidJavaObject("com.mail.my.zendesk.ZendeskProxy");
				}
				catch (Exception e)
				{
					Log.e("Zendesk android initialization failed: " + e.Message);
				}
			}
			#endregion

			#region ProxyInternal implementation

			public override void Init()
			{
				InitZopimChat();
			}

			public override void OpenChat()
			{
				if (mZendeskProxy != null)
					mZendeskProxy.Call("OpenZendeskChatActivity");
			}

			public override void SetVisitorsInfo(string name, string email, string phoneNumber)
			{
				if (mZendeskProxy != null)
					mZendeskProxy.Call("SetVisitorInfo", name, email, phoneNumber);
			}

			public override void SendAppPausedEvent(bool pauseStatus)
			{
				if (mZendeskProxy != null)
					mZendeskProxy.Call("OnAppPausedEvent", pauseStatus);
			}

			public override void Dispose()
			{
				if (mZendeskProxy != null)
					mZendeskProxy.Call("Dispose");
			}
			#endregion

			#region Private methods

			private void InitZopimChat()
			{
				if (mZendeskProxy != null)
					mZendeskProxy.Call("InitZopimChat", mAppId, mGameObjectName);
			}
			#endregion
		}
		#endregion

		#region IOSProxy

		/// <summary>
		/// Calls the extern functions declared on Zendesk; app pauses are not forwarded on this
		/// platform.
		/// </summary>
		private sealed class IOSProxy: ProxyInternal
		{
			#region Constructors

			public IOSProxy(string appId, string gameObjectName): base(appId, gameObjectName)
			{
			}
			#endregion

			#region ProxyInternal implementation

			public override void Init()
			{
				InitZendeskChat(mAppId, mGameObjectName);
			}

			public override void OpenChat()
			{
				OpenZendeskChat();
			}

			public override void SetVisitorsInfo(string name, string email, string phoneNumber)
			{
				SetVisitorInfo(name, email, phoneNumber);
			}

			public override void SendAppPausedEvent(bool pauseStatus)
			{
			}

			public override void Dispose()
			{
				DisposeNative();
			}
			#endregion
		}
		#endregion

		#endregion

		#region Readonly & Static Fields

		/// <summary>
		/// Names the listener GameObject and is also passed to native Init, so both uses share this
		/// one value.
		/// </summary>
		private const string GAME_OBJECT_NAME = "ZendeskListener";
		private const string APP_ID = "YOUR_ZENDESK_APP_ID";

		#endregion

		#region Fields

		private ProxyInternal mNativeProxy;
		private ZendeskListener mZendeskListener;
		/// <summary>
		/// Last unread count reported, replayed by CheckTickets; 0 before any report.
		/// </summary>
		private int mMessageCount;
		#endregion

		#region Dll methods

		[DllImport("__Internal")]
		private static extern void InitZendeskChat(string appId, string listenerGoName);

		[DllImport("__Internal")]
		private static extern void OpenZendeskChat();

		[DllImport("__Internal")]
		private static extern void SetVisitorInfo(string name, string email, string phoneNumber);

		[DllImport("__Internal")]
		private static extern void DisposeNative();
		#endregion

		#region Constructors

		/// <summary>
		/// Creates the listener before the proxy; the native chat is not initialised until Init is
		/// called.
		/// </summary>
		public Zendesk()
		{
			CreateListener();
			Instantiate();
		}
		#endregion

		#region IZendesk implementation

		public event Action<int> MessageReceived;

		public void Init()
		{
			if (mNativeProxy != null)
			{
				mNativeProxy.Init();
			}
		}

		public void OpenChat()
		{
			Log.i("OpenChat request");
			if (mNativeProxy != null)
			{
				mNativeProxy.OpenChat();
			}
		}

		public void SetVisitorsInfo(string name, string email, string phoneNumber)
		{
			if (mNativeProxy != null)
			{
				mNativeProxy.SetVisitorsInfo(name, email, phoneNumber);
			}
		}

		/// <summary>
		/// Support is the chat.
		/// </summary>
		public void Open()
		{
			OpenChat();
		}

		/// <summary>
		/// The chat reports its unread messages by itself; this tells the listeners the last count
		/// it reported.
		/// </summary>
		public void CheckTickets()
		{
			OnMessageReceived(mMessageCount);
		}

		/// <summary>
		/// A mail to support in the device's mail program, naming the player and the build.
		/// </summary>
		public void OpenEmailClient(string playerId, string buildVersion)
		{
			// Percent-encodes the subject so spaces and commas survive in the mailto URL, for
			// example a space becomes %20.
			var subject = Uri.EscapeDataString(string.Format("Support: player {0}, version {1}", playerId, buildVersion));
			Application.OpenURL("mailto:" + GameConfig.GetInstance().SupportEmail.Data + "?subject=" + subject);
		}
		#endregion

		#region Private methods

		private void CreateListener()
		{
			GameObject solLogListener = new GameObject(GAME_OBJECT_NAME);
			// Keeps the listener alive across scene loads.
			UnityEngine.Object.DontDestroyOnLoad(solLogListener);
			mZendeskListener = solLogListener.AddComponent<ZendeskListener>();
			mZendeskListener.Init(this);
		}

		/// <summary>
		/// Caches the count before raising the event, so CheckTickets can replay it; with no
		/// subscribers only the cache changes.
		/// </summary>
		public void OnMessageReceived(int count)
		{
			mMessageCount = count;
			if (MessageReceived != null)
			{
				MessageReceived.Invoke(count);
			}
		}

		internal void SendAppPausedEvent(bool pauseStatus)
		{
			if (mNativeProxy != null)
			{
				mNativeProxy.SendAppPausedEvent(pauseStatus);
			}
		}

		/// <summary>
		/// Creates a proxy only once. Every platform other than iPhone, the editor included, gets
		/// the Android proxy.
		/// </summary>
		private void Instantiate()
		{
			if (mNativeProxy == null)
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer)
					mNativeProxy = new IOSProxy(APP_ID, GAME_OBJECT_NAME);
				else
					mNativeProxy = new AndroidProxy(APP_ID, GAME_OBJECT_NAME);
			}
		}
		#endregion

		#region IDisposable implementation

		/// <summary>
		/// Destroys the listener GameObject first, then disposes the native proxy.
		/// </summary>
		public void Dispose()
		{
			if (mZendeskListener != null)
			{
				GameObject.Destroy(mZendeskListener.gameObject);
			}

			if (mNativeProxy != null)
			{
				mNativeProxy.Dispose();
			}
		}
		#endregion
	}
}
