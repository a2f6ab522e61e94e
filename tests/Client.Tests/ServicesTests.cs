/*
 * Runs the game's client services through their own code: billing, offers, reports, stored battle
 * results, recent players, sound, news, device info, tutorial units, the store page, local pushes
 * and the sound-bank cache. Each test gets a fresh GameServers instance. Guests log in over HTTP
 * and connect a MetaNetwork the same way as the server tests. The shared Pump runs one engine
 * frame and then services every registered meta network on each pass, so both scheduled engine
 * work and network answers make progress. The class is in the "engine" collection, so xUnit runs
 * its tests one at a time with others in that collection, since they share the engine's global
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using Client.Core;
using Client.CoreLoop;
using Client.Sound;
using Meta.Client.Network;
using Meta.Offers;
using MetaGame;
using Reports;
using Servers;
using Services.Billing;
using Services.DeviceInfoSender;
using Services.PushNotifications;
using Services.PushNotifications.Local;
using Shared;
using Shared.CommonData;
using Shared.Meta;
using Shared.Meta.Karma;
using Shared.Protocol;
using TASystem;
using UnityEngine.StandIn;
using Xunit;

namespace Client.Tests
{
	/// <summary>The game's services through their own code, against the stand-in servers and SDK stand-ins.</summary>
	[Collection("engine")]
	public class ServicesTests : IDisposable
	{
		/// <summary>
		/// Unlike the server tests, this sets no TeamSeconds.
		/// </summary>
		private readonly GameServers mServers = new GameServers(new ServerOptions { AuthPort = 0, MetaTcpPort = 0, BattlePort = 0, Log = new StringWriter() });
		private readonly System.Net.Http.HttpClient mHttp = new System.Net.Http.HttpClient();
		private readonly List<MetaNetwork> mNetworks = new List<MetaNetwork>();

		public ServicesTests()
		{
			// Called before the servers start, for every test.
			GameTestSetup.DropListeners();
			mServers.Start();
		}

		public void Dispose()
		{
			// Only the networks made through Connect are stopped here. The device-info test stops
			// its own network.
			mNetworks.ForEach(n => n.Stop());
			mServers.Stop();
			mHttp.Dispose();
		}

		private sealed class Product : IPurchaseProductData
		{
			public string ProductId { get; set; }
			public PurchaseProductTypes Type { get; set; }
			public PurchaseProductGroup Group { get; set; }
		}

		/// <summary>
		/// Only PlayerID can be set. The other members return fixed values, and PlayerIDLong is
		/// derived from PlayerID.
		/// </summary>
		private sealed class PlayerInfo : Services.Statistic.IPlayerInfoProvider
		{
			public long PlayerID { get; set; }
			public string PlayerName { get { return null; } }
			public string FacebookId { get { return null; } }
			public int SyncPvPBattles { get { return 0; } }
			public int AsyncPvPBattles { get { return 0; } }
			public short PlayerLevel { get { return 1; } }
			public IDLong<IClient> PlayerIDLong { get { return IDLong<IClient>.DeserializeFrom(PlayerID); } }
			public int SessionOrderId { get { return 0; } }
			public AccountType AccountType { get { return default(AccountType); } }
		}

		private JsonElement Http(string path, string body = null)
		{
			var url = mServers.AuthUrl + path;
			var response = body == null ? mHttp.GetAsync(url).Result : mHttp.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")).Result;
			// Unlike the server tests' helper, this one does not check the status code before
			// parsing.
			return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
		}

		/// <summary>A new guest logged in over HTTP: its player id and the meta server it was given.</summary>
		private ServerInfo Login(out long playerId)
		{
			var guest = Http("create");
			playerId = guest.GetProperty("playerId").GetInt64();
			// The login body here carries only the account key.
			var login = Http("login", JsonSerializer.Serialize(new { accountKey = guest.GetProperty("accountKey").GetString() }));
			return new ServerInfo
			{
				ServerHost = login.GetProperty("host").GetString(),
				TcpPort = (ushort)login.GetProperty("port").GetInt32(),
				ServerName = login.GetProperty("srv").GetString(),
				ServerKey = login.GetProperty("key").GetString(),
			};
		}

		/// <summary>A new guest logged in and connected to the meta server, its session acknowledged.</summary>
		private MetaNetwork Connect(out long playerId)
		{
			var info = Login(out playerId);
			var meta = new MetaNetwork(playerId, 5000, 3000, new DummyResponseWaiter());
			mNetworks.Add(meta);
			string error;
			Assert.True(((global::Client.Network.IBaseNetwork)meta).ConnectToFrontServer(info, out error), error);
			Pump(() => meta.Connected);
			return meta;
		}

		/// <summary>Runs the engine's frames and the meta connections until done (or, when not required, until the time is up).</summary>
		private void Pump(Func<bool> done, double seconds = 5, bool required = true)
		{
			var deadline = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				if (!required && DateTime.UtcNow >= deadline)
					return;
				Assert.True(DateTime.UtcNow < deadline, "not done within " + seconds + " s");
				// One engine frame runs before the networks are serviced on each pass.
				EngineLoop.RunFrame();
				mNetworks.ForEach(n => ((global::Client.Network.IBaseNetwork)n).Service());
				Thread.Sleep(5);
			}
		}

		[Fact]
		public void APurchaseThroughTheStoreIsAnsweredUnpaidAndOnlyOneRunsAtATime()
		{
			var billing = new BillingManager();
			bool initialized = false;
			billing.RegisterOnInit(() => initialized = true);
			billing.TryGetProductsInfo(new[] { new Product { ProductId = "gems_100", Type = PurchaseProductTypes.Consumable } });
			// ProductsLoaded becomes true after frames run, and the init callback has fired by
			// then.
			Pump(() => billing.ProductsLoaded);
			Assert.True(initialized);
			// The store returned no details for the product, yet it can still be bought below.
			Assert.Null(billing.GetProductById("gems_100"));

			var answers = new List<KeyValuePair<bool, string>>();
			// The first purchase is accepted.
			Assert.True(billing.BuyProduct("gems_100", (ok, answer) => answers.Add(new KeyValuePair<bool, string>(ok, answer))));
			// The second is refused because the first is still running.
			Assert.False(billing.BuyProduct("gems_100", (ok, answer) => answers.Add(new KeyValuePair<bool, string>(ok, answer))));
			// An unknown product is refused at once, so its null callback is never called.
			Assert.False(billing.BuyProduct("unknown", null));
			Pump(() => answers.Count > 0);
			// Exactly one answer arrives, for the accepted purchase: not paid, with the text
			// "unpaid".
			Assert.Equal(new KeyValuePair<bool, string>(false, "unpaid"), answers.Single());
			Assert.Null(billing.GetLastSubscriptionId());
		}

		[Fact]
		public void ALimitedOfferIsBoughtWithGameCurrencyAtItsOwnPriceOnly()
		{
			long playerId;
			var meta = Connect(out playerId);
			var offers = new OffersManager();
			offers.Activate(meta);
			var before = mServers.State.FindById(playerId).Balance.SoftValue;
			var results = new List<object>();
			// Offer 101 at 1000 in the second currency slot, which the soft balance check below
			// confirms, succeeds and returns a rewards response.
			offers.BuyLimitedOfferInGame(101, new Currencies(0, 1000, 0, 0), r => results.Add(r), e => results.Add(e));
			// A price of 1 does not match offer 102's own price, so the error callback receives
			// PriceNotFound.
			offers.BuyLimitedOfferInGame(102, new Currencies(0, 1, 0, 0), r => results.Add(r), e => results.Add(e));
			Pump(() => results.Count == 2);

			Assert.IsType<Shared.Protocol.Rewards.RewardsResponse>(results[0]);
			Assert.Equal(Error.PriceNotFound, results[1]);
			// Only the successful offer was charged.
			Assert.Equal(before - 1000, mServers.State.FindById(playerId).Balance.SoftValue);
			// The bought offer granted hero 1.
			Assert.True(mServers.State.FindById(playerId).Heroes.ContainsKey(1));
		}

		[Fact]
		public void AReportReachesTheReportedPlayerAndOneAboutOneselfIsRefused()
		{
			long other, playerId;
			Connect(out other);
			var meta = Connect(out playerId);
			var reports = new ReportManager();
			reports.Activate(meta);
			var states = new List<Error>();
			// A report about another connected player succeeds.
			reports.SendReport(IDLong<Shared.Meta.Common.IPlayer>.DeserializeFrom(other), 7, ReportReason.Afk, states.Add);
			// A report about oneself is refused with BadRequest.
			reports.SendReport(IDLong<Shared.Meta.Common.IPlayer>.DeserializeFrom(playerId), 7, ReportReason.Afk, states.Add);
			Pump(() => states.Count == 2);

			Assert.Equal(new[] { Error.Success, Error.BadRequest }, states);
			// Only the valid report is stored, keyed by the reporter's id, with its battle id and
			// reason.
			var report = mServers.State.FindById(other).ReportsReceived.Single();
			Assert.Equal(playerId, report.Key);
			Assert.Equal(7, report.Value.BattleId);
			Assert.Equal(ReportReason.Afk, report.Value.Reason);
		}

		[Fact]
		public void StoredBattleResultsAreUploadedDroppingRejectedOnesAndGiveTheRecentPlayers()
		{
			long other, playerId;
			var otherMeta = Connect(out other);
			var meta = Connect(out playerId);
			// A unique temporary file per run, deleted in finally.
			var path = Path.Combine(Path.GetTempPath(), "BattleResults-" + Guid.NewGuid().ToString("N") + ".bytes");
			try
			{
				var storage = new BattleResultsStorage(path, new PlayerInfo { PlayerID = playerId });
				var results = new[]
				{
					new BattlePlayerResult { PlayerId = playerId, HeroDescriptionId = 1, ResultType = BattleResultType.Win },
					new BattlePlayerResult { PlayerId = other, HeroDescriptionId = 2, ResultType = BattleResultType.Defeat },
				};
				storage.AddResultAndSave(results, BattleType.AsyncPVP, null, null, false, 0, 1000);
				// A PvE result without its act is refused by the server, and dropped rather than retried.
				storage.AddResultAndSave(results, BattleType.AsyncPVE, null, null, true, 2, 1000);
				storage.AddResultAndSave(results, BattleType.AsyncPVE, "act1", "mission1", true, 2, 1000);

				storage.SendBattleResults(meta);
				var account = mServers.State.FindById(playerId);
				// Only two of the three stored results are accepted. The PvE result without an act
				// is dropped and not retried.
				Pump(() => account.BattleResults.Count == 2);
				Assert.Equal(1, account.AsyncPvpWins);
				// Index 1 is the PvE result that carries its act and mission.
				Assert.Equal("mission1", ((SaveAsyncPveBattleResultRequest)account.BattleResults[1]).MissionId);

				IRecentPlayedStorage recent = new RecentPlayedStorage();
				// A common-data update with a sync PvP win starts the recent-players check.
				recent.CheckForRecentPlayedUpdate(playerId, new Shared.Protocol.PlayerContext.Common { SyncPvpWins = 1 }, meta);
				Pump(() => recent.RecentPlayers.Get().Count == 1);
				Assert.Equal(other, recent.RecentPlayers.Get()[0].playerId);
				// The other player is still connected, so it is shown online.
				Assert.Equal(FriendOnlineStatus.Online, recent.RecentPlayers.Get()[0].onlineStatus);

				otherMeta.Stop();
				var changed = 0;
				recent.RecentPlayers.TypedValueChanged += _ => changed++;
				recent.UpdateRecentPlayedStatus(meta);
				// Stopping the other player's network and asking for statuses again changes the
				// list once, with that player now offline.
				Pump(() => changed == 1 && recent.RecentPlayers.Get()[0].onlineStatus == FriendOnlineStatus.Offline);
				// The status check added no battle results.
				Assert.Equal(2, mServers.State.FindById(playerId).BattleResults.Count);

				// Results saved while an upload is under way are all kept for the next one.
				storage.AddResultAndSave(results, BattleType.AsyncPVP, null, null, false, 0, 1000);
				// The file length with one result stored, taken before an upload starts.
				long oneResult = new FileInfo(path).Length;
				storage.SendBattleResults(meta);
				storage.AddResultAndSave(results, BattleType.AsyncPVP, null, null, false, 0, 1000);
				storage.AddResultAndSave(results, BattleType.AsyncPVP, null, null, false, 0, 1000);
				// Waits until the two results added during the upload are written to the file
				// beyond the first one.
				Pump(() => new FileInfo(path).Length > oneResult);
				storage.SendBattleResults(meta);
				// The earlier 2 accepted results plus the 3 saved afterwards make 5, so none were
				// lost while an upload was under way.
				Pump(() => account.BattleResults.Count == 5);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void SoundFollowsTheSettingsSwitchesBankSetsAndPlaysOneTrackAtATime()
		{
			// The resource system makes the sound files' cache before the sound starts.
			new SoundFilesCache(SoundFilesCache.ROOT_PATH);
			var config = GameConfig.GetInstance();
			var sound = SoundSystem.Instance;
			Assert.True(AkSoundEngine.IsInitialized());
			config.GameSettings.SetMusicValue(0.5f);
			// A setting of 0.5 becomes an RTPC value of 50, scaled by 100.
			Assert.Equal(50f, AkSoundEngine.RTPCValues["MUSIC_VOLUME"]);
			config.GameSettings.SetAudioEnabled(false);
			// Turning audio off sets the voice volume to 0, and turning it on sets it back to 100.
			Assert.Equal(0f, AkSoundEngine.RTPCValues["VOICE_VOLUME"]);
			config.GameSettings.SetAudioEnabled(true);
			Assert.Equal(100f, AkSoundEngine.RTPCValues["VOICE_VOLUME"]);

			sound.SwitchToUIBanksSet();
			// After the UI switch, the loaded banks include at least these four.
			Assert.Superset(new HashSet<string> { "Init.bnk", "UI.bnk", "UIBattle.bnk", "Emoji.bnk" }, new HashSet<string>(AkSoundEngine.LoadedBanks));
			sound.SwitchToBattleBanksSet(SoundSystem.SoundsSet.PVE);
			// One frame is needed before the battle set is in place. Afterwards exactly these four
			// banks are loaded, sorted ordinally for the comparison.
			EngineLoop.RunFrame();
			Assert.Equal(new[] { "Init.bnk", "PVE.bnk", "SFX.bnk", "UIBattle.bnk" }, AkSoundEngine.LoadedBanks.OrderBy(b => b, StringComparer.Ordinal));

			int posted = AkSoundEngine.PostedEvents.Count;
			// Repeating the current track posts nothing. Switching tracks posts the stop of the
			// old one before the play of the new one, and a sound effect plays alongside the
			// track.
			sound.PlayTrack("Menu");
			sound.PlayTrack("Menu");
			sound.PlayTrack("Battle");
			sound.PlaySound("Play_Click");
			Assert.Equal(new[] { "Play_Menu", "Stop_Menu", "Play_Battle", "Play_Click" }, AkSoundEngine.PostedEvents.Skip(posted).Select(e => e.Key));
			// Every event posted here carries "SoundSystem" as its second value.
			Assert.All(AkSoundEngine.PostedEvents.Skip(posted), e => Assert.Equal("SoundSystem", e.Value));
		}

		/// <summary>A news host: index.json and one image; stops answering once Dispose runs.</summary>
		private sealed class NewsHost : IDisposable
		{
			/// <summary>
			/// These bytes are served for any path that does not end in index.json.
			/// </summary>
			private static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 4, 0, 0, 0, 2, 8, 6, 0, 0, 0 };
			private readonly System.Net.HttpListener mListener = new System.Net.HttpListener();
			public int Requests;

			public NewsHost(string indexJson)
			{
				// The probe binds port 0 to get a free port and then releases it, so the
				// HttpListener can use that port.
				var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
				probe.Start();
				Url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/news";
				probe.Stop();
				mListener.Prefixes.Add(Url + "/");
				mListener.Start();
				// GetContext throws once the listener is closed, which ends this background loop.
				System.Threading.Tasks.Task.Run(() =>
				{
					while (true)
					{
						System.Net.HttpListenerContext context;
						try { context = mListener.GetContext(); } catch (Exception) { return; }
						Interlocked.Increment(ref Requests);
						// A request for index.json gets the given JSON, and any other path gets
						// the image bytes.
						var body = context.Request.Url.AbsolutePath.EndsWith("index.json") ? Encoding.UTF8.GetBytes(indexJson) : Png;
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
				});
			}

			public string Url { get; private set; }

			public void Dispose()
			{
				mListener.Close();
			}
		}

		[Fact]
		public void NewsAreLoadedWithTheirImageMarkedReadAndTheImageComesFromTheDiskCacheLater()
		{
			var index = "{\"News\":[{\"Timestamp\":11,\"Title\":\"Season\",\"ImageFilename\":\"season.png\"}]}";
			var host = new NewsHost(index);
			var news = new News(host.Url);
			news.Init();
			// Clear runs before the check, so the test starts with no stored news.
			news.Clear();
			news.CheckNews();
			// The test waits until the news item, its unread flag and its downloaded image are all
			// in place.
			Pump(() => news.HasUnreadNews.Get() && news.GetNews().Length == 1 && news.GetNews()[0].Image != null);
			Assert.Equal("Season", news.GetNews()[0].Title);
			Assert.Equal(4, news.GetNews()[0].Image.texture.width);
			// Marking timestamp 11 as read clears the unread flag.
			news.SetNewsAsRead(11);
			Assert.False(news.HasUnreadNews.Get());
			host.Dispose();

			// The next start: the host is gone; the read state and the image come from the disk.
			var again = new News(host.Url);
			// LoadNewsData restores the stored read state. CheckNews then finds the host gone, so
			// the image must come from the disk cache.
			again.Init();
			again.LoadNewsData();
			again.CheckNews();
			Pump(() => again.GetNews().Length == 1 && again.GetNews()[0].Image != null);
			Assert.False(again.HasUnreadNews.Get());
			Assert.Equal(2, again.GetNews()[0].Image.texture.height);
		}

		[Fact]
		public void DeviceInfoGoesToTheMetaServerAndThePushServiceTagsAfterTheWait()
		{
			long playerId;
			var info = Login(out playerId);
			// This network is not in mNetworks, so Dispose does not stop it, and it is stopped at
			// the end of the test.
			var meta = global::Client.Network.NetworkLayer.Instance.CreateMetaNetwork(playerId);
			string error;
			Assert.True(((global::Client.Network.IBaseNetwork)meta).ConnectToFrontServer(info, out error), error);
			Pump(() => meta.Connected);
			IPushNotificationService push = new OneSignalWrapper();
			push.Init("app", "project", null, false);
			var sender = new DeviceInfoSender(push);

			sender.OnConnectionAcknowledge();
			var account = mServers.State.FindById(playerId);
			// 9 s of scheduler time after the acknowledgement, followed by 0.2 s of frames, is not
			// yet enough for the device info to be sent.
			Director.Instance.Scheduler.Update(9f);
			Pump(() => false, 0.2, false);
			Assert.Null(account.ExtraData);
			// One more second of scheduler time brings the total to 10 s, and the device info then
			// reaches the account.
			Director.Instance.Scheduler.Update(1f);
			Pump(() => account.ExtraData != null);

			// The offset is in seconds. It is sent to the meta server and also set as a
			// push-service tag.
			var offset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;
			Assert.Equal(offset, account.ExtraData.timeZoneOffsetGMT);
			Assert.Equal(UnityEngine.Application.platform.ToString(), account.ExtraData.unityPlatform);
			IDictionary<string, object> tags = null;
			push.GetTags(t => tags = t);
			Assert.Equal(offset.ToString(), tags["gmt_offset_seconds"]);
			// The time-zone tag is expected to read "invalid".
			Assert.Equal("invalid", tags["freegeoip_time_zone"]);
			meta.Stop();
		}

		/// <summary>A condition that matches when the test says so.</summary>
		public sealed class Waiting : TACondition
		{
			/// <summary>
			/// Holds the active conditions in activation order. Tests index into it, so the order
			/// in which triggers activate matters.
			/// </summary>
			public static readonly List<Waiting> Armed = new List<Waiting>();

			protected override void OnActivate() { Armed.Add(this); }

			protected override void OnDeactivate() { Armed.Remove(this); }

			/// <summary>
			/// Exposes the protected OnMatch so a test can fire a condition by hand.
			/// </summary>
			public void Match() { OnMatch(); }
		}

		/// <summary>An action that records that it ran, with its context as saved.</summary>
		public sealed class Record : TAAction
		{
			public static readonly List<string> Ran = new List<string>();

			protected override void OnExecute()
			{
				// Serializes the context into a new folder and reads its "window" item. An action
				// given no context records null.
				var folder = new StorageFolder("check");
				((ISerializable)_context).Serialize(folder);
				Ran.Add(folder.GetFolder("TASYSTEM_CONTEXT_FOLDER").GetItemAsString("window"));
				OnComplete();
			}
		}

		[Fact]
		public void TutorialUnitsAreSavedLoadedChainedAndEndByTheirFirstMatchingTrigger()
		{
			var first = new TAUnit();
			// The success trigger has one condition.
			first.AddSuccessTrigger().AddConditions(new Waiting());
			// The fail trigger has two conditions, and both must match.
			first.AddFailTrigger().AddConditions(new Waiting(), new Waiting());
			ITAAction show = new Record();
			// Only the success action carries a context, with window set to "shop".
			show.AddContextPair("window", "shop");
			first.AddSuccessAction((TAAction)show);
			first.AddFailAction(new Record());
			// The chained unit's only trigger is a CheckFirstCondition.
			first.ChainNextUnit().AddSuccessTrigger().AddConditions(new CheckFirstCondition());
			var config = new TAConfig();
			config.UnitChains.Add(first);
			var path = Path.Combine(Path.GetTempPath(), "tutorial-" + Guid.NewGuid().ToString("N") + ".xml");
			StorageFolder root = new StorageFolder();
			try
			{
				// The config is saved to a file and read back into a StorageFolder. The test then
				// runs the unit deserialized from that folder, not the original.
				config.Save(path);
				Assert.True(CStorageSerializer.loadFromFile(path, root, false, true));
			}
			finally
			{
				File.Delete(path);
			}
			var loaded = new TAConfig();
			((ISerializable)loaded).Deserialize(root);

			var unit = loaded.UnitChains.Single();
			var ended = new List<string>();
			unit.Setup(u => ended.Add("success"), u => ended.Add("skip"), u => ended.Add("fail"));
			// Armed is static, so it is cleared before activation to drop entries left by earlier
			// runs.
			Waiting.Armed.Clear();
			unit.Activate();
			// Three armed conditions: the success trigger's one first, then the fail trigger's
			// two.
			Assert.Equal(3, Waiting.Armed.Count);
			// One of the two fail conditions is not enough; the success one ends the unit and disarms the rest.
			Waiting.Armed[1].Match();
			Assert.Empty(ended);
			Waiting.Armed[0].Match();
			Assert.Equal(new[] { "success" }, ended);
			Assert.Equal(new[] { "shop" }, Record.Ran);
			// Ending the unit deactivated every condition, including the fail conditions that
			// never matched.
			Assert.Empty(Waiting.Armed);

			unit.Activate();
			Waiting.Armed[1].Match();
			// With both fail conditions matched the unit fails, and the fail action, which has no
			// context, records null.
			Waiting.Armed[2].Match();
			Assert.Equal(new[] { "success", "fail" }, ended);
			Assert.Equal(new[] { "shop", null }, Record.Ran);

			var next = unit.NextUnit;
			// Deserializing restores the chain links in both directions.
			Assert.Same(unit, next.PreviousUnit);
			next.Setup(u => ended.Add("next"), null, null);
			next.Activate();
			// The next unit ends as soon as it is activated, through its CheckFirstCondition
			// trigger.
			Assert.Equal("next", ended.Last());
		}

		[Fact]
		public void TheStorePageIsThePlatformsOwnAndOtherPlatformsHaveNone()
		{
			var store = new StoreWrapper("123", "com.example.game");
			// The platform variable and the console output are saved and restored in finally,
			// since both are process-wide.
			var platform = Environment.GetEnvironmentVariable("PLAYER_PLATFORM");
			var output = Console.Out;
			var written = new StringWriter();
			try
			{
				Environment.SetEnvironmentVariable("PLAYER_PLATFORM", "LinuxPlayer");
				// An unsupported platform throws.
				Assert.Throws<Exception>(() => store.OpenStorePage());
				// From here on console output is captured, because opening a URL writes a line
				// there.
				Console.SetOut(written);
				Environment.SetEnvironmentVariable("PLAYER_PLATFORM", "Android");
				store.OpenStorePage();
				Environment.SetEnvironmentVariable("PLAYER_PLATFORM", "IPhonePlayer");
				store.OpenStorePage();
			}
			finally
			{
				Console.SetOut(output);
				Environment.SetEnvironmentVariable("PLAYER_PLATFORM", platform);
			}
			// Each supported platform opens its own store URL, built from the package name or the
			// numeric app id.
			Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.game", written.ToString());
			Assert.Contains("Application.OpenURL: https://itunes.apple.com/app/id123", written.ToString());
		}

		/// <summary>The player's data with only the artefact research set.</summary>
		public class PlayerDataProxy : System.Reflection.DispatchProxy
		{
			public object ArtefactResearch;

			protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args)
			{
				// Any member call other than the ArtefactResearch getter fails the test.
				Assert.Equal("get_ArtefactResearch", targetMethod.Name);
				return ArtefactResearch;
			}
		}

		private sealed class Pushes : ILocalPushesDelegate
		{
			public readonly List<string> Received = new List<string>();

			public void ReceivedNotification(ID<ILocalNotification> id, string title, string message, bool isLocal)
			{
				// Records each delivered push as "id:message".
				Received.Add(id.SerializeTo() + ":" + message);
			}

			public void ClickOnNotification(ID<ILocalNotification> id, string title, string message, bool isLocal)
			{
			}
		}

		[Fact]
		public void ArtefactResearchPushesAreScheduledAwayFromTheNightAndAPushFiresWhenDue()
		{
			var completeTime = new DateTime(2030, 5, 1, 20, 30, 0, DateTimeKind.Local);
			var research = new Shared.Protocol.PlayerContext.ArtefactResearches(new Shared.Protocol.PlayerContext.ArtefactResearch
			{
				Status = ArtefactResearchStatus.Active,
				CompleteTime = (int)UnixTime.DateTimeToUnixTime(completeTime),
			});
			var playerData = System.Reflection.DispatchProxy.Create<IPlayerData, PlayerDataProxy>();
			((PlayerDataProxy)(object)playerData).ArtefactResearch = new BindType<Shared.Protocol.PlayerContext.IArtefactResearch>(research);
			var pushes = new Pushes();
			var service = new Services.PushNotifications.Local.MrgsImpl.LocalPushService(pushes);
			var manager = new LocalPushManager(service, playerData);
			// Scheduling from one active research produces four notifications: one for completion
			// and three reminders.
			new LocalPushControllerArtefactResearches(manager).ScheduleAll();

			// Sorted by id, so the order matches the order in which they were scheduled.
			var scheduled = service.GetAllNotification().OrderBy(n => n.Id.SerializeTo()).ToList();
			Assert.Equal(new[] { "Your artefact research is complete", "Your artefacts are waiting to be researched", "Your artefacts are waiting to be researched", "Your artefacts are waiting to be researched" }, scheduled.Select(n => n.Message));
			// 20:30 stays; 22:30 and 6:30 are night and come at 9:00; 14:30 stays.
			Assert.Equal(new[] { completeTime, new DateTime(2030, 5, 2, 9, 0, 0), new DateTime(2030, 5, 2, 9, 0, 0), new DateTime(2030, 5, 2, 14, 30, 0) }, scheduled.Select(n => n.Date));

			// The completion push is removed, and a push due now with id 9 is scheduled.
			manager.RemoveLocalNotification(scheduled[0].Id);
			manager.Shedulle(new LocalNotification { Id = ID<ILocalNotification>.DeserializeFrom(9), Message = "now", Date = DateTime.Now });
			// The due push fires only through frames, which Pump runs.
			Pump(() => pushes.Received.Count == 1);
			Assert.Equal("9:now", pushes.Received.Single());
			// The four scheduled pushes, less the removed one, leave 3. The fired push is no
			// longer listed.
			Assert.Equal(3, service.GetAllNotification().Count());
			service.Destroy();
		}

		[Fact]
		public void ADownloadedSoundBankWhoseHashDiffersIsRefusedAndTheCachedVersionStays()
		{
			var root = Path.Combine(Path.GetTempPath(), "SoundBanksCache-" + Guid.NewGuid().ToString("N"));
			try
			{
				var cache = new SoundFilesCache(root);
				var first = new byte[] { 1, 2, 3 };
				// The expected version of a bank is the MD5 hash of its bytes.
				var firstHash = MD5Helper.msdnGetMd5Hash(first);
				Assert.True(cache.AddItem("PVP", AssetBundles.ResourceFileType.SoundBank, firstHash, first));
				Assert.True(cache.IsItemVersionCached("PVP", AssetBundles.ResourceFileType.SoundBank, firstHash));

				var second = new byte[] { 4, 5, 6 };
				var secondHash = MD5Helper.msdnGetMd5Hash(second);
				var corrupt = new byte[] { 4, 5, 7 };
				// The bytes do not match the hash they are offered under, so AddItem refuses them
				// and the new version is not recorded.
				Assert.False(cache.AddItem("PVP", AssetBundles.ResourceFileType.SoundBank, secondHash, corrupt));
				Assert.False(cache.IsItemVersionCached("PVP", AssetBundles.ResourceFileType.SoundBank, secondHash));
				Assert.True(cache.IsItemVersionCached("PVP", AssetBundles.ResourceFileType.SoundBank, firstHash));
				// The cached file still holds the first version's bytes.
				Assert.Equal(first, File.ReadAllBytes(Path.Combine(root, "PVP.bnk")));
			}
			finally
			{
				// Deletes the whole temporary cache directory, even when an assertion fails.
				Directory.Delete(root, true);
			}
		}
	}
}
