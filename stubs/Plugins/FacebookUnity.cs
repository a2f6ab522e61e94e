/*
 * Stand-in for the Facebook SDK for Unity (Facebook.Unity; not the SDK): a plain sign-in of this
 * device's Facebook user, the one the environment variable PLAYER_FACEBOOK_ID names. A login
 * signs that user in at once: the access token's user id is that id and its token string is the
 * same id (nothing checks it; the auth server stand-in takes the token as the user's id). With no
 * such setting there is no Facebook here: a login is answered at once with an error and no access
 * token. Init completes at once; log out drops the token; an app request (an invite) fails as
 * not available; app events are kept, as the statistics the SDK would send.
 */
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	public class AccessToken
	{
		public AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}

		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		/// <summary>The token of the signed-in user, null before a login.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }
	}

	public static class FB
	{
		private const string NotAvailable = "Facebook is not available on this host";

		public static readonly List<string> LoggedAppEvents = new List<string>();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
		{
			string userId = Environment.GetEnvironmentVariable("PLAYER_FACEBOOK_ID");
			AccessToken.CurrentAccessToken = string.IsNullOrEmpty(userId) ? null : new AccessToken(userId, userId);
			if (callback != null)
				callback(new Result { AccessToken = AccessToken.CurrentAccessToken });
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, Action<IAppRequestResult> callback)
		{
			if (callback != null)
				callback(new Result());
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			lock (LoggedAppEvents)
				LoggedAppEvents.Add(logEvent);
		}

		private sealed class Result : ILoginResult, IAppRequestResult
		{
			public string Error { get { return AccessToken == null ? NotAvailable : null; } }
			public bool Cancelled { get { return false; } }
			public AccessToken AccessToken { get; set; }
			public IEnumerable<string> To { get { return new string[0]; } }
		}
	}
}
