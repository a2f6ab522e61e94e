/*
 * The core loop's Authorization state: signs the player in at the auth server. Without an account
 * key kept from an earlier run it makes a guest account first (create_guest); then it logs in with
 * the key (login: the account key and the protocol, resource and client versions) and gets the
 * meta server's address and a session key. The results go to the delegate (the core loop); after
 * the login it goes on to the parameters' NextState (the meta server connection). With BlockUI the
 * wait indicator covers the screen meanwhile.
 * A refused login carries the reason as an AuthorizationErrorSubCode ("code" of the answer): when
 * the account is gone (not found, deleted) the kept key is dropped (Logout) and a new guest
 * account is made; any other reason (an old client or protocol, maintenance, a ban, no answer)
 * is logged and the login is tried again after RETRY_SECONDS.
 */
using System.Collections.Generic;
using Client.Auth;
using Client.Core;
using HttpClient;
using UISystem;

namespace Client.CoreLoop
{
	public class Authorization : BaseState<CoreLoopStateMachine, CoreLoopState>
	{
		private const float RETRY_SECONDS = 5f;

		private IAuthorizationStateDelegate mDelegate;
		private AuthorizationParameters mParameters;
		private GUIWaitIndicatorController mWaitIndicator;
		private bool mActive;

		public Authorization(CoreLoopStateMachine context) : base(context)
		{
			mDelegate = context;
		}

		public override void Enter()
		{
			base.Enter();
			mActive = true;
			mParameters = _context.GetParameters<AuthorizationParameters>();
			if (mParameters.BlockUI && WindowsPool.Instance != null)
			{
				mWaitIndicator = new GUIWaitIndicatorController(UISystem.Constants.WindowType.Spinner);
				WindowsPool.Instance.ShowWindow(mWaitIndicator, UISystem.Constants.WindowsLayer.Blocker);
			}
			Start();
		}

		public override void Exit()
		{
			mActive = false;
			if (mWaitIndicator != null && WindowsPool.Instance != null)
				WindowsPool.Instance.HideWindow(mWaitIndicator);
			mWaitIndicator = null;
			base.Exit();
		}

		private void Start()
		{
			string accountKey = _context.AccountKey;
			if (string.IsNullOrEmpty(accountKey))
				CreateGuest();
			else
				Login(accountKey);
		}

		private static string Url(string command)
		{
			return RequestBase.concatUrl(GameConfig.GetInstance().AuthServerAddress.Get(), command);
		}

		private void CreateGuest()
		{
			Log.i("Authorization: create guest");
			HttpClient.HttpClient.Instance.sendGET(Url("create_guest"), null, response =>
			{
				if (!mActive)
					return;
				PlayerInfo playerInfo = PlayerInfo.FromDictionary(Parse(response.getContent()));
				if (!string.IsNullOrEmpty(response.getError()) || !playerInfo.IsValid)
				{
					Log.e("Authorization: create guest failed, {0} - {1}", response.getStatusCode(), response.getError());
					mDelegate.RegisterAccountFailed();
					Retry();
					return;
				}
				mDelegate.RegisterAccountComplete(playerInfo);
				Login(playerInfo.AccountKey);
			});
		}

		private void Login(string accountKey)
		{
			Log.i("Authorization: login");
			var request = new Dictionary<string, object>();
			request["accountKey"] = accountKey;
			request["protocol"] = global::Network.Core.ProtocolVersion.PROTOCOL_HASH;
			request["resource"] = ResourceSystem.Instance.ImportantResourceHash;
			request["client"] = GameConfig.GetInstance().BuildVersion.Get();
			HttpClient.HttpClient.Instance.sendPOSTJson(Url("login"), Facebook.MiniJSON.Json.Serialize(request), response =>
			{
				if (!mActive)
					return;
				Dictionary<string, object> body = Parse(response.getContent());
				if (string.IsNullOrEmpty(response.getError()) && body != null && body.ContainsKey("host") && body.ContainsKey("key"))
				{
					PlayerInfo playerInfo = PlayerInfo.FromDictionary(body);
					playerInfo.AccountKey = accountKey;
					string address = string.Format("photon|{0}:{1}|{2}|tcp", body["host"], body["port"], body["srv"]);
					mDelegate.LoginComplete(address, body["key"].ToString(), playerInfo);
					_context.SwitchState(mParameters.NextState, new MetaServerConnectionParameters { NextState = CoreLoopState.MainMenu });
					return;
				}
				OnLoginFailed(response, body);
			});
		}

		private void OnLoginFailed(IResponse response, Dictionary<string, object> body)
		{
			AuthorizationErrorSubCode subCode = AuthorizationErrorSubCode.SubcodeDoesntExist;
			object code;
			if (body != null && body.TryGetValue("code", out code) && code != null)
				subCode = (AuthorizationErrorSubCode)int.Parse(code.ToString());
			Log.e("Authorization: login failed, {0} - {1} ({2})", response.getStatusCode(), response.getError(), subCode);

			switch (subCode)
			{
				case AuthorizationErrorSubCode.PlayerNotFound:
				case AuthorizationErrorSubCode.PlayerDeleted:
				case AuthorizationErrorSubCode.PlayerDeletedByMerge:
					mDelegate.Logout();
					CreateGuest();
					break;
				default:
					Retry();
					break;
			}
		}

		private void Retry()
		{
			Director.Instance.StateScheduler.Schedule(Start, RETRY_SECONDS);
		}

		private static Dictionary<string, object> Parse(string content)
		{
			return string.IsNullOrEmpty(content) ? null : Facebook.MiniJSON.Json.Deserialize(content) as Dictionary<string, object>;
		}
	}
}
