/*
 * Runs the real game loop from a fresh Director to the main menu against in-process GameServers,
 * then works the UI by object path through ScreenDevice. It checks both what is on the screen and
 * the server-side account that the player's actions change. Each test builds its own servers and
 * clears the saved account key and daily-event day, and Dispose stops the servers afterwards.
 * Frames pumps EngineLoop until a condition holds and fails the test at its deadline, while
 * RunFrames pumps a fixed count for checks that something never appears. Purchases go through
 * either the core loop's default billing manager or PaidStore, which StartGame injects before the
 * menu is reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Client.Core;
using Client.CoreLoop;
using Servers;
using Services.Billing;
using Shared.CommonData;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Client.Tests
{
	/// <summary>
	/// The main menu's screens and dialogs as a person reaches them: the game runs to its main menu against the
	/// stand-in servers (in-process, free ports) and the tests click on the screen device.
	/// </summary>
	[Collection("engine")]
	public class MainMenuScreensTests : IDisposable
	{
		/// <summary>
		/// Scene path prefixes passed as given to ScreenDevice.Find and click commands, so the
		/// layer folder and the '(Clone)' suffix are part of every lookup built on them.
		/// </summary>
		private const string Menu = "UI/Normal/GUI_2_0_mainmenu_screen(Clone)/";
		private const string OfferWindow = "UI/Blocker/GUI_special_offer_window(Clone)/";

		/// <summary>A store that takes the money (the stand-in answers unpaid) and sells a subscription: what the player pays with here.</summary>
		private sealed class PaidStore : IBillingManager, IPurchaseProductData
		{
			/// <summary>
			/// Product ids passed to BuyProduct, in call order, which the tests compare with the
			/// expected purchases.
			/// </summary>
			public readonly List<string> Bought = new List<string>();
			public string ProductId { get { return "premium_month"; } }
			public PurchaseProductTypes Type { get { return PurchaseProductTypes.Subscription; } }
			public PurchaseProductGroup Group { get { return PurchaseProductGroup.Default; } }
			public bool ProductsLoaded { get { return true; } }
			public string GetLastSubscriptionId() { return null; }
			public void TryGetProductsInfo(IEnumerable<IPurchaseProductData> products) { }
			public IProductInfo GetProductById(string id) { return null; }
			/// <summary>
			/// Only this class's own product id resolves to content info; any other id, such as an
			/// offer's, gets null.
			/// </summary>
			public IPurchaseProductData GetProductContentInfoById(string productId) { return productId == ProductId ? this : null; }
			public IEnumerable<IProductInfo> GetProductsByGroup(PurchaseProductGroup group)
			{
				// A new ProductInfo is built on each call, whatever the group, so the item mall
				// sees one subscription titled 'Premium month'.
				var subscription = new ProductInfo();
				subscription.Deserialize(new Dictionary<string, object> { { "productId", ProductId }, { "title", "Premium month" } });
				return new IProductInfo[] { subscription };
			}
			/// <summary>
			/// Calls back at once, because products already count as loaded.
			/// </summary>
			public void RegisterOnInit(Action callback) { callback(); }
			public void UnregisterOnInit(Action callback) { }
			/// <summary>
			/// Records the id and reports success before BuyProduct returns, so the answer reaches
			/// the caller within the same click.
			/// </summary>
			public bool BuyProduct(string productId, Action<bool, string> callback) { Bought.Add(productId); callback(true, "paid"); return true; }
			public bool RestorePurchases() { return false; }
		}

		/// <summary>
		/// Collects the servers' log; the banner test counts download requests in it.
		/// </summary>
		private readonly StringWriter mServerLog = new StringWriter();
		private readonly GameServers mServers;
		/// <summary>
		/// Set by StartGame and cleared by EndGame, so Dispose destroys a director only while one
		/// is still alive.
		/// </summary>
		private GameObject mDirector;
		/// <summary>
		/// Read by reflection from the Director's non-public field, so the test can swap the
		/// billing manager and reach the chat storage.
		/// </summary>
		private CoreLoopStateMachine mCoreLoop;

		public MainMenuScreensTests()
		{
			// Port 0 on each server lets the system pick a free port.
			mServers = new GameServers(new ServerOptions { AuthPort = 0, MetaTcpPort = 0, BattlePort = 0, Log = mServerLog });
			GameTestSetup.Prepare(mServers);
			// Points the daily event download at the in-process auth server.
			GameConfig.GetInstance().DailyEventUrl.Set(mServers.AuthUrl + "daily_event");
			// Deleting both keys starts each test with no saved account and no record of the day
			// the daily event was last shown.
			PlayerPrefs.DeleteKey("AccountKey");
			PlayerPrefs.DeleteKey("DAILY_EVENT_LAST_SHOWN_DAY");
		}

		/// <summary>Ends the game's run (its director and windows) as the player's quitting would.</summary>
		private void EndGame()
		{
			// Both the director and the windows pool are destroyed, and the field is cleared, so a
			// later StartGame in the same test begins a fresh run and Dispose skips the director.
			UnityEngine.Object.DestroyImmediate(mDirector);
			mDirector = null;
			UnityEngine.Object.DestroyImmediate(UISystem.WindowsPool.Instance.gameObject);
		}

		private static void RunFrames(int count)
		{
			// Each frame is followed by a 10 ms pause, so 100 frames take at least a second; a
			// condition wait cannot prove that something stays hidden.
			for (int i = 0; i < count; i++)
			{
				EngineLoop.RunFrame();
				System.Threading.Thread.Sleep(10);
			}
		}

		public void Dispose()
		{
			// Servers are stopped even when a test failed part-way; the director is destroyed only
			// if the test left it running.
			if (mDirector != null)
				UnityEngine.Object.DestroyImmediate(mDirector);
			mServers.Stop();
		}

		/// <summary>Starts the game (with the store given, else the stand-in's) and runs it to its main menu.</summary>
		private Account StartGame(IBillingManager store = null)
		{
			mDirector = new GameObject("Director");
			mDirector.AddComponent<Director>();
			// One frame lets the Director start and create its core loop before the private field
			// is read.
			EngineLoop.RunFrame();
			mCoreLoop = (CoreLoopStateMachine)typeof(Director).GetField("mCoreLoop", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Director.Instance);
			// The store is swapped before any frame runs towards the main menu, so every purchase
			// in the session goes through it.
			if (store != null)
				mCoreLoop.BillingManager = store;
			// Waits up to 30 seconds for both the MainMenu state and the player's common data.
			Frames(() => mCoreLoop.CurrentStateType == CoreLoopState.MainMenu && ((PlayerDataLegacy)mCoreLoop.PlayerData).HasCommonData, 30);
			// The game stores its account key in PlayerPrefs; FindByKey returns the server's own
			// account object, so tests read and change the player's state directly.
			return mServers.State.FindByKey(PlayerPrefs.GetString("AccountKey"));
		}

		private static void Frames(Func<bool> done, double seconds = 5)
		{
			// The condition is checked before each frame, so one that is already true returns
			// without running a frame; after the deadline the assert fails with the seconds in its
			// message.
			var deadline = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < deadline, "not done within " + seconds + " s");
				EngineLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
			}
		}

		private static bool Shown(string path)
		{
			var go = ScreenDevice.Find(path);
			// A missing object and an inactive one both count as not shown.
			return go != null && go.activeInHierarchy;
		}

		private static void Click(string path)
		{
			// Fails with the path when the target is missing or hidden, instead of sending a click
			// to nothing.
			Assert.True(Shown(path), path + " is not on the screen");
			ScreenDevice.Execute("click " + path);
		}

		private bool Enabled(string button)
		{
			// Throws when the button is not found, unlike Shown, which returns false.
			return ScreenDevice.Find(OfferWindow + button).GetComponent<UnityEngine.UI.Button>().interactable;
		}

		[Fact]
		public void ASpecialOfferBoughtFromTheHomeWidgetGivesItsProductAndEnds()
		{
			var store = new PaidStore();
			var player = StartGame(store);
			Frames(() => Shown(Menu + "_specialOffer"));
			// Hero 3 is the offer's product and is not yet owned.
			Assert.False(player.Heroes.ContainsKey(3));

			Click(Menu + "_specialOffer/specialOfferBtn");
			Frames(() => Shown(OfferWindow + "buyButton"));
			Click(OfferWindow + "buyButton");
			// The window closing marks the purchase finished; only then are the store and the
			// account checked.
			Frames(() => !Shown(OfferWindow + "buyButton"));

			// The offer is bought under its own product id, not the store's subscription id.
			Assert.Equal(new[] { "offer_hero_3" }, store.Bought);
			Assert.True(player.Heroes.ContainsKey(3));
			Assert.Empty(player.SpecialOffers);
			// With no offers left, the home widget hides as well.
			Frames(() => !Shown(Menu + "_specialOffer"));
		}

		[Fact]
		public void AnOfferTheServerRefusesLeavesTheWindowOpenToTryAgainOrClose()
		{
			var player = StartGame(new PaidStore());
			// The account is shared with the server threads, so it is changed under the state's
			// lock; owning hero 3 beforehand sets up the refusal this test expects.
			lock (mServers.State.Sync)
				player.Heroes.Add(3, new OwnedHero(3));
			Frames(() => Shown(Menu + "_specialOffer"));
			Click(Menu + "_specialOffer/specialOfferBtn");
			Frames(() => Shown(OfferWindow + "buyButton"));

			Click(OfferWindow + "buyButton");
			// The buy button turns off at once on the click, while the request is under way.
			Assert.False(Enabled("buyButton"));
			// Both buttons turn back on after the refusal, and the offer stays on the account.
			Frames(() => Enabled("buyButton") && Enabled("closeButton"));
			Assert.Single(player.SpecialOffers);

			Click(OfferWindow + "closeButton");
			// Closing takes effect without running a frame, and the home widget stays because the
			// offer is still held.
			Assert.False(Shown(OfferWindow + "buyButton"));
			Assert.True(Shown(Menu + "_specialOffer"));
		}

		[Fact]
		public void HoldingABuffShowsItsTooltipWhichOnlyItsOwnerTakesAway()
		{
			StartGame();
			// A drag by 0 0 holds the buff in place, and the tooltip shows at once.
			ScreenDevice.Execute("drag " + Menu + "_imgXPBuff 0 0");
			Assert.Equal("Experience boost", ScreenDevice.Find("UI/High/Tooltip(Clone)/_lblTitle").GetComponent<TMPro.TextMeshProUGUI>().text);

			ScreenDevice.Execute("drag " + Menu + "_imgEnergonBuff 0 0");
			// Releasing the first buff after the second has taken the tooltip must leave it
			// showing; only the current holder's release hides it.
			ScreenDevice.Execute("release " + Menu + "_imgXPBuff");
			Assert.Equal("Energon boost", ScreenDevice.Find("UI/High/Tooltip(Clone)/_lblTitle").GetComponent<TMPro.TextMeshProUGUI>().text);

			ScreenDevice.Execute("release " + Menu + "_imgEnergonBuff");
			Assert.False(Shown("UI/High/Tooltip(Clone)"));
		}

		[Fact]
		public void TheDailyEventShowsOnceADayButNotAtTheFirstLaunch()
		{
			StartGame();
			// First launch: 100 frames pass with no daily event.
			RunFrames(100);
			Assert.False(Shown("UI/High/DailyEvent(Clone)"));
			EndGame();

			// The second start shows the event with its More and Close buttons, and Close hides it
			// at once.
			StartGame();
			Frames(() => Shown("UI/High/DailyEvent(Clone)"));
			Assert.True(Shown("UI/High/DailyEvent(Clone)/MoreButton"));
			Click("UI/High/DailyEvent(Clone)/CloseButton");
			Assert.False(Shown("UI/High/DailyEvent(Clone)"));
			EndGame();

			// A third start on the same day does not show it again.
			StartGame();
			RunFrames(100);
			Assert.False(Shown("UI/High/DailyEvent(Clone)"));
		}

		/// <summary>The store's answers to the purchases.</summary>
		private sealed class StoreAnswers : IBillingObserver
		{
			/// <summary>
			/// Each answer is stored as the product id, a colon and the answer text, in arrival
			/// order.
			/// </summary>
			public readonly List<string> Answers = new List<string>();
			public void OnLoadProductsDidFinished(List<IProductInfo> products) { }
			public void OnPaymentAnswer(IPaymentTransaction transaction, string answer, bool isSuccess) { Answers.Add(transaction.ProductId + ": " + answer); }
		}

		[Fact]
		public void TheStoreAnswersUnpaidAndTheOfferStays()
		{
			var player = StartGame();
			var store = new StoreAnswers();
			((IBillingObservable)mCoreLoop.BillingManager).RegisterObserver(store);
			Frames(() => Shown(Menu + "_specialOffer"));
			Click(Menu + "_specialOffer/specialOfferBtn");
			Frames(() => Shown(OfferWindow + "buyButton"));
			Click(OfferWindow + "buyButton");
			Frames(() => store.Answers.Count > 0);

			// The default store answers 'unpaid' for the offer's product: the window stays usable,
			// the offer stays, and no hero is granted.
			Assert.Equal(new[] { "offer_hero_3: unpaid" }, store.Answers);
			Assert.True(Shown(OfferWindow + "buyButton") && Enabled("buyButton"));
			Assert.Single(player.SpecialOffers);
			Assert.False(player.Heroes.ContainsKey(3));
		}

		[Fact]
		public void TheOfferWindowShowsItsBannerDownloadedOnceThenFromTheCache()
		{
			StartGame();
			Frames(() => Shown(Menu + "_specialOffer"));
			// The window is opened twice, and both times the banner must be a texture 128 pixels
			// wide with no spinner left.
			for (int shown = 0; shown < 2; shown++)
			{
				Click(Menu + "_specialOffer/specialOfferBtn");
				Frames(() => Shown(OfferWindow + "offerBanner"));
				Assert.False(Shown(OfferWindow + "spinner"));
				Assert.Equal(128, ScreenDevice.Find(OfferWindow + "offerBanner").GetComponent<UnityEngine.UI.Image>().sprite.texture.width);
				Click(OfferWindow + "closeButton");
			}
			// A single download request appears in the server log across both openings, so the
			// second banner came from a cache.
			Assert.Single(mServerLog.ToString().Split('\n'), l => l.Contains("GET /special_offer.png"));
		}

		private const string ItemMall = "UI/Normal/GUI_item_mall_screen(Clone)/";
		private const string Popup = "UI/System/GUI_BasePopup(Clone)/";

		[Fact]
		public void TheItemMallsSubscriptionIsSoldByTheCoreLoopsStore()
		{
			var store = new PaidStore();
			StartGame(store);
			Click(Menu + "_tabPanel/ItemMall");
			Frames(() => Shown(ItemMall + "_btnSubscription"));
			Click(ItemMall + "_btnSubscription");
			// The title comes from the ProductInfo that PaidStore.GetProductsByGroup builds.
			Assert.Equal("Premium month", Label(Popup + "_lblTitle"));

			Click(Popup + "_btnAccept");
			// The accept click buys through the injected store within the click and closes the
			// popup.
			Assert.Equal(new[] { "premium_month" }, store.Bought);
			Assert.False(Shown(Popup + "_btnAccept"));
		}

		private const string Chat = "UI/Normal/ChatScreen(Clone)/";
		private const string Rooms = "UI/High/LanguageRoomsPopup(Clone)/";

		private static string Label(string path)
		{
			return ScreenDevice.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
		}

		private static void Say(string text)
		{
			// Types into the chat input, then clicks send; Click asserts that the send button is
			// shown.
			ScreenDevice.Execute("type " + Chat + "_input " + text);
			Click(Chat + "_btnSend");
		}

		[Fact]
		public void AChatMessageSentGoesToThePlayersRoomAndIsListed()
		{
			var player = StartGame();
			Click(Menu + "_btnChat");
			// An empty list with no spinner means the room loaded and holds no messages.
			Frames(() => Shown(Chat + "_emptyList") && !Shown(Chat + "_spinner"));
			Assert.Equal("English", Label(Chat + "_lblRoom"));

			Say("Hello @Bob");
			Frames(() => Shown(Chat + "_messages/Message1"));

			// The server keeps messages per room id; exactly one is in the player's room, with the
			// text and the sender id.
			var sent = Assert.Single(mServers.State.ChatMessages[player.LanguageRoom]);
			Assert.Equal("Hello @Bob", sent.Content);
			Assert.Equal(player.PlayerId, sent.UserId);
			Assert.True(Shown(Chat + "_messages/Separator0"));
			Assert.Equal(player.Name, Label(Chat + "_messages/Message1/_lblName"));
			// The listed message sits at index 1 after separator 0; in the label the mention
			// '@Bob' is wrapped in a color tag, while the stored content stays plain.
			Assert.Equal("Hello <color=#FFC800>@Bob</color>", Label(Chat + "_messages/Message1/_lblMessage"));
			Assert.True(Shown(Chat + "_messages/Message1/_headerLeft"));
			Assert.False(Shown(Chat + "_emptyList"));
		}

		[Fact]
		public void ARoomChosenInTheLanguageRoomsPopupMovesThePlayerAndListsThatRoom()
		{
			var player = StartGame();
			Click(Menu + "_btnChat");
			Frames(() => Shown(Chat + "_emptyList") && !Shown(Chat + "_spinner"));
			Say("in English");
			Frames(() => Shown(Chat + "_messages/Message1"));

			Click(Chat + "_btnRooms");
			// The popup lists rooms by index, and index 0, the current room, is marked selected.
			Frames(() => Shown(Rooms + "scroll/1"));
			Assert.Equal("Russian (Русский)", Label(Rooms + "scroll/1/label"));
			Assert.True(Shown(Rooms + "scroll/0/selection"));
			Assert.False(Shown(Rooms + "scroll/1/selection"));
			Click(Rooms + "scroll/1/button");

			// Choosing index 1 moves the player to room id 2 and shows an empty list, and the
			// first room's message is removed from the screen.
			Frames(() => Label(Chat + "_lblRoom") == "Русский" && Shown(Chat + "_emptyList"));
			Assert.Equal(2, player.LanguageRoom);
			Assert.False(Shown(Rooms + "scroll"));
			Assert.Null(ScreenDevice.Find(Chat + "_messages/Message1"));

			Click(Chat + "_btnRooms");
			Frames(() => Shown(Rooms + "scroll/0"));
			Click(Rooms + "scroll/0/button");
			// Returning to index 0 lists the English message again.
			Frames(() => Shown(Chat + "_messages/Message1"));
			Assert.Equal("in English", Label(Chat + "_messages/Message1/_lblMessage"));
		}

		[Fact]
		public void ARoomTheServerRefusesLeavesThePlayerInItsRoom()
		{
			var player = StartGame();
			Click(Menu + "_btnChat");
			Frames(() => Shown(Chat + "_emptyList") && !Shown(Chat + "_spinner"));
			bool refreshed = false;
			// The flag is set when the chat info refresh fires, which the test waits for after the
			// room change.
			mCoreLoop.ChatStorage.InfoWasRefreshed += p => refreshed = true;

			// Room 99 is requested directly through the chat storage rather than the popup; after
			// the refusal, the account and the storage both stay in room 1.
			mCoreLoop.ChatStorage.ChangeRoom(99);
			Frames(() => refreshed);

			Assert.Equal(1, player.LanguageRoom);
			Assert.Equal(1, mCoreLoop.ChatStorage.CurrentLanguageRoom.Id);
			Assert.Equal("English", Label(Chat + "_lblRoom"));
			Assert.True(Shown(Chat + "_emptyList"));
		}
	}
}
