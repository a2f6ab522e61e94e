using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Client.Core;
using Client.Network;
using Client.Network.Photon;
using Meta.Client.Network;
using MetaGame;
using Network.Core;
using Shared.Battle;
using Shared.BinarySerializer;
using Shared.Protocol;
using Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Client.Tests
{
	/// <summary>Every test runs the engine stand-in as the player does: from the repository root (Assets/).</summary>
	internal static class PlayerDirectories
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			var root = new DirectoryInfo(AppContext.BaseDirectory);
			while (!File.Exists(Path.Combine(root.FullName, "Client.sln")))
				root = root.Parent;
			Directory.SetCurrentDirectory(root.FullName);
			Environment.SetEnvironmentVariable("PLAYER_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "client-tests-" + Environment.ProcessId));
		}
	}

	/// <summary>The game's log as the game tests read it.</summary>
	internal sealed class LogRecorder : Log.ILogConsumer
	{
		public readonly List<string> Lines = new List<string>();
		public bool IsOptional { get { return true; } }
		public void Message(string text, Log.Severity severity, string[] stack) { lock (Lines) Lines.Add(text); }
		public void AddRef() { }
		public void Release() { }
		public string[] Take(string prefix) { lock (Lines) return Lines.Where(l => l.StartsWith(prefix, StringComparison.Ordinal)).ToArray(); }
	}

	/// <summary>What each game test does before it starts the game.</summary>
	internal static class GameTestSetup
	{
		public static readonly LogRecorder Recorded = new LogRecorder();

		static GameTestSetup()
		{
			Log.AddConsumer(Recorded, false);
		}

		/// <summary>
		/// The SDK listeners an earlier game left go: they outlive its Director (DontDestroyOnLoad), and the
		/// stand-ins answer the first one found.
		/// </summary>
		public static void DropListeners()
		{
			foreach (string name in new[] { "BillingListener", "LocalPushListener", "ZendeskListener" })
				for (GameObject listener; (listener = GameObject.Find(name)) != null;)
					UnityEngine.Object.DestroyImmediate(listener);
		}

		/// <summary>
		/// A Director another test made (through Director.Instance) is not this game's start, and its
		/// windows and listeners go with it; the servers start, the game is pointed at them, the log is cleared.
		/// </summary>
		public static void Prepare(GameServers servers)
		{
			if (MonoSingleton<Director>.Exists)
				UnityEngine.Object.DestroyImmediate(Director.Instance.gameObject);
			if (UISystem.WindowsPool.Instance != null)
				UnityEngine.Object.DestroyImmediate(UISystem.WindowsPool.Instance.gameObject);
			DropListeners();
			servers.Start();
			GameConfig.GetInstance().AuthServerAddress.Set(servers.AuthUrl);
			lock (Recorded.Lines) Recorded.Lines.Clear();
		}
	}

	/// <summary>
	/// The game from its start (the Director, as the player adds it) to the main menu and out, against the stand-in
	/// servers in-process on free ports. One engine for the class: each test starts a Director and ends the run.
	/// </summary>
	[Collection("engine")]
	public class GameStartTests : IDisposable
	{
		private static readonly LogRecorder sLog = GameTestSetup.Recorded;
		private readonly StringWriter mServerLog = new StringWriter();
		private GameServers mServers;
		private GameObject mDirector;

		public GameStartTests()
		{
			UseServers(1, 2);
		}

		/// <summary>The servers the game plays against: players matchmaking puts in a battle, seconds a battle lasts.</summary>
		private void UseServers(int playersPerBattle, int battleSeconds)
		{
			if (mServers != null)
				mServers.Stop();
			mServers = new GameServers(new ServerOptions { AuthPort = 0, MetaTcpPort = 0, BattlePort = 0, BattleSeconds = battleSeconds, PlayersPerBattle = playersPerBattle, Log = mServerLog });
			GameTestSetup.Prepare(mServers);
		}

		public void Dispose()
		{
			if (mDirector != null)
				UnityEngine.Object.DestroyImmediate(mDirector);
			mServers.Stop();
		}

		private void StartGame()
		{
			mDirector = new GameObject("Director");
			mDirector.AddComponent<Director>();
			Frames(() => sLog.Take("CoreLoop: ").Any(l => l.EndsWith("-> MainMenu")), 30);
		}

		private static void Frames(Func<bool> done, double seconds)
		{
			var deadline = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < deadline, "not done within " + seconds + " s: " + string.Join(" | ", sLog.Take("CoreLoop: ")));
				EngineLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>Back until the game quits: a window shown over the main menu (the special offer after a battle) takes the first.</summary>
		private static void Quit()
		{
			int frames = 0;
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("-> ApplicationQuit") || (frames++ % 10 == 0 && ScreenDevice.Execute("back") == null), 5);
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void TheGameGoesThroughItsStatesToTheMainMenuAndQuitsOnBack()
		{
			PlayerPrefs.DeleteKey("AccountKey");
			StartGame();

			Assert.Equal(new[]
			{
				"CoreLoop: start in LoadExtraData",
				"CoreLoop: LoadExtraData -> Init",
				"CoreLoop: Init -> Loading",
				"CoreLoop: Loading -> Authorization",
				"CoreLoop: Authorization -> MetaServerConnect",
				"CoreLoop: MetaServerConnect -> MainMenu",
			}, sLog.Take("CoreLoop: "));
			string name = mServers.State.FindByKey(PlayerPrefs.GetString("AccountKey")).Name;
			string screen = ScreenDevice.Execute("dump");
			Assert.Contains("GUI_2_0_mainmenu_screen(Clone)/_tabPanel/Heroes [Button, GUIMainMenuStateButtonView]", screen);
			Assert.Contains("GUI_2_0_mainmenu_screen(Clone)/_lblPlayerName [TextMeshProUGUI] \"" + name + "\"", screen);

			Quit();
			Assert.Equal("CoreLoop: MainMenu -> ApplicationQuit", sLog.Take("CoreLoop: ").Last());
		}

		[Fact]
		public void ALoginWithAKeyTheServerDoesNotKnowDropsItAndGoesOnAsANewGuest()
		{
			const string unknown = "0123456789abcdef0123456789abcdef";
			PlayerPrefs.SetString("AccountKey", unknown);
			StartGame();

			Assert.Contains(sLog.Take("Authorization: "), l => l.StartsWith("Authorization: login failed, 401") && l.EndsWith("(PlayerNotFound)"));
			Assert.Equal(new[] { "Authorization: login", "Authorization: create guest", "Authorization: login" }, sLog.Take("Authorization: ").Where(l => !l.Contains("failed")));
			string key = PlayerPrefs.GetString("AccountKey");
			Assert.NotEqual(unknown, key);
			Assert.NotNull(mServers.State.FindByKey(key));
			Quit();
		}
	
		private const string MainMenu = "UI/Normal/GUI_2_0_mainmenu_screen(Clone)/";

		/// <summary>The core loop's states from the main menu on, each "A -> B".</summary>
		private static string[] StatesSinceMainMenu()
		{
			return sLog.Take("CoreLoop: ").SkipWhile(l => !l.EndsWith("-> MainMenu")).Skip(1).Select(l => l.Substring("CoreLoop: ".Length)).ToArray();
		}

		/// <summary>Clicks what the screen shows at the path, once it shows it.</summary>
		private static void Click(string path)
		{
			Frames(() => ScreenDevice.Execute("dump").Contains(path + " ["), 10);
			Assert.StartsWith("click: ", ScreenDevice.Execute("click " + path));
		}

		[Fact]
		public void ABattleFromThePlayButtonIsAcceptedPlayedAndEndsWithItsScoreboardBackInTheMainMenu()
		{
			UseServers(1, 4);
			StartGame();
			string name = mServers.State.FindByKey(PlayerPrefs.GetString("AccountKey")).Name;
			Click(MainMenu + "_btnPlay");
			Click("UI/High/GUI_accept_battle_screen(Clone)/_btnAccept");
			// The hero's abilities (the first hero described) are on their buttons; the result lists the player.
			Frames(() => ScreenDevice.Execute("dump").Contains("Joystick(Clone)/_controlPanel/_buttonPanel/_ability3Button ["), 10);
			// A pressed ability's cast reaches the battle server, once the hero is the player's to control;
			// its button counts the slot's cooldown down.
			Frames(() => mServerLog.ToString().Contains(": 1 s: "), 5);
			Click("UI/Normal/Joystick(Clone)/_controlPanel/_buttonPanel/_ability1Button");
			Frames(() => mServerLog.ToString().Contains(" casts ability "), 2);
			Frames(() => ScreenDevice.Execute("dump").Contains("_ability1Button/_spriteController/_cooldownSprite ["), 2);
			Frames(() => ScreenDevice.Execute("dump").Contains("GUI_4_7_scoreboardafterbattle(Clone)/leftTeam/_objTeamContent/ScoreHeroSlot(Clone)/_playerName/_name [TextMeshProUGUI] \"" + name + "\""), 10);
			Click("UI/High/GUI_4_7_scoreboardafterbattle(Clone)/BtnContinue");
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("-> MainMenu"), 5);

			Assert.Equal(new[] { "MainMenu -> SyncLobby", "SyncLobby -> BattleLoading", "BattleLoading -> Battle", "Battle -> BattleResults", "BattleResults -> MainMenu" }, StatesSinceMainMenu());
			Assert.Contains("Battle results: victory after 4 s", sLog.Take("Battle results: "));
			string screen = ScreenDevice.Execute("dump");
			Assert.Contains(MainMenu + "_btnPlay [", screen);
			Assert.DoesNotContain("scoreboard", screen);
			// The player owns no hero: no pick (no click), the first hero described is played.
			Assert.Matches(@"opened on arena \d+ for pid \d+ hero 1\b", mServerLog.ToString());
			Quit();
		}

		[Fact]
		public void TheHeroTappedInTheBeforeBattleWindowIsTheHeroTheBattleIsOpenedWith()
		{
			lock (mServers.State.Sync)
			{
				Account player = mServers.State.CreateAccount();
				player.Heroes.Add(1, new OwnedHero(1));
				player.Heroes.Add(2, new OwnedHero(2));
				PlayerPrefs.SetString("AccountKey", player.AccountKey);
			}
			const string Pick = "UI/Normal/GUI_3_4_beforebattle_screen(Clone)/_heroesScroll/";
			StartGame();
			Click(MainMenu + "_btnPlay");
			Click("UI/High/GUI_accept_battle_screen(Clone)/_btnAccept");
			Frames(() => ScreenDevice.Execute("dump").Contains(Pick + "hero1/_lblName [TextMeshProUGUI] \"Archer\""), 10);
			Assert.DoesNotContain("opened on arena", mServerLog.ToString());
			Assert.DoesNotContain("GUI_accept_battle_screen", ScreenDevice.Execute("dump"));
			Click(Pick + "hero1/_btnHero");
			Click("UI/High/GUI_4_7_scoreboardafterbattle(Clone)/BtnContinue");
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("-> MainMenu"), 5);

			Assert.Matches(@"opened on arena \d+ for pid \d+ hero 2\b", mServerLog.ToString());
			Assert.DoesNotContain("beforebattle", ScreenDevice.Execute("dump"));
			Quit();
		}

		[Fact]
		public void APveMissionFromThePveMenuIsPlayedAndEndsWithItsResultBackInTheMainMenu()
		{
			StartGame();
			Click(MainMenu + "_btnPve");
			Assert.Contains("UI/Normal/PVEMenu(Clone)/_missionsScroll/slot0/MissionName [TextMeshProUGUI] \"First Mission\"", ScreenDevice.Execute("dump"));
			Click("UI/Normal/PVEMenu(Clone)/_missionsScroll/slot0/missionButton");
			Click("UI/High/AfterBattlePVE(Clone)/_continueButton");
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("-> MainMenu"), 5);

			Assert.Equal(new[] { "MainMenu -> PVEMenuState", "PVEMenuState -> SyncLobby", "SyncLobby -> BattleLoading", "BattleLoading -> Battle", "Battle -> BattleResults", "BattleResults -> MainMenu" }, StatesSinceMainMenu());
			Assert.Contains("Battle loading: pve_mission_1 as Role(1:0)", sLog.Take("Battle loading: "));
			Quit();
		}

		[Fact]
		public void OneBackInThePveMenuGoesBackToTheMainMenuOnly()
		{
			StartGame();
			Click(MainMenu + "_btnPve");
			ScreenDevice.Execute("back");
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("-> MainMenu"), 5);

			Assert.Equal(new[] { "MainMenu -> PVEMenuState", "PVEMenuState -> MainMenu" }, StatesSinceMainMenu());
			Quit();
		}

		private const string Accept = "UI/High/GUI_accept_battle_screen(Clone)/_btnAccept";

		/// <summary>Frames of the game with the second player's meta connection serviced between them.</summary>
		private static void Frames(IBaseNetwork second, Func<bool> done, double seconds)
		{
			Frames(() =>
			{
				second.Service();
				return done();
			}, seconds);
		}

		[Fact]
		public void ThePlayButtonWaitsForASecondPlayerTheAcceptsAreCountedAndATeamMadeAnewAfterADeclineCanBeAccepted()
		{
			UseServers(2, 2);
			StartGame();
			Click(MainMenu + "_btnPlay");
			Frames(() => mServerLog.ToString().Contains("waits in the queue (1 of 2)"), 5);
			Assert.DoesNotContain("GUI_accept_battle_screen", ScreenDevice.Execute("dump"));

			long other;
			var second = ServerTests.ConnectGuest(mServers, out other);
			try
			{
				ServerTests.Battle(second, BattleSubCommand.JoinBattle, ServerTests.Join(BattleScriptType.R101));
				Frames(second, () => ScreenDevice.Execute("dump").Contains("GUI_accept_battle_screen(Clone)/_lblAccepted [TextMeshProUGUI] \"0/2\""), 5);
				Assert.Matches(@"team for battle \d+: pid \d+ 'Guest\d+', pid " + other + " ", mServerLog.ToString());
				Click(Accept);
				Frames(second, () => ScreenDevice.Execute("dump").Contains("GUI_accept_battle_screen(Clone)/_lblAccepted [TextMeshProUGUI] \"1/2\""), 5);

				// The second player declined and plays again: the game joins again, and the new team's window takes its accept.
				ServerTests.Battle(second, BattleSubCommand.JoinBattle, ServerTests.Join(BattleScriptType.R101));
				Frames(second, () => Regex.Matches(mServerLog.ToString(), "team for battle ").Count == 2 && ScreenDevice.Execute("dump").Contains("_lblAccepted [TextMeshProUGUI] \"0/2\""), 5);
				Assert.DoesNotContain(Accept + " [Button, UIButtonView] not interactable", ScreenDevice.Execute("dump"));
				Click(Accept);
				Frames(second, () => Regex.Matches(mServerLog.ToString(), "AcceptTeam #\\d+: Success \\(1 of 2 accepted\\)").Count == 2, 5);
			}
			finally
			{
				second.Stop();
			}
			ScreenDevice.Execute("back");
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("SyncLobby -> MainMenu"), 5);
			Quit();
		}

		[Fact]
		public void ThePlayerOnTeamBOfABattleAgainstAnotherPlayerSeesItsDefeat()
		{
			UseServers(2, 2);
			StartGame();
			long other;
			var second = ServerTests.ConnectGuest(mServers, out other);
			var battle = new ClientNetwork(other, new PhotonEndPointFactory(new EndPointSettings { disconnectTimeout = 5000, connectTimeout = 1500 }), new BattleEvents());
			try
			{
				// The other player waits first: team A is its.
				ServerTests.Battle(second, BattleSubCommand.JoinBattle, ServerTests.Join(BattleScriptType.R101));
				Click(MainMenu + "_btnPlay");
				Click(Accept);
				Frames(() => mServerLog.ToString().Contains("(1 of 2 accepted)"), 5);
				ServerTests.Battle(second, BattleSubCommand.AcceptTeam, null);
				ServerTests.Battle(second, BattleSubCommand.ViewHero, new ViewHeroRequest(1));
				Frames(second, () => mServerLog.ToString().Contains("opened on arena"), 5);
				var node = (AcceptBattleResponse)ServerTests.Battle(second, BattleSubCommand.GetBattleNode, null).ResponseData;
				ushort port = Convert.ToUInt16(node.battleHost.Split(':')[1]);
				bool connected = false;
				battle.OnConnect = () => connected = true;
				string error;
				Assert.True(((IBaseNetwork)battle).ConnectToFrontServer(new ServerInfo { ServerHost = "127.0.0.1", TcpPort = port, UdpPort = port, ServerName = node.battleNode, ServerKey = node.token }, out error), error);
				Frames(battle, () => connected, 6);
				using (var ready = new BattleProtocol.Serializer(false).ToArray(new MessageWrapper(MessageType.ReadyForBattle, null)))
					((IBaseNetwork)battle).Send(new MessageData(ready.DataCopy()));
				Frames(battle, () => sLog.Take("Battle results: ").Any(), 20);
			}
			finally
			{
				((IBaseNetwork)battle).Stop();
				second.Stop();
			}
			Assert.Contains("Battle loading: pvp_map_1 as Role(2:0)", sLog.Take("Battle loading: "));
			Assert.StartsWith("Battle results: defeat after ", sLog.Take("Battle results: ").Single());
			// Its row is on the right, team B's side, of the after-battle scoreboard.
			Frames(() => ScreenDevice.Execute("dump").Contains("GUI_4_7_scoreboardafterbattle(Clone)/rightTeam/_objTeamContent/ScoreHeroSlot(Clone)/_nameHighlight [Image]"), 5);
			Click("UI/High/GUI_4_7_scoreboardafterbattle(Clone)/BtnContinue");
			Quit();
		}

		/// <summary>The other player's battle connection: what the battle server sends it is not read.</summary>
		private sealed class BattleEvents : IRCallProcessor
		{
			public void ProcessRCall(IEndPoint endPoint, MessageData data)
			{
			}
		}

		[Fact]
		public void APveMissionSurrenderedShowsItsTimeAndNoQuestRow()
		{
			UseServers(1, 60);
			StartGame();
			Click(MainMenu + "_btnPve");
			Click("UI/Normal/PVEMenu(Clone)/_missionsScroll/slot0/missionButton");
			Frames(() => sLog.Take("Battle: ").Contains("Battle: started"), 10);
			// The battle server's clock, not the wall clock: its ticks may lag on a loaded machine.
			Frames(() => mServerLog.ToString().Contains(": 2 s: "), 10);
			Click("UI/Normal/SettingsButton(Clone)");
			Click("UI/High/GUI_4_2_ingamesettings_screen(Clone)/BtnSurrenderButton");
			Frames(() => ScreenDevice.Execute("dump").Contains("UI/High/AfterBattlePVE(Clone)/_continueButton ["), 5);

			string screen = ScreenDevice.Execute("dump");
			Assert.Matches("AfterBattlePVE\\(Clone\\)/TimeLabel \\[TextMeshProUGUI\\] \"00:0[1-9]\"", screen);
			Assert.Contains("WinLose/DefeatText", screen);
			Assert.DoesNotContain("LblProgress", screen);
			Click("UI/High/AfterBattlePVE(Clone)/_continueButton");
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("-> MainMenu"), 5);
			Quit();
		}

		[Fact]
		public void ABattleWhoseServerIsLostEndsWithoutAResultInTheMainMenu()
		{
			StartGame();
			Click(MainMenu + "_btnPlay");
			Click("UI/High/GUI_accept_battle_screen(Clone)/_btnAccept");
			Frames(() => sLog.Take("Battle: ").Contains("Battle: started"), 10);
			mServers.Battle.Stop();
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("-> MainMenu"), 10);

			Assert.Equal("Battle -> MainMenu", StatesSinceMainMenu().Last());
			Assert.Empty(sLog.Take("Battle results: "));
			Assert.DoesNotContain("Joystick", ScreenDevice.Execute("dump"));
			Quit();
		}
	}
}
