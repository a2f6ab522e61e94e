/*
 * Stand-in for the Facebook SDK for Unity (Facebook.Unity; not the SDK): there is no Facebook on
 * this host. Init completes at once; a login is answered at once with an error and no access
 * token; an app request (an invite) fails the same way; app events are kept, as the statistics
 * the SDK would send.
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

		/// <summary>The token of the signed-in user: none here.</summary>
		public static AccessToken CurrentAccessToken { get; private set; }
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
			if (callback != null)
				callback(new Result());
		}

		public static void LogOut()
		{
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
			public string Error { get { return NotAvailable; } }
			public bool Cancelled { get { return false; } }
			public AccessToken AccessToken { get { return null; } }
			public IEnumerable<string> To { get { return new string[0]; } }
		}
	}
}
