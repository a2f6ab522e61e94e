using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Client.Core;
using Client.Social;
using Servers;
using Services.Statistic;
using Shared.Protocol.PlayerContext;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Client.Tests
{
	/// <summary>
	/// The pushes, local pushes and statistics as the game joins them (the Director's core loop against the stand-in
	/// servers on free ports), the social networks' restore, invite and rate-us, and the resource system's bundles.
	/// What the game logs is read from its console.
	/// </summary>
	[Collection("engine")]
	public class ClientServicesTests : IDisposable
	{
		/// <summary>
		/// Created per test instance, with ports chosen at start and the server log kept in memory.
		/// </summary>
		private readonly GameServers mServers = new GameServers(new ServerOptions { AuthPort = 0, MetaTcpPort = 0, BattlePort = 0, BattleSeconds = 2, PlayersPerBattle = 1, Log = new StringWriter() });
		private readonly StringWriter mConsole = new StringWriter();
		private readonly TextWriter mOut = Console.Out;
		private GameObject mDirector;

		public ClientServicesTests()
		{
			// Prepare comes first, then the statistics address, then the console capture. The
			// capture is synchronized because the game can write from several threads.
			GameTestSetup.Prepare(mServers);
			GameConfig.GetInstance().StatisticsServerAddress.Set(mServers.AuthUrl);
			Console.SetOut(TextWriter.Synchronized(mConsole));
		}

		/// <summary>
		/// Console is restored first; the Director exists only if the test started the game.
		/// </summary>
		public void Dispose()
		{
			Console.SetOut(mOut);
			if (mDirector != null)
				UnityEngine.Object.DestroyImmediate(mDirector);
			mServers.Stop();
		}

		private string Printed
		{
			get { return mConsole.ToString(); }
		}

		/// <summary>
		/// Adding the Director starts the game; the method waits up to 30 s for the core loop to
		/// log its move into MainMenu.
		/// </summary>
		private void StartGame()
		{
			mDirector = new GameObject("Director");
			mDirector.AddComponent<Director>();
			Frames(() => Printed.Contains("CoreLoop: MetaServerConnect -> MainMenu"), 30);
		}

		/// <summary>
		/// Checks the condition before each frame, so nothing runs when it already holds. The 5 ms
		/// sleep lets server and background threads progress between frames. On timeout the assert
		/// fails with the elapsed limit.
		/// </summary>
		private void Frames(Func<bool> done, double seconds = 10)
		{
			var deadline = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < deadline, "not done within " + seconds + " s");
				EngineLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>
		/// The server account whose key the game saved under AccountKey, looked up under the state
		/// lock.
		/// </summary>
		private Account Player
		{
			get
			{
				lock (mServers.State.Sync)
					return mServers.State.FindByKey(PlayerPrefs.GetString("AccountKey"));
			}
		}

		/// <summary>
		/// Copies matching events to an array under the lock, so later server writes cannot disturb
		/// the caller.
		/// </summary>
		private StatisticsEvent[] Statistics(string topic)
		{
			lock (mServers.State.Sync)
				return mServers.State.StatisticsEvents.Where(e => e.Topic == topic).ToArray();
		}

		[Fact]
		public void TheGameRegistersItsPushIdWithTheMetaServerTagsTheDeviceAndKeepsItAlive()
		{
			// Clearing these forces a new account, a new push id registration, and no earlier
			// keep_alive tag.
			PlayerPrefs.DeleteKey("AccountKey");
			PlayerPrefs.DeleteKey("PushNotificationPlayerId");
			OneSignal.DeleteTag("keep_alive");
			StartGame();
			// Registration is complete once the game has saved the push id.
			Frames(() => PlayerPrefs.GetString("PushNotificationPlayerId") != string.Empty);

			string pushId = null;
			OneSignal.GetIdsAvailable((id, token) => pushId = id);
			Assert.Equal(pushId, Player.PushPlayerId);
			IDictionary<string, object> tags = null;
			OneSignal.GetTags(t => tags = t);
			Assert.Equal("1.0.0", tags["version"]);
			Assert.Equal(Player.PlayerId.ToString(), tags["player_id"]);
			Assert.False(tags.ContainsKey("keep_alive"));

			// Advancing the scheduler by the keep-alive period makes the game send a keep_alive
			// tag, which must be a unix time from the last minute.
			Director.Instance.Scheduler.Update(GameConfig.GetInstance().OneSignalKeepAliveMessageSendSec.Get());
			OneSignal.GetTags(t => tags = t);
			Assert.InRange(long.Parse((string)tags["keep_alive"]), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());

			// The next start: the id the server took is not sent again.
			UnityEngine.Object.DestroyImmediate(mDirector);
			// The windows pool is destroyed too, so the second Director starts with fresh UI. The
			// server's stored id is cleared so a re-sent id would show up again.
			UnityEngine.Object.DestroyImmediate(UISystem.WindowsPool.Instance.gameObject);
			lock (mServers.State.Sync)
				Player.PushPlayerId = null;
			mConsole.GetStringBuilder().Clear();
			StartGame();
			var waited = DateTime.UtcNow.AddSeconds(1);
			// One second of frames gives the second start time to send the id, if it were going
			// to.
			Frames(() => DateTime.UtcNow > waited);
			Assert.Null(Player.PushPlayerId);
		}

		/// <summary>A PVE mission from the main menu, played to its end and back.</summary>
		private void PlayPveBattle()
		{
			// Counts earlier "-> MainMenu" lines, so the return is detected as a new line.
			int before = Printed.Split('\n').Count(l => l.Contains("-> MainMenu"));
			// Main menu PVE button, first mission slot, then Continue after the battle. Each click
			// waits until the dump lists that path followed by " [".
			foreach (var path in new[] { "UI/Normal/GUI_2_0_mainmenu_screen(Clone)/_btnPve", "UI/Normal/PVEMenu(Clone)/_missionsScroll/slot0/missionButton", "UI/High/AfterBattlePVE(Clone)/_continueButton" })
			{
				Frames(() => ScreenDevice.Execute("dump").Contains(path + " ["));
				ScreenDevice.Execute("click " + path);
			}
			Frames(() => Printed.Split('\n').Count(l => l.Contains("-> MainMenu")) > before);
		}

		[Fact]
		public void AfterABattleTheSpecialOfferNotSeenYetIsShownInTheMainMenuAndOnlyOnce()
		{
			const string offerWindow = "UI/Blocker/GUI_special_offer_window(Clone)/closeButton";
			PlayerPrefs.DeleteKey("AccountKey");
			// Clearing this key makes offer 1 count as not yet seen.
			PlayerPrefs.DeleteKey("SHOWN_OFFER_1");
			StartGame();
			Assert.DoesNotContain(offerWindow, ScreenDevice.Execute("dump"));

			PlayPveBattle();
			Frames(() => ScreenDevice.Execute("dump").Contains(offerWindow + " ["));
			ScreenDevice.Execute("click " + offerWindow);
			Assert.DoesNotContain(offerWindow, ScreenDevice.Execute("dump"));

			// Seen: the next battle shows it no more.
			PlayPveBattle();
			// Twenty frames give the offer window a chance to appear before its absence is
			// asserted.
			for (int i = 0; i < 20; i++)
				EngineLoop.RunFrame();
			Assert.DoesNotContain(offerWindow, ScreenDevice.Execute("dump"));
		}

		[Fact]
		public void APushIdTheServerRefusesIsNotKeptAsRegistered()
		{
			var field = typeof(OneSignal).Assembly.GetType("OneSignalDevice").GetField("sPlayerId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			var deviceId = field.GetValue(null);
			PlayerPrefs.DeleteKey("AccountKey");
			PlayerPrefs.DeleteKey("PushNotificationPlayerId");
			try
			{
				field.SetValue(null, "not-a-push-id");
				StartGame();
				// Waits for the game to log the server's refusal.
				Frames(() => Printed.Contains("OnPlayerIdAndPushTokenResponse result is: False"));
			}
			finally
			{
				field.SetValue(null, deviceId);
			}
			// Neither the server account nor the saved preference keeps the refused id; the
			// missing key reads as an empty string.
			Assert.Null(Player.PushPlayerId);
			Assert.Equal(string.Empty, PlayerPrefs.GetString("PushNotificationPlayerId"));
		}

		[Fact]
		public void LocalPushesAreScheduledWhenThePlayersDataHasComeFromTheTutorialAndTheDailyRewardQueue()
		{
			Account account;
			lock (mServers.State.Sync)
			{
				// A ready account with a completed tutorial mission and a daily reward due in two
				// days. Its key is saved so the game logs into it instead of creating one.
				account = mServers.State.CreateAccount();
				account.TutorialMissions = new List<TutorialMission> { new TutorialMission { MissionId = 1, Completed = true } };
				account.DailyRewardTime = DateTimeOffset.UtcNow.AddDays(2).ToUnixTimeSeconds();
			}
			PlayerPrefs.SetString("AccountKey", account.AccountKey);
			StartGame();
			// Waits for exactly three daily-reward push lines.
			Frames(() => Printed.Split('\n').Count(l => l.Contains("Schedule local daily reward push")) == 3);

			Assert.Contains("Schedule local 4-hours since the last entrance (Tutorial completed) push", Printed);
			Assert.Contains("New quests available, push", Printed);
			Assert.DoesNotContain("is not completed", Printed);
			// Today's 16:00 push (tomorrow's, when within the hour) comes a day later: the reward is not there yet.
			var today = DateTime.Now.Date.AddHours(16);
			// At 15:30, today's 16:00 is within the hour, so tomorrow's is taken and one more day
			// makes it the day after tomorrow. At 10:00, today's 16:00 plus one day gives tomorrow
			// 16:00. The lines are matched against each day's default string form.
			var first = (today < DateTime.Now.AddHours(1) ? today.AddDays(1) : today).AddDays(1);
			foreach (var day in new[] { first, first.AddDays(1), first.AddDays(2) })
				Assert.Contains("Schedule local daily reward push: " + day, Printed);
		}

		[Fact]
		public void TheStatisticsOfTheStartReachTheServerWithThePlayer()
		{
			PlayerPrefs.DeleteKey("AccountKey");
			StartGame();
			// endConnectMeta is awaited as the last event; the checks below then expect all the
			// others to be present.
			Frames(() => Statistics("endConnectMeta").Length == 1);

			string playerId = Player.PlayerId.ToString();
			// Single throws unless exactly one RegAccount event was sent.
			var registered = JsonDocument.Parse(Statistics("RegAccount").Single().Json).RootElement;
			Assert.True(registered.GetProperty("status").GetBoolean());
			Assert.Equal(Player.PlayerId, registered.GetProperty("playerId").GetInt64());
			Assert.Equal("login", JsonDocument.Parse(Statistics("Metric").Single().Json).RootElement.GetProperty("metricId").GetString());
			// One a bundle: LogicResources, Resources, _CONTENT and _DATA.
			Assert.Equal(4, Statistics("endBundleLoad").Length);
			var connected = Statistics("endConnectMeta").Single();
			// The event key is the player id as a string.
			Assert.Equal(playerId, connected.Key);
			Assert.True(JsonDocument.Parse(connected.Json).RootElement.GetProperty("status").GetBoolean());
		}

		/// <summary>
		/// Records each callback in order: the account key on a change, a text on bind failure, and
		/// the reason on restore failure.
		/// </summary>
		private sealed class SocialOwner : ISocialNetworksDelegate
		{
			public readonly List<object> Results = new List<object>();
			public void OnPlayerInfoChanged(Client.Auth.PlayerInfo playerInfo, bool isNeededToReload) { Results.Add(playerInfo.AccountKey); }
			public void OnBindFailed() { Results.Add("bind failed"); }
			public void OnRestoreFailed(RestoreFailureReason reason) { Results.Add(reason); }
		}

		[Fact]
		public void ARestoreFindsTheAccountOfTheSocialAccountOrTellsWhyNot()
		{
			var owner = new SocialOwner();
			var social = new SocialNetworks(owner, null, new PlayerDataV2(new PlayerDataLegacy()), null);
			Account bound;
			lock (mServers.State.Sync)
			{
				// The only account bound to Game Center id "G:100".
				bound = mServers.State.CreateAccount();
				bound.SocialIds["gc"] = "G:100";
			}
			try
			{
				// No Game Center player; a player no account has; the bound one; no server.
				foreach (var pid in new[] { string.Empty, "G:404", "G:100", "G:100" })
				{
					// Before the fourth call, three results are in, so the servers are stopped and
					// the last restore cannot reach them.
					if (owner.Results.Count == 3)
						mServers.Stop();
					GameCenter4U.Player.PlayerID = pid;
					int before = owner.Results.Count;
					social.RestoreGameCenterAccount();
					// Each restore call must add exactly one result before the next starts.
					Frames(() => owner.Results.Count > before);
				}
			}
			finally
			{
				GameCenter4U.Player.PlayerID = string.Empty;
			}
			// Empty id gives UnknownError, unknown id gives AccountDoesntExist, the bound id gives
			// that account's key, and no server gives Timeout.
			Assert.Equal(new object[] { RestoreFailureReason.UnknownError, RestoreFailureReason.AccountDoesntExist, bound.AccountKey, RestoreFailureReason.Timeout }, owner.Results);
		}

		[Fact]
		public void AWindowsPrefabLoadsFromItsBundleOnceTheBundleIsLoaded()
		{
			const string Window = "Assets/_DATA/GUI/windows/Popup/SpecialOffer/GUI_special_offer_window.prefab";
			ResourceSystem.Initialize(null, new DummyStatisticStub(), true);
			Frames(() => ResourceSystem.Instance.IsReady);
			// Before LoadAllBundles the prefab is not found.
			Assert.Null(ResourceSystem.Instance.LoadAsset<GameObject>(Window));
			bool loaded = false;
			ResourceSystem.Instance.LoadAllBundles(() => loaded = true);
			Frames(() => loaded);
			Assert.NotNull(ResourceSystem.Instance.LoadAsset<GameObject>(Window).GetComponent<Client.UI.GUISpecialOfferView>());
		}

		[Fact]
		public void AFriendsInviteIsCountedAndTheRateUsPopupIsShownOnceAndLeadsToTheStore()
		{
			// Bundles are loaded first so the popup prefabs exist when the windows pool shows the
			// rate-us popup.
			ResourceSystem.Initialize(null, new DummyStatisticStub(), true);
			Frames(() => ResourceSystem.Instance.IsReady);
			bool loaded = false;
			ResourceSystem.Instance.LoadAllBundles(() => loaded = true);
			Frames(() => loaded);
			new GameObject("UI", typeof(RectTransform)).AddComponent<UISystem.WindowsPool>();
			var playerData = new PlayerDataLegacy();
			SocialNetworks social = null;
			// The lambda reads social lazily, because the social networks object is created after
			// the provider that needs it.
			var statistics = new StatisticProvider(playerData, () => social.GetFacebookEventsProvider());
			social = new SocialNetworks(new SocialOwner(), statistics, new PlayerDataV2(playerData), null);
			statistics.Start();
			int invites = 0;
			social.OnInviteCompleted += () => invites++;
			social.InviteFacebookFriends();
			// Waits for both the begin and the end event; the end event reports zero invites.
			Frames(() => Statistics("endFriendsInvite").Length == 1 && Statistics("beginFriendsInvite").Length == 1);
			Assert.Equal(1, invites);
			Assert.Single(Statistics("beginFriendsInvite"));
			Assert.Equal(0, JsonDocument.Parse(Statistics("endFriendsInvite")[0].Json).RootElement.GetProperty("invitesCount").GetInt32());

			// With the shown count cleared, the popup is due; showing it once makes it no longer
			// due.
			PlayerPrefs.DeleteKey("RATE_US_POPUP_SHOWN_COUNT");
			Assert.True(social.NeedShowRateUsPopup());
			social.ShowRateUsPopup();
			Assert.False(social.NeedShowRateUsPopup());
			// One frame lets the popup appear in the dump.
			EngineLoop.RunFrame();
			string screen = ScreenDevice.Execute("dump");
			Assert.Contains("\"Enjoying the game?\"", screen);
			// The platform variable is Android only while Accept is clicked, then restored, and
			// the windows pool is destroyed.
			var platform = Environment.GetEnvironmentVariable("PLAYER_PLATFORM");
			try
			{
				Environment.SetEnvironmentVariable("PLAYER_PLATFORM", "Android");
				ScreenDevice.Execute("click UI/System/GUI_BasePopup(Clone)/_btnAccept");
			}
			finally
			{
				Environment.SetEnvironmentVariable("PLAYER_PLATFORM", platform);
				UnityEngine.Object.DestroyImmediate(UISystem.WindowsPool.Instance.gameObject);
			}
			// On Android, Accept opens the Google Play store page.
			Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=", Printed);
		}
	}
}
