/*
 * Drives the game client through its main menu screens against in-process game servers, and checks
 * both the server's account state and the text dump of the UI. Each test gets fresh servers and a
 * fresh guest. The constructor starts the servers, StartGame waits until the client reaches the
 * main menu with its meta data, and Dispose tears both down. Tests act through Click and Open,
 * which send commands to ScreenDevice and pump EngineLoop frames, then poll with Frames until the
 * dump or the server's Account shows the result. Player returns the server's own account object,
 * so tests read balances from it and also edit it to set up a case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Client.Core;
using Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Client.Tests
{
	/// <summary>
	/// The main menu's screens as a player reaches them: the game against the stand-in servers, clicks on the
	/// stand-in's screen device, what the meta server then holds and what the screen shows.
	/// </summary>
	[Collection("engine")]
	public class MainMenuMetaScreensTests : IDisposable
	{
		/// <summary>
		/// Root path of the main menu screen in the dump; every tab button path is built on it.
		/// </summary>
		private const string Menu = "UI/Normal/GUI_2_0_mainmenu_screen(Clone)/";
		/// <summary>
		/// Each test instance owns its own servers; their log is collected in a StringWriter that
		/// no test reads.
		/// </summary>
		private readonly GameServers mServers = new GameServers(new ServerOptions { AuthPort = 0, MetaTcpPort = 0, BattlePort = 0, Log = new StringWriter() });
		/// <summary>
		/// GameObject holding the client's Director; StartGame replaces it and Dispose destroys it.
		/// </summary>
		private GameObject mDirector;

		/// <summary>
		/// xUnit builds a new instance per test, so every test first starts the servers and then a
		/// new game whose auth address comes from those running servers.
		/// </summary>
		public MainMenuMetaScreensTests()
		{
			// Start must come before StartGame, which reads mServers.AuthUrl and waits for a login
			// against it.
			mServers.Start();
			StartGame();
		}

		/// <summary>A new game (a new guest) against the servers, in the main menu with its data; the news read nowhere yet.</summary>
		private void StartGame()
		{
			// A second StartGame in the same test, as in the no-feed test, finds a Director and a
			// windows pool left behind; both are destroyed immediately so the new Director builds
			// its own.
			if (MonoSingleton<Director>.Exists)
				UnityEngine.Object.DestroyImmediate(Director.Instance.gameObject);
			if (UISystem.WindowsPool.Instance != null)
				UnityEngine.Object.DestroyImmediate(UISystem.WindowsPool.Instance.gameObject);
			GameConfig.GetInstance().AuthServerAddress.Set(mServers.AuthUrl);
			// Without a saved account key the game starts as a new guest; Player() later finds the
			// account by the key saved again.
			PlayerPrefs.DeleteKey("AccountKey");
			// Deleting the stored news clears which items were marked read, so the news test sees
			// both items unread.
			string newsStorage = Path.Combine(PersistentDataPath.persistentDataPath, "News");
			if (Directory.Exists(newsStorage))
				Directory.Delete(newsStorage, true);
			// Adding Director starts the client's core loop; the wait below allows 30 s because it
			// covers login and the meta data, against 5 s for later UI steps.
			mDirector = new GameObject("Director");
			mDirector.AddComponent<Director>();
			// In the main menu with the artefacts, the market and the shop's products from the meta server.
			Frames(() => Director.Instance.CoreLoop != null && Director.Instance.CoreLoop.CurrentStateType == CoreLoop.CoreLoopState.MainMenu && PlayerData().BlackMarketData.Get() != null
				&& PlayerData().ArtefactsData.Get() != null && PlayerData().ProductsData.Get() != null, 30);
		}

		public void Dispose()
		{
			// NewsUrl lives in the GameConfig singleton, which outlives this instance; one test
			// points it at another address, so it is reset before the next test's game starts.
			GameConfig.GetInstance().NewsUrl.Set(string.Empty);
			// The client is destroyed before the servers it talks to are stopped.
			UnityEngine.Object.DestroyImmediate(mDirector);
			mServers.Stop();
		}

		/// <summary>
		/// Client-side player data of the current core loop; valid only once StartGame has reached
		/// the main menu.
		/// </summary>
		private PlayerDataLegacy PlayerData()
		{
			return Director.Instance.CoreLoop.PlayerData;
		}

		/// <summary>
		/// Finds the server's account by the key the client saved in PlayerPrefs; the result is the
		/// server's live object, so setting its Balance or Inventory changes what the server then
		/// charges against.
		/// </summary>
		private Account Player()
		{
			return mServers.State.FindByKey(PlayerPrefs.GetString("AccountKey"));
		}

		/// <summary>
		/// The device's dump of the current UI as text: object paths with their components in
		/// brackets and label text in quotes, searched by the asserts by substring or regex.
		/// </summary>
		private static string Screen()
		{
			return ScreenDevice.Execute("dump");
		}

		/// <summary>
		/// Polls done, running one engine frame and sleeping 5 ms between checks, and fails the
		/// test once the given seconds have passed. done is checked before any frame, so a
		/// condition that is already true returns without advancing the engine.
		/// </summary>
		private static void Frames(Func<bool> done, double seconds)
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
		/// Clicks the object at path and fails on the device's error answers, then runs one frame
		/// so the click's handlers have run before the dump is read. Effects that need a server
		/// answer still need Frames.
		/// </summary>
		private static void Click(string path)
		{
			string answer = ScreenDevice.Execute("click " + path);
			Assert.DoesNotContain("no active object", answer);
			Assert.DoesNotContain("failed:", answer);
			EngineLoop.RunFrame();
		}

		/// <summary>Clicks path and gives what the click wrote to standard output and standard error.</summary>
		private static string ClickWritten(string path)
		{
			var written = new StringWriter();
			var output = Console.Out;
			var error = Console.Error;
			Console.SetOut(written);
			Console.SetError(written);
			try
			{
				Click(path);
			}
			finally
			{
				Console.SetOut(output);
				Console.SetError(error);
			}
			return written.ToString();
		}

		/// <summary>
		/// Roots of the windows reached from the artefacts hub; BuyWindow and Popup sit on the High
		/// and Blocker layers rather than Normal.
		/// </summary>
		private const string Hub = "UI/Normal/GUI_2_30_artefacts_screen(Clone)/";
		private const string Market = "UI/Normal/GUI_2_33_black_market_screen(Clone)/";
		private const string Collection = "UI/Normal/GUI_2_31_artefacts_collection_screen(Clone)/";
		private const string BuyWindow = "UI/High/GUI_2_34_artefact_shard_buy_window(Clone)/";
		private const string Popup = "UI/Blocker/GUI_BasePopup(Clone)/";

		/// <summary>
		/// Clicks button and waits up to 5 s for window in the dump. window may be a deeper path
		/// with label text, so the wait can also cover data arriving, not only the window opening.
		/// </summary>
		private static void Open(string button, string window)
		{
			Click(button);
			Frames(() => Screen().Contains(window), 5);
		}

		/// <summary>
		/// Main menu, then the Artefacts tab, then the black market. The market counts as open only
		/// once its first card's name reads Blade, the card BuyBladeShards buys from.
		/// </summary>
		private void OpenMarket()
		{
			Open(Menu + "_tabPanel/Artefacts", Hub);
			Open(Hub + "blackMarketBtn", Market + "_slotsContainer/_slotCardSample(Clone)/_slotNameLabel [TextMeshProUGUI] \"Blade\"");
		}

		/// <summary>Buys all the Blade shards the market sells up to its next level, through the shard buy dialog.</summary>
		private void BuyBladeShards()
		{
			// The first slot card is the Blade card OpenMarket waited for.
			Open(Market + "_slotsContainer/_slotCardSample(Clone)/_cardButton", BuyWindow);
			Click(BuyWindow + "_buyAllBtn");
			// Waits for both the server's artefact 1 and the card's purchased mark, so later
			// asserts do not read one without the other.
			Frames(() => Player().Artefacts.ContainsKey(1) && Screen().Contains("_slotCardSample(Clone)/_purchasedLabelContainer"), 5);
		}

		[Fact]
		public void TheBlackMarketSellsAnArtefactsShardsFromTheBuyDialog()
		{
			OpenMarket();
			// Read once the market is open, so only the shard purchase changes it afterwards.
			int soft = Player().Balance.SoftValue;
			// A new player can buy each artefact offered (the Epic one's premium slot is not offered).
			Assert.Equal(4, Regex.Matches(Screen(), "_leftCountLabel \\[TextMeshProUGUI\\] \"[56] left\"").Count);
			Assert.DoesNotContain("_purchasedLabelContainer", Screen());

			BuyBladeShards();

			// Five shards at 100, each 1.1 times the one before.
			Assert.Equal(5, Player().Artefacts[1].Count);
			// Five shards from 100, up by 1.1 each: 100 + 110 + 121 + 133 + 146 = 610, with the
			// fractions of 133.1 and 146.41 dropped.
			Assert.Equal(soft - 610, Player().Balance.SoftValue);
			// The market slot counts the five sold, matching the shards now owned.
			Assert.Equal(5, Player().Market.GetArtefactMarketSlotBySlotId(1).Count);
			Assert.Contains("_lblSoftBalance [TextMeshProUGUI] \"" + (soft - 610) + "\"", Screen());
		}

		[Fact]
		public void ARerollConfirmedReplacesTheOffersAndOneBeyondTheBalanceIsRefused()
		{
			OpenMarket();

			// The reroll asks for confirmation first; waiting for the accept button makes sure the
			// popup is up before it is clicked.
			Open(Market + "_rerollBtn", Popup + "_btnAccept");
			Click(Popup + "_btnAccept");
			// Aegis on the first card shows that the offers were replaced.
			Frames(() => Player().Market.CountOfRerolls == 1 && Screen().Contains("_slotCardSample(Clone)/_slotNameLabel [TextMeshProUGUI] \"Aegis\""), 5);
			// The first reroll leaves 70 hard, and the button now asks 60 for the second.
			Assert.Equal(70, Player().Balance.HardValue);
			Assert.Contains(Market + "_priceLabel [TextMeshProUGUI] \"<sprite name=\\\"hard_currency\\\"> 60\"", Screen());

			Open(Market + "_rerollBtn", Popup + "_btnAccept");
			Click(Popup + "_btnAccept");
			// The screen takes one market command at a time: the next waits for this one's answer.
			Frames(() => Screen().Contains(Market + "_priceLabel [TextMeshProUGUI] \"<sprite name=\\\"hard_currency\\\"> 120\""), 5);

			// 120 for the third: the balance holds 10.
			Open(Market + "_rerollBtn", Popup + "_btnAccept");
			// After the second reroll 70 - 60 = 10 hard is left, below the 120 asked, so the
			// server refuses and the popup says so.
			Click(Popup + "_btnAccept");
			Frames(() => Screen().Contains("\"Not enough resources\""), 5);
			// The refused reroll moves neither the count nor the balance.
			Assert.Equal(2, Player().Market.CountOfRerolls);
			Assert.Equal(10, Player().Balance.HardValue);
		}

		[Fact]
		public void TheCollectionUpgradesAnArtefactWithItsShardsAndRefusesItBeyondTheBalance()
		{
			OpenMarket();
			BuyBladeShards();
			// Back from the market to the hub, which holds the collection button; the wait makes
			// sure the market is gone first.
			ScreenDevice.Execute("back");
			Frames(() => !Screen().Contains(Market), 5);
			Open(Hub + "collectionBtn", Collection + "_scroll/row0");
			// Five Blade shards make the artefact upgradable.
			Assert.Contains("\"Upgrade!\"", Screen());

			// Kept so the lines below read and set one and the same server account.
			var player = Player();
			int soft = player.Balance.SoftValue;
			// 100 soft is below the 500 the first upgrade costs, so the server refuses it and the
			// level stays 1.
			player.Balance = new Shared.Meta.Currencies(player.Balance.HardValue, 100, 0, 0);
			Click(Collection + "_infoPanel/_upgradeButton");
			Frames(() => Screen().Contains("\"Not enough resources\""), 5);
			Assert.Equal(1, player.Artefacts[1].Level);
			// Cancel closes the refusal popup so the upgrade button can be clicked again.
			Click(Popup + "_btnCancel");

			// Restores the soft balance read before; hard stays as it is.
			player.Balance = new Shared.Meta.Currencies(player.Balance.HardValue, soft, 0, 0);
			Click(Collection + "_infoPanel/_upgradeButton");
			Frames(() => player.Artefacts[1].Level == 2, 5);
			// The upgrade used up all five shards as well as 500 soft.
			Assert.Equal(0, player.Artefacts[1].Count);
			Assert.Equal(soft - 500, player.Balance.SoftValue);
			// The client takes the new balance and level too; the stat and its gain each with one sign.
			Frames(() => Screen().Contains("_lblSoftBalance [TextMeshProUGUI] \"" + (soft - 500) + "\""), 5);
			// The stat shows its current +15 and, in green, the +7 the next level adds; at level 3
			// it reads 15 + 7 = 22.
			Assert.Contains(Collection + "_infoPanel/_statSample(Clone)/_statValue [TextMeshProUGUI] \"+15 <color=#7ADF5A>+7</color>\"", Screen());

			// The top level takes no shards: coins alone.
			Click(Collection + "_infoPanel/_upgradeButton");
			// At Max level the stat shows no further gain.
			Frames(() => Screen().Contains(Collection + "_scroll/row0/slots0/_infoLabel [TextMeshProUGUI] \"Max level\""), 5);
			Assert.Equal(3, player.Artefacts[1].Level);
			Assert.Equal(soft - 2000, player.Balance.SoftValue);
			Assert.Contains(Collection + "_infoPanel/_statSample(Clone)/_statValue [TextMeshProUGUI] \"+22\"", Screen());
		}

		private const string Powers = "UI/Normal/GUI_2_20_summonerspower_screen(Clone)/";

		[Fact]
		public void ThePowersTabShowsThePowersAndAChosenOneLockedBelowItsLevel()
		{
			// The enabled powers by their unlock level (Rally is disabled); the first one chosen.
			Open(Menu + "_tabPanel/Powers", Powers + "_lblPowerName [TextMeshProUGUI] \"Heal\"");
			string screen = Screen();
			// Heal is chosen first, so the cooldown label is Heal's.
			Assert.Contains(Powers + "_lblCooldownTime [TextMeshProUGUI] \"Cooldown: 90 s\"", screen);
			// The fourth enabled power unlocks at level 8.
			Assert.Contains(Powers + "_buttonsGrid/_buttons3/_lblUnlockLvl [TextMeshProUGUI] \"Unlocks at level 8\"", screen);
			// The trailing space limits the match to _buttons4 itself: there is no fifth button.
			Assert.DoesNotContain(Powers + "_buttonsGrid/_buttons4 ", screen);

			// A power above the player's level: its details say from which level it can be taken.
			Click(Powers + "_buttonsGrid/_buttons2");
			screen = Screen();
			Assert.Contains(Powers + "_lblPowerName [TextMeshProUGUI] \"Ignite\"", screen);
			Assert.Contains(Powers + "_lblCastType [TextMeshProUGUI] \"Enemy\"", screen);
			// Ignite needs account level 4, above a new player's level.
			Assert.Contains(Powers + "_lblUnlockCondition [TextMeshProUGUI] \"Reach account level 4 to unlock this power.\"", screen);

			Click(Powers + "_buttonsGrid/_buttons1");
			// Blink is within the player's level, so its unlock condition label is disabled.
			Assert.Contains(Powers + "_lblUnlockCondition [TextMeshProUGUI(disabled)]", Screen());
			Assert.Contains(Powers + "_lblPowerName [TextMeshProUGUI] \"Blink\"", Screen());
		}

		private const string Missions = "UI/Normal/GUI_missions_screen(Clone)/";
		private const string MissionInfo = "UI/Normal/GUI_mission_info_screen(Clone)/";

		/// <summary>
		/// Waits for mission and inventory data, since the token counts come from the inventory.
		/// The Missions tab is opened only when its screen is not already up, so this also works
		/// from the list after back.
		/// </summary>
		private void OpenMission(string slot)
		{
			Frames(() => PlayerData().PveMissions.Get() != null && PlayerData().InventoryData.Get().ItemsCount > 0, 5);
			if (!Screen().Contains(Missions))
				Open(Menu + "_tabPanel/Missions", Missions + "_missionsScroll/slot0");
			// slot is the cell name in the list, slot0 for the first mission.
			Open(Missions + "_missionsScroll/" + slot + "/missionButton", MissionInfo);
		}

		/// <summary>
		/// Auto fight asks for confirmation; after it is accepted, the server's answer sets the
		/// status label, which is waited for with the expected text.
		/// </summary>
		private static void AutoComplete(string status)
		{
			Click(MissionInfo + "_btnAutoFight");
			Frames(() => Screen().Contains(Popup + "_btnAccept"), 5);
			Click(Popup + "_btnAccept");
			Frames(() => Screen().Contains(MissionInfo + "_lblStatus [TextMeshProUGUI] \"" + status + "\""), 5);
		}

		[Fact]
		public void AMissionOpensAfterTheOneBeforeItAndIsCompletedAutomaticallyForTokens()
		{
			// The tab opens only after the mission data has arrived, so the list is filled.
			Frames(() => PlayerData().PveMissions.Get() != null, 5);
			Open(Menu + "_tabPanel/Missions", Missions + "_missionsScroll/slot0");
			string screen = Screen();
			Assert.Contains(Missions + "_chaptersScroll/chapter0/ChapterName [TextMeshProUGUI] \"The Outskirts\"", screen);
			// For a new player the second cell is locked.
			Assert.Contains(Missions + "_missionsScroll/slot1/LockedSection", screen);

			// The second mission waits for the first.
			Click(Missions + "_missionsScroll/slot1/missionButton");
			// A locked mission shows a popup instead of its info screen.
			Assert.Contains(Popup + "_lblMessage [TextMeshProUGUI] \"Complete the mission before Second Mission in The Outskirts to open it.\"", Screen());
			Assert.DoesNotContain(MissionInfo, Screen());
			Click(Popup + "_btnAccept");

			OpenMission("slot0");
			// A new player starts with 5 tokens.
			Assert.Contains(MissionInfo + "_lblTokens [TextMeshProUGUI] \"5\"", Screen());
			int soft = Player().Balance.SoftValue;

			// Two tokens for the automatic completion: three stars, the loot, the next mission open.
			AutoComplete("Completed with 3 stars");
			Assert.True(Player().PveMissions["pve_mission_1"].Completed);
			// Auto completion costs 2 tokens: 5 - 2 = 3.
			Assert.Equal(3, Player().Inventory[MissionHandlers.TokensItem]);
			// The loot adds 100 soft.
			Assert.Equal(soft + 100, Player().Balance.SoftValue);
			// The info screen's token label follows later, with the client's inventory update.
			Frames(() => Screen().Contains(MissionInfo + "_lblTokens [TextMeshProUGUI] \"3\""), 5);
			// The next-mission button leads straight to the second mission's info screen.
			Open(MissionInfo + "_btnNextMission", MissionInfo + "_lblName [TextMeshProUGUI] \"Second Mission\"");

			// Back on the list the second mission is open.
			ScreenDevice.Execute("back");
			Frames(() => !Screen().Contains(MissionInfo), 5);
			// Completing the first mission unlocked the second cell.
			Assert.Contains(Missions + "_missionsScroll/slot1/AvalibleSection", Screen());

			// Closed before the answer came: the reward still shows, and the reopened mission completes.
			Player().Inventory[MissionHandlers.TokensItem] = 20;
			OpenMission("slot1");
			// Back before the answer: the confirmation popup comes up after the info screen has
			// closed.
			Click(MissionInfo + "_btnAutoFight");
			ScreenDevice.Execute("back");
			Frames(() => Screen().Contains(Popup + "_btnAccept"), 5);
			// Nothing written while accepting names MainMenuMissionInfoScreen, even though that
			// screen is closed.
			Assert.DoesNotContain("MainMenuMissionInfoScreen", ClickWritten(Popup + "_btnAccept"));
			// The reopened second mission then shows as completed.
			OpenMission("slot1");
			AutoComplete("Completed with 3 stars");
		}

		[Fact]
		public void TheAutomaticCompletionBeyondTheTokensAndAFightWithoutHeroesAreRefused()
		{
			OpenMission("slot0");
			// One token is below the 2 an auto completion needs.
			Player().Inventory[MissionHandlers.TokensItem] = 1;

			Click(MissionInfo + "_btnAutoFight");
			Frames(() => Screen().Contains("\"Not enough mission tokens for the automatic completion.\""), 5);
			// The refused mission leaves no progress entry on the server.
			Assert.False(Player().PveMissions.ContainsKey("pve_mission_1"));
			Assert.Equal(1, Player().Inventory[MissionHandlers.TokensItem]);
			Click(Popup + "_btnAccept");
			// Once the error popup is closed the info screen is unchanged.
			Assert.Contains(MissionInfo + "_lblStatus [TextMeshProUGUI] \"Not completed yet\"", Screen());

			// A new player owns no hero: a mission's fight asks for three.
			Click(MissionInfo + "_btnFight");
			// The fight is refused with a message, and the core loop stays in the main menu
			// instead of starting a battle.
			Assert.Contains("\"You need at least three heroes to fight this mission.\"", Screen());
			Assert.Equal(CoreLoop.CoreLoopState.MainMenu, Director.Instance.CoreLoop.CurrentStateType);
		}

		[Fact]
		public void AnActMasteredGivesItsRewardOnce()
		{
			// Enough tokens for three auto completions at 2 each.
			Player().Inventory[MissionHandlers.TokensItem] = 20;
			OpenMission("slot0");
			AutoComplete("Completed with 3 stars");
			Open(MissionInfo + "_btnNextMission", MissionInfo + "_lblName [TextMeshProUGUI] \"Second Mission\"");
			AutoComplete("Completed with 3 stars");
			Open(MissionInfo + "_btnNextMission", MissionInfo + "_lblName [TextMeshProUGUI] \"Third Mission\"");
			AutoComplete("Completed with 3 stars");
			ScreenDevice.Execute("back");
			// Three missions at three stars each fill the act's 9/9.
			Frames(() => Screen().Contains(Missions + "_chaptersScroll/chapter0/ChapterStars [TextMeshProUGUI] \"9/9\""), 5);
			// Read before the act reward, so the assert checks only the reward's amount.
			int hard = Player().Balance.HardValue;

			// The act chosen, mastered: touching it again takes its reward.
			Click(Missions + "_chaptersScroll/chapter0/cellButton");
			Frames(() => Screen().Contains(Popup + "_btnAccept"), 5);
			// The server has credited the reward by the time the popup shows.
			Assert.Equal(hard + MissionHandlers.ActRewardHard, Player().Balance.HardValue);
			Assert.Contains(Popup + "_lblMessage [TextMeshProUGUI] \"<sprite name=\\\"hard_currency\\\"> " + MissionHandlers.ActRewardHard + "\"", Screen());
			Click(Popup + "_btnAccept");
			Frames(() => Screen().Contains(Missions + "_chaptersScroll/chapter0/RewardClaimedGO"), 5);
			// The server records act_1 as rewarded.
			Assert.Contains("act_1", Player().PveActsRewarded);

			// Taken: touching it again asks for nothing.
			Click(Missions + "_chaptersScroll/chapter0/cellButton");
			// A second touch on a claimed act opens no popup.
			Assert.DoesNotContain(Popup, Screen());
		}

		private const string News = "UI/Normal/GUI_news_screen(Clone)/";

		[Fact]
		public void TheNewsAreShownTheOneShownMarkedReadAndItsLinkOpened()
		{
			// The feed (the auth server's) has two unread items: the News tab shows its badge, no other tab one.
			Frames(() => Screen().Contains(Menu + "_tabPanel/News/_imgNotificationBadge [Image]"), 5);
			// Ten tabs show a disabled badge; only News has an enabled one.
			Assert.Equal(10, Regex.Matches(Screen(), "_tabPanel/\\w+/_imgNotificationBadge \\[Image\\(disabled\\)\\]").Count);
			// news1 in the dump means both items are listed.
			Open(Menu + "_tabPanel/News", News + "_newsScroll/news1");
			string screen = Screen();
			// The first item is shown on opening, so news0 is read and loses its badge while news1
			// keeps it.
			Assert.Contains(News + "_content/_lblTitle [TextMeshProUGUI] \"Season of the Forest\"", screen);
			Assert.Contains(News + "_content/_lblText [TextMeshProUGUI] \"The Old Forest is open to every summoner who has taken the Outskirts.\"", screen);
			Assert.Contains(News + "_content/_imgNews [Image]", screen);
			Assert.Contains(News + "_newsScroll/news1/_unreadBadge", screen);
			Assert.DoesNotContain(News + "_newsScroll/news0/_unreadBadge", screen);

			// The second one: shown, read; no link, no link button. Nothing unread is left.
			Click(News + "_newsScroll/news1/_button");
			// news1 has no link, so no link button is shown.
			screen = Screen();
			Assert.Contains(News + "_content/_lblTitle [TextMeshProUGUI] \"The black market\"", screen);
			Assert.DoesNotContain(News + "_content/_btnLink", screen);
			Assert.DoesNotContain(News + "_newsScroll/news1/_unreadBadge", screen);
			// With both items read, the News tab's badge is disabled.
			Assert.Contains(Menu + "_tabPanel/News/_imgNotificationBadge [Image(disabled)]", screen);

			Click(News + "_newsScroll/news0/_button");
			// Back on the first item, which has a link; its button writes the URL it opens, which
			// ClickWritten captures.
			Assert.Contains("Application.OpenURL: https://example.com/news/season-of-the-forest", ClickWritten(News + "_content/_btnLink"));
		}

		[Fact]
		public void WithoutAFeedTheNewsScreenSaysThereIsNoNews()
		{
			// An address with no feed behind it; StartGame runs again so the new Director uses it.
			GameConfig.GetInstance().NewsUrl.Set("http://127.0.0.1:1/news");
			StartGame();
			Open(Menu + "_tabPanel/News", News);
			Frames(() => Screen().Contains(News + "_lblNoNews [TextMeshProUGUI] \"No news yet.\""), 5);
			// With the feed failed, neither a content panel nor list entries are shown.
			Assert.DoesNotContain(News + "_content", Screen());
			Assert.DoesNotContain(News + "_newsScroll/news0", Screen());
		}

		private const string ItemMall = "UI/Normal/GUI_item_mall_screen(Clone)/";

		[Fact]
		public void TheItemMallSellsResourcePacksAndRefusesOneBeyondTheBalance()
		{
			// The mall's packs are read only once the inventory data has arrived.
			Frames(() => PlayerData().InventoryData.Get().ItemsCount > 0, 5);
			Open(Menu + "_tabPanel/ItemMall", ItemMall + "_resourcesSection/_slots0/_lblName [TextMeshProUGUI] \"Mission tokens\"");
			Assert.Contains(ItemMall + "_resourcesSection/_slots0/_lblPrice [TextMeshProUGUI] \"<sprite name=\\\"hard_currency\\\"> 20\"", Screen());
			// A single pack is offered; the trailing space matches _slots1 exactly.
			Assert.DoesNotContain(ItemMall + "_resourcesSection/_slots1 ", Screen());
			int hard = Player().Balance.HardValue;

			// Five mission tokens for 20 hard.
			Click(ItemMall + "_resourcesSection/_slots0");
			// The client's inventory reaches StartTokens + 5 after the purchase answer.
			Frames(() => PlayerData().InventoryData.Get().GetItemCount(MissionHandlers.TokensItem) == MissionHandlers.StartTokens + 5, 5);
			Assert.Equal(hard - 20, Player().Balance.HardValue);
			Assert.Contains("_lblHardBalance [TextMeshProUGUI] \"" + (hard - 20) + "\"", Screen());

			// Not more than the balance holds.
			var player = Player();
			// 10 hard is under the pack's price of 20, so the next purchase is refused.
			player.Balance = new Shared.Meta.Currencies(10, player.Balance.SoftValue, 0, 0);
			Click(ItemMall + "_resourcesSection/_slots0");
			Frames(() => Screen().Contains("\"Your balance does not hold the price of this pack.\""), 5);
			// The refused purchase leaves tokens and balance as they were.
			Assert.Equal(MissionHandlers.StartTokens + 5, Player().Inventory[MissionHandlers.TokensItem]);
			Assert.Equal(10, Player().Balance.HardValue);
		}

		[Fact]
		public void TheItemMallsSubscriptionButtonOpensTheOfferWhichSaysWhenTheStoreHasNone()
		{
			Open(Menu + "_tabPanel/ItemMall", ItemMall + "_btnSubscription");
			Click(ItemMall + "_btnSubscription");
			// The store stand-in sells no subscription: the offer says so and only closes.
			const string Offer = "UI/System/GUI_BasePopup(Clone)/";
			// The offer popup sits on the System layer, not the Blocker layer the other popups
			// use.
			string screen = Screen();
			Assert.Contains(Offer + "_lblTitle [TextMeshProUGUI] \"Premium\"", screen);
			Assert.Contains(Offer + "_lblMessage [TextMeshProUGUI] \"The premium account cannot be bought here.\"", screen);
			Assert.Contains(Offer + "_lblAcceptButton [TextMeshProUGUI] \"Close\"", screen);
			Click(Offer + "_btnAccept");
			Assert.DoesNotContain(Offer, Screen());
			// Closing the offer leaves the mall screen in place.
			Assert.Contains(ItemMall + "_btnSubscription", Screen());
		}

		[Fact]
		public void TheAlertPopupsNoButtonClosesItWithoutItsAction()
		{
			OpenMarket();
			int hard = Player().Balance.HardValue;

			// The reroll's confirmation (GUIMessageAlertController's dialog): its no button only closes it.
			Open(Market + "_rerollBtn", Popup + "_btnCancel");
			Click(Popup + "_btnCancel");
			Assert.DoesNotContain(Popup, Screen());
			// Frames run after the cancel, so any request it had sent would have had time to
			// change the server's count or balance.
			for (int i = 0; i < 10; i++)
				EngineLoop.RunFrame();
			Assert.Equal(0, Player().Market.CountOfRerolls);
			Assert.Equal(hard, Player().Balance.HardValue);
		}

		/// <summary>
		/// First cell of the friends list, and the rates part of the profile screen.
		/// </summary>
		private const string Friends = "UI/Normal/FriendsScreen(Clone)/_friendsScroll/friend0/";
		private const string Rates = "UI/Normal/PlayerProfileScreen(Clone)/_ratesSection/_mainContent/";

		/// <summary>A friend of the player on the server whose saved battles are won, won, lost, then won three times.</summary>
		private Account FriendWithBattles()
		{
			// The server state is changed under its Sync lock, as the own-profile test does too.
			lock (mServers.State.Sync)
			{
				Account friend = mServers.State.CreateAccount();
				friend.Name = "Rated";
				// The friendship is set as confirmed on both accounts.
				friend.Friends[Player().PlayerId] = Shared.Protocol.FriendRequestStatus.Confirmed;
				Player().Friends[friend.PlayerId] = Shared.Protocol.FriendRequestStatus.Confirmed;
				// Results in order win, win, defeat, win, win, win: the streak after the defeat is
				// 3, which the profile test expects.
				foreach (var result in new[] { Shared.Meta.BattleResultType.Win, Shared.Meta.BattleResultType.Win, Shared.Meta.BattleResultType.Defeat,
					Shared.Meta.BattleResultType.Win, Shared.Meta.BattleResultType.Win, Shared.Meta.BattleResultType.Win })
					friend.BattleResults.Add(new Shared.Protocol.SaveAsyncBattleResultRequest(Shared.Meta.BattleType.AsyncPVP,
						new[] { new Shared.Meta.BattlePlayerResult { PlayerId = friend.PlayerId, ResultType = result } }, 0));
				return friend;
			}
		}

		[Fact]
		public void AFriendsProfileButtonOpensTheProfileWithTheFriendsRates()
		{
			// The friend must exist on the server before the Friends tab asks for the list.
			FriendWithBattles();
			Open(Menu + "_tabPanel/Friends", Friends + "_playerName/_name [TextMeshProUGUI] \"Rated\"");

			Click(Friends + "_btnProfile");

			// Win streak 3 from the friend's saved results.
			Frames(() => Screen().Contains(Rates + "_lblWinStreak [TextMeshProUGUI] \"3\""), 5);
			Assert.Contains(Rates + "_lblKillCount [TextMeshProUGUI] \"0\"", Screen());
			// The profile opens over the friends screen: back goes back to it.
			ScreenDevice.Execute("back");
			EngineLoop.RunFrame();
			// One frame after back, the profile's rates are gone and the friend's cell shows
			// again.
			Assert.DoesNotContain("PlayerProfileScreen(Clone)/_ratesSection [", Screen());
			Assert.Contains(Friends + "_btnProfile", Screen());
		}

		[Fact]
		public void AProfileTheMetaServerRefusesShowsNoRates()
		{
			FriendWithBattles();
			Open(Menu + "_tabPanel/Friends", Friends + "_playerName/_name [TextMeshProUGUI] \"Rated\"");

			// A player the server does not know, through the cell's profile event.
			ScreenDevice.Find(Friends.TrimEnd('/')).GetComponent<FriendCell>().OnButtonProfileClicked(new Client.UI.FriendData { Id = 999999 });

			// With the profile refused, each rate shows --.
			Frames(() => Screen().Contains(Rates + "_lblWinStreak [TextMeshProUGUI] \"--\""), 5);
			Assert.Contains(Rates + "_lblWinLoseMVP [TextMeshProUGUI] \"--/--\"", Screen());
		}

		[Fact]
		public void TheHomeScreensPlayerInfoButtonOpensThePlayersOwnProfile()
		{
			// One saved win for the player, added under the server's lock before the profile
			// opens.
			lock (mServers.State.Sync)
				Player().BattleResults.Add(new Shared.Protocol.SaveAsyncBattleResultRequest(Shared.Meta.BattleType.AsyncPVP,
					new[] { new Shared.Meta.BattlePlayerResult { PlayerId = Player().PlayerId, ResultType = Shared.Meta.BattleResultType.Win } }, 0));

			Click(Menu + "_btnPlayerInfo");

			// Streak 1 from that single win.
			Frames(() => Screen().Contains(Rates + "_lblWinStreak [TextMeshProUGUI] \"1\""), 5);
			// While the profile is shown, the home screen's player info button is not in the dump.
			Assert.DoesNotContain(Menu + "_btnPlayerInfo ", Screen());
			ScreenDevice.Execute("back");
			EngineLoop.RunFrame();
			Assert.DoesNotContain("PlayerProfileScreen(Clone)/_ratesSection [", Screen());
			// After back, the home screen and its button return.
			Assert.Contains(Menu + "_btnPlayerInfo [Button", Screen());
		}

		[Fact]
		public void TheFirstHomeScreenHasNoTabChosenAndATabWithNoScreenLeavesTheTabsAsTheScreenShownHasThem()
		{
			// Matches an enabled highlight image, the mark of a chosen tab; disabled ones read
			// Image(disabled) and do not match.
			const string Chosen = @"_tabPanel/\w+/_imgHighlight \[Image\]\n";
			// The first home screen has no tab chosen.
			Assert.Empty(Regex.Matches(Screen(), Chosen));
			Click(Menu + "_tabPanel/Quests");
			// Quests has no screen: after the click its button stays interactable, with nothing
			// after its components.
			Assert.Contains(Menu + "_tabPanel/Quests [Button, GUIMainMenuStateButtonView]\n", Screen());

			Open(Menu + "_tabPanel/Powers", Powers);
			Click(Menu + "_tabPanel/Inventory");
			string screen = Screen();
			Assert.Contains(Menu + "_tabPanel/Inventory [Button, GUIMainMenuStateButtonView]\n", screen);
			// Opening Powers made its tab not interactable; clicking Inventory, which has no
			// screen, leaves Powers that way and as the only highlight.
			Assert.Contains(Menu + "_tabPanel/Powers [Button, GUIMainMenuStateButtonView] not interactable", screen);
			Assert.Equal("_tabPanel/Powers/_imgHighlight [Image]\n", Assert.Single(Regex.Matches(screen, Chosen)).Value);
			Assert.Contains(Powers, screen);
		}
	}
}
