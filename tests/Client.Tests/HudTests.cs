/*
 * The battle HUD through a running battle: the client battle (Untrusted.CreateSyncBattleNest) with
 * the battle's view (BattleViewer) as its listener, against a small battle server over the
 * stand-in transport (one hero, the player's, moved by the move commands it gets), under the
 * engine stand-in's frames. The screen is used through the screen device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Client;
using Client.Battle;
using Client.Visual;
using Geom2d;
using Network.Core.Operations;
using Servers.Transport;
using Services.Statistic;
using Shared;
using Shared.Battle;
using Shared.Battle.LogicMessages;
using Shared.BinarySerializer;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol;
using UISystem;
using static UISystem.Constants;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Client.Tests
{
	/// <summary>
	/// One battle shared by every HudTests test through the collection fixture: the constructor
	/// loads all resource bundles, makes a fresh windows pool and the BattleViewer, starts
	/// HudBattleServer, connects a sync battle nest to it and waits until the HUD exists and the
	/// hero is the player's to control.
	/// </summary>
	public sealed class BattleFixture : IDisposable
	{
		/// <summary>
		/// The same id goes into the server's topology and the nest's client id, so the server
		/// seats this client in role (1, 0).
		/// </summary>
		private const long PlayerId = 4242;

		public readonly HudBattleServer Server = new HudBattleServer(PlayerId);
		public readonly BattleViewer Viewer;
		public readonly BattleNest Nest;

		/// <summary>
		/// Does nothing on any callback; it only lets SocialNetworks be built for the GameContext.
		/// </summary>
		private sealed class NoSocialOwner : Client.Social.ISocialNetworksDelegate
		{
			public void OnPlayerInfoChanged(Client.Auth.PlayerInfo playerInfo, bool isNeededToReload) { }
			public void OnBindFailed() { }
			public void OnRestoreFailed(Client.Social.RestoreFailureReason reason) { }
		}

		/// <summary>
		/// Drives the nest on each fixed step: send and receive first, so the logic tick sees the
		/// server's newest messages, then the logic tick, then the visual tick, both with the same
		/// step.
		/// </summary>
		private sealed class Driver : MonoBehaviour
		{
			public BattleNest Nest;

			private void FixedUpdate()
			{
				// The engine's fixed step in whole milliseconds, for example 0.02 s giving 20 ms.
				var dt = DeltaTime.FromMiliseconds((int)Math.Round(UnityEngine.Time.fixedDeltaTime * 1000));
				Nest.Service(BattleNest.ServiceType.SendReceive);
				Nest.BattleLogicTick(dt);
				Nest.BattleVisualTick(dt);
			}
		}

		public BattleFixture()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Client.sln")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			Directory.SetCurrentDirectory(root);
			// A developer's build shows the cheat panel and surrender button the settings tests
			// click; one-second inactivity delays let the idle test see the warning and the away
			// report within its 5 s waits.
			GameConfig.GetInstance().DevelopersBuild.Set(true);
			GameConfig.GetInstance().inactiveDelaySeconds.Set(1);
			GameConfig.GetInstance().inactiveToAfkDelaySeconds.Set(1);

			ResourceSystem.Initialize(null, new DummyStatisticStub(), false);
			// Resources must be ready before bundles load, and every bundle loaded before the
			// viewer and windows are made.
			Pump(() => ResourceSystem.Instance.IsReady, 5);
			bool loaded = false;
			ResourceSystem.Instance.LoadAllBundles(() => loaded = true);
			Pump(() => loaded, 5);
			// Windows another test's game left are not this battle's.
			if (WindowsPool.Instance != null)
				UnityEngine.Object.DestroyImmediate(WindowsPool.Instance.gameObject);
			// A fresh pool for the HUD's windows; the dump paths the tests use start with its
			// name, "Windows/".
			new GameObject("Windows").AddComponent<WindowsPool>();
			Untrusted.ExtendProtoModels();
			var playerData = new PlayerDataLegacy();
			playerData.SetPlayerInfo(new Client.Auth.PlayerInfo { AccountKey = "guest" });
			Viewer = new BattleViewer(BattleType.SyncPVP, false, new GameContext(playerData, new Client.Social.SocialNetworks(new NoSocialOwner(), null, new PlayerDataV2(playerData), null), null));

			// The server starts before the ServerInfo is built, as its ports are read from the
			// started transport.
			Server.Start();
			var info = new ServerInfo { ServerHost = "127.0.0.1", TcpPort = (ushort)Server.TcpPort, UdpPort = (ushort)Server.UdpPort, ServerName = "BattleServer.Test", ServerKey = "token" };
			Nest = Untrusted.CreateSyncBattleNest(IDLong<IClient>.DeserializeFrom(PlayerId), info, Viewer, new DummyLogicInfoVisualizer(), DeltaTime.FromMiliseconds(200), 2f, 10000, 5000);
			// On the server's PrepareForBattle the client reports full loading and readiness at
			// once; the server answers ReadyForBattle with StartBattle and starts its 100 ms
			// ticks.
			Nest.PreparedForBattle += (topology, role, mission, map, descriptions, players, artefacts, resources) =>
			{
				Nest.UpdateLoadingProgress(100);
				Nest.ReadyForBattle();
			};
			new GameObject("Battle").AddComponent<Driver>().Nest = Nest;
			string error;
			Assert.True(Nest.Connect(out error), error);
			// ControlledUnitID becomes valid once the server's first tick hands the hero to the
			// client, so this waits for the battle's first tick.
			Assert.True(Pump(() => Viewer.HUD != null && Viewer.HUD.Scoreboard.ControlledUnitID.IsValid, 10), "the battle started, the HUD was made and the hero is the player's");
		}

		/// <summary>Runs frames until the condition holds or the seconds pass.</summary>
		public static bool Pump(Func<bool> until, double seconds)
		{
			// Returns false when the time runs out instead of failing; callers wrap it in
			// Assert.True with their own message, and Pump(() => false, s) simply runs frames for
			// s seconds.
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!until())
			{
				if (DateTime.UtcNow > end)
					return false;
				EngineLoop.RunFrame();
				Thread.Sleep(5);
			}
			return true;
		}

		public static string PathTo<T>() where T : Component
		{
			// Finds a component of type T, which must exist, and builds its path from the root
			// down by inserting each parent's name at the front, giving strings such as
			// "Windows/Normal/Joystick(Clone)/...".
			T component = UnityEngine.Object.FindObjectOfType<T>();
			Assert.NotNull(component);
			var parts = new List<string>();
			for (Transform t = component.transform; t != null; t = t.parent)
				parts.Insert(0, t.gameObject.name);
			return string.Join("/", parts);
		}

		public void Dispose()
		{
			Server.Stop();
		}
	}

	// The battle's threads share the battle model's pools with the other tests: this one runs alone.
	[CollectionDefinition("Battle HUD", DisableParallelization = true)]
	public class BattleHudCollection : ICollectionFixture<BattleFixture>
	{
	}

	[Collection("Battle HUD")]
	public class HudTests
	{
		/// <summary>
		/// The battle and its HUD carry over from test to test, so each test puts back what it
		/// opened or changed in its finally block.
		/// </summary>
		private readonly BattleFixture mBattle;

		public HudTests(BattleFixture battle)
		{
			mBattle = battle;
		}

		[Fact]
		public void TheMoveStickHeldToTheRightMovesTheHeroThere()
		{
			// The server counts each non-hidden move whose x step exceeds 0.01; dragging the stick
			// 100 to the right must add more than three such moves within 5 s.
			int before = mBattle.Server.MovesRight;
			string stick = BattleFixture.PathTo<Client.Control.TapJoystick>();
			Assert.StartsWith("drag: ", ScreenDevice.Execute("drag " + stick + " 100 0"));
			Assert.True(BattleFixture.Pump(() => mBattle.Server.MovesRight > before + 3, 5), "the server got moves to the right");
			ScreenDevice.Execute("release " + stick);
		}

		[Fact]
		public void AnIdlePlayerIsWarnedThenReportedAway()
		{
			// With the one-second inactivity delays, the warning shows first, then an away state
			// reaches the server in a client tick, and the warning has to be gone afterwards.
			Assert.True(BattleFixture.Pump(() => ScreenDevice.Execute("dump").Contains("Are you still there?"), 5), "the idle warning is on the screen");
			Assert.True(BattleFixture.Pump(() => mBattle.Server.AfkStates.Contains(Shared.Battle.Common.AfkState.Afk), 5), "the server was told the player is away");
			Assert.DoesNotContain("Are you still there?", ScreenDevice.Execute("dump"));
		}

		[Fact]
		public void ASilencedHerosAbilityButtonsShowTheStatusAndTheAttackButtonDoesNot()
		{
			const string buttons = "Windows/Normal/Joystick(Clone)/_controlPanel/_buttonPanel/";
			// The server applies the silence flag from its next tick; the finally lifts it so
			// later tests see a hero free to cast.
			mBattle.Server.Silence(true);
			try
			{
				Assert.True(BattleFixture.Pump(() => ScreenDevice.Execute("dump").Contains(buttons + "_ability1Button/_spriteController/_underStatusSprite"), 5), "the silence shows on the ability buttons");
				string screen = ScreenDevice.Execute("dump");
				Assert.Contains(buttons + "_summonerPowerButton/_spriteController/_underStatusSprite", screen);
				// Silence marks the ability and summoner's power buttons but not the attack
				// button.
				Assert.DoesNotContain(buttons + "_attackButton/_spriteController/_underStatusSprite", screen);
			}
			finally
			{
				mBattle.Server.Silence(false);
			}
			Assert.True(BattleFixture.Pump(() => !ScreenDevice.Execute("dump").Contains(buttons + "_ability1Button/_spriteController/_underStatusSprite"), 5), "the silence is lifted from the buttons");
		}

		[Fact]
		public void TheHerosAbilitiesShowOnTheirButtons()
		{
			// The server's hero has two skill slots and a summoner's power slot, and the HUD is
			// expected to show attack, ability1 and summoner's power buttons, with no ability2,
			// ability3 or special button.
			string screen = ScreenDevice.Execute("dump");
			const string buttons = "Windows/Normal/Joystick(Clone)/_controlPanel/_buttonPanel/";
			Assert.Contains(buttons + "_attackButton ", screen);
			Assert.Contains(buttons + "_ability1Button ", screen);
			Assert.Contains(buttons + "_summonerPowerButton ", screen);
			Assert.DoesNotContain(buttons + "_ability2Button", screen);
			Assert.DoesNotContain(buttons + "_ability3Button", screen);
			Assert.DoesNotContain(buttons + "_specialButton", screen);
		}

		[Fact]
		public void TheCameraFollowsTheControlledHero()
		{
			Assert.True(BattleFixture.Pump(CameraAtTheHero, 5), "the camera looks at the hero");
		}

		private bool CameraAtTheHero()
		{
			// Unit 101 is the server's hero; the camera's x and z are compared with the hero's 2D
			// x and y, each within 0.5.
			IUnit hero = mBattle.Viewer.HUD.World.FindUnit(ID<IEntity>.DeserializeFrom(101));
			var camera = CameraControl2.Default;
			return hero != null && camera != null && Math.Abs(camera.Position.x - hero.Position.x) < 0.5f && Math.Abs(camera.Position.z - hero.Position.y) < 0.5f;
		}

		[Fact]
		public void TheScoreboardButtonOpensTheScoreboardWithTheServersStatistics()
		{
			// Two kills for the player's hero; the test waits until the HUD's summary holds them
			// before opening the scoreboard, so the window is filled from that summary.
			mBattle.Server.SendStatistics(2);
			var hero = ID<IEntity>.DeserializeFrom(101);
			Assert.True(BattleFixture.Pump(() =>
			{
				var summary = mBattle.Viewer.HUD.Scoreboard.Summary;
				return summary != null && summary.GetSummaryHero(hero) != null && summary.GetSummaryHero(hero).FragsHero == 2;
			}, 5), "the statistics reached the HUD");
			Assert.Contains("click: ", ScreenDevice.Execute("click Windows/Normal/ScoreboardButton(Clone)"));
			try
			{
				string screen = ScreenDevice.Execute("dump");
				Assert.Contains("leftTeam/_objTeamContent/ScoreHeroSlot(Clone)/_kills [TextMeshProUGUI] \"2\"", screen);
				Assert.Contains("ScoreHeroSlot(Clone)/_playerName/_name [TextMeshProUGUI] \"Tester\"", screen);
				Assert.Contains("leftTeam/_lblTeamScore [TextMeshProUGUI] \"2\"", screen);
			}
			finally
			{
				// Hidden again so later tests find the HUD without the scoreboard on top.
				WindowsPool.Instance.HideWindow(mBattle.Viewer.HUD.Scoreboard);
			}
		}

		[Fact]
		public void TheResultScoreboardShowsTheDefeatAndItsContinueButtonIsHeard()
		{
			mBattle.Server.SendStatistics(1);
			var hud = mBattle.Viewer.HUD;
			Assert.True(BattleFixture.Pump(() => hud.Scoreboard.Summary != null && hud.Scoreboard.Summary.GetSummaryHero(ID<IEntity>.DeserializeFrom(101)) != null, 5), "the statistics reached the HUD");
			bool continued = false;
			hud.AfterBattleContinue += () => continued = true;
			// With false, false the defeat scoreboard is expected; the third argument is the
			// battle's time in seconds, as the PVE result test shows with 125 giving "02:05".
			var result = hud.ShowBattleResult(false, false, 300, null);
			try
			{
				string screen = ScreenDevice.Execute("dump");
				Assert.Contains("GUI_4_7_scoreboardafterbattle(Clone)/WinLose/DefeatText", screen);
				Assert.DoesNotContain("WinLose/VictoryText", screen);
				Assert.Contains("GUI_4_7_scoreboardafterbattle(Clone)/leftTeam/_objTeamContent/ScoreHeroSlot(Clone)/_playerName/_name [TextMeshProUGUI] \"Tester\"", screen);
				ScreenDevice.Execute("click Windows/High/GUI_4_7_scoreboardafterbattle(Clone)/BtnContinue");
				Assert.True(continued);
			}
			finally
			{
				// The result window is hidden and the HUD shown again, so later tests find the
				// joystick and buttons.
				WindowsPool.Instance.HideWindow(result);
				hud.Show();
			}
		}

		[Fact]
		public void TheSummonerPowerPopupSendsThePowerPicked()
		{
			var popup = mBattle.Viewer.HUD.SummonerPowerPopup;
			// Starts at -1 so an untouched callback stays visible in the final assertion.
			short picked = -1;
			popup.OnSelectSummonerPower = id => picked = id;
			WindowsPool.Instance.ShowWindow(popup, WindowsLayer.High);
			popup.UpdateSummonerPowers(new[]
			{
				new Client.UI.SummonerPowerInfo { id = 7, name = "Heal", isUnlocked = true, cooldownTime = 60 },
				new Client.UI.SummonerPowerInfo { id = 9, name = "Blink", isUnlocked = true, cooldownTime = 90 },
			});
			string grid = BattleFixture.PathTo<GUIPopupSummonerPowerView>() + "/_buttonsGrid";
			Assert.Contains("_lblPowerName [TextMeshProUGUI] \"Heal\"", ScreenDevice.Execute("dump"));
			// Buttons are numbered from zero: _buttons1 is the second power, Blink, and with two
			// powers there is no _buttons2.
			ScreenDevice.Execute("click " + grid + "/_buttons1");
			string screen = ScreenDevice.Execute("dump");
			Assert.Contains("_lblPowerName [TextMeshProUGUI] \"Blink\"", screen);
			Assert.Contains("_lblCooldownTime [TextMeshProUGUI] \"Cooldown: 90 s\"", screen);
			Assert.DoesNotContain(grid + "/_buttons2", screen);
			ScreenDevice.Execute("click " + BattleFixture.PathTo<GUIPopupSummonerPowerView>() + "/_btnSelectPower");
			Assert.Equal(9, picked);
			Assert.False(popup.IsActive());
		}

		/// <summary>
		/// Minimal implementations that only carry the values ShowAbilityInfo reads.
		/// </summary>
		private sealed class SummonersPower : ISummonersPower
		{
			public short Id { get; set; }
			public bool Enabled { get; set; }
			public string Name { get; set; }
			public string Description { get; set; }
		}

		private sealed class SummonersPowers : ISummonersPowerDescriptions
		{
			public IEnumerable<ISummonersPower> Descriptions { get; set; }
			public string GetIconPath(short id) { return null; }
		}

		[Fact]
		public void TheAbilityInfoShowsTheSummonersPowerTakenAndItsHideButtonClosesIt()
		{
			var powers = new SummonersPowers { Descriptions = new[]
			{
				new SummonersPower { Id = 3, Enabled = true, Name = "summoner_power/blink", Description = "summoner_power/blink_text" },
				new SummonersPower { Id = 4, Enabled = true, Name = "summoner_power/heal", Description = "summoner_power/heal_text" },
			} };
			// Power 4 is the one taken; titles 0 to 3 come from the hero's description, ending
			// with its passive at 3, and title 4 is the power with the " (Summoner's power)"
			// suffix, with no title 5.
			mBattle.Viewer.HUD.ShowAbilityInfo(powers, 4);
			string screen = ScreenDevice.Execute("dump");
			// The abilities the hero's description names, its passive and the power taken.
			Assert.Contains("_lblTitles0 [TextMeshProUGUI] \"Shield Bash\"", screen);
			Assert.Contains("_lblTitles3 [TextMeshProUGUI] \"Iron Skin (Passive)\"", screen);
			Assert.Contains("_lblTitles4 [TextMeshProUGUI] \" (Summoner's power)\"", screen);
			Assert.DoesNotContain("_lblTitles5", screen);
			ScreenDevice.Execute("click " + BattleFixture.PathTo<GUIIngameAbilityInfoView>() + "/_btnHide");
			Assert.False(mBattle.Viewer.HUD.AbilityInfo.IsActive());
		}

		private const string Settings = "Windows/High/GUI_4_2_ingamesettings_screen(Clone)/";

		[Fact]
		public void TheSettingsOpenOnTheirButtonTheirTabsSwitchAndTheMusicAndFacebookSwitchesWork()
		{
			var settings = GameConfig.GetInstance().GameSettings;
			// Music starts at full, so the toggle reads on; each click flips the stored value, 1
			// to 0 and back to 1.
			settings.SetMusicValue(1f);
			ScreenDevice.Execute("click Windows/Normal/SettingsButton(Clone)");
			try
			{
				Assert.Contains(Settings + "TogleSwitchMusic [Toggle, UIToggleView] isOn=true", ScreenDevice.Execute("dump"));
				ScreenDevice.Execute("click " + Settings + "TogleSwitchMusic");
				Assert.Equal(0f, settings.MusicValue.Get());
				ScreenDevice.Execute("click " + Settings + "TogleSwitchMusic");
				Assert.Equal(1f, settings.MusicValue.Get());

				Assert.Contains(Settings + "TabsContent0", ScreenDevice.Execute("dump"));
				// The fourth tab button shows content 3 and hides content 0.
				ScreenDevice.Execute("click " + Settings + "TabsPanel/_tabButtons3");
				string screen = ScreenDevice.Execute("dump");
				Assert.Contains(Settings + "TabsContent3", screen);
				Assert.DoesNotContain(Settings + "TabsContent0", screen);

				// Facebook is not on this host: connecting it ends in an error the player closes.
				ScreenDevice.Execute("click " + Settings + "FacebookConnectButton");
				Assert.Contains("_lblMessage [TextMeshProUGUI] \"Facebook is not available on this host\"", ScreenDevice.Execute("dump"));
				// Accepting the error popup closes it.
				ScreenDevice.Execute("click " + BattleFixture.PathTo<GUIPopupView>() + "/_btnAccept");
				Assert.DoesNotContain("Facebook is not available", ScreenDevice.Execute("dump"));
			}
			finally
			{
				// Return is clicked in the finally, so the settings window never stays open for
				// the next test.
				ScreenDevice.Execute("click " + Settings + "BtnReturn");
			}
			Assert.DoesNotContain(Settings, ScreenDevice.Execute("dump"));
		}

		[Fact]
		public void TheSurrenderButtonIsHeardByTheBattlesOwner()
		{
			bool surrendered = false;
			mBattle.Viewer.HUD.Surrendered += () => surrendered = true;
			ScreenDevice.Execute("click Windows/Normal/SettingsButton(Clone)");
			try
			{
				ScreenDevice.Execute("click " + Settings + "BtnSurrenderButton");
				Assert.True(surrendered);
			}
			finally
			{
				ScreenDevice.Execute("click " + Settings + "BtnReturn");
			}
		}

		[Fact]
		public void TheCheatConsoleSendsTheCommandAndShowsTheServersAnswerOnlyInADevelopersBuild()
		{
			ScreenDevice.Execute("click Windows/Normal/SettingsButton(Clone)");
			try
			{
				ScreenDevice.Execute("click " + Settings + "BtnShowCheatPanel");
				// Types the command into the cheat input field; the send button puts it into a
				// client tick.
				ScreenDevice.Execute("type " + Settings + "CheatsPanel/InFldCheat /cmd killallunits");
				ScreenDevice.Execute("click " + Settings + "CheatsPanel/BtnSendCheat");
				Assert.True(BattleFixture.Pump(() => mBattle.Server.Cheats.Exists(c => c.Command == "/cmd killallunits"), 5), "the server got the cheat");
				var cheat = mBattle.Server.Cheats.Find(c => c.Command == "/cmd killallunits");
				// The server answers with the cheat's own sequence id and STATUS_OK; the console
				// is expected to show the command and status in capitals.
				mBattle.Server.SendWithNextTick(Shared.Battle.Blueprints.CheatResponce.Construct(mBattle.Server.HeroId, cheat.SequenceId, Shared.Battle.Blueprints.CheatResponce.CHEAT_EXECUTION_STATUS.STATUS_OK, cheat.Command));
				Assert.True(BattleFixture.Pump(() => ScreenDevice.Execute("dump").Contains("LblConsoleCommandResult [TextMeshProUGUI] \"/CMD KILLALLUNITS: RESULT:  STATUS_OK\""), 5), "the console shows the server's answer");
			}
			finally
			{
				ScreenDevice.Execute("click " + Settings + "BtnReturn");
			}

			// Without a developer's build the settings lose both the cheat and surrender buttons;
			// the finally turns it back on, since the fixture set it for every test.
			GameConfig.GetInstance().DevelopersBuild.Set(false);
			ScreenDevice.Execute("click Windows/Normal/SettingsButton(Clone)");
			try
			{
				string screen = ScreenDevice.Execute("dump");
				Assert.Contains(Settings + "TabsPanel", screen);
				Assert.DoesNotContain(Settings + "BtnShowCheatPanel", screen);
				Assert.DoesNotContain(Settings + "BtnSurrenderButton", screen);
			}
			finally
			{
				ScreenDevice.Execute("click " + Settings + "BtnReturn");
				GameConfig.GetInstance().DevelopersBuild.Set(true);
			}
		}

		[Fact]
		public void TheServersKillAndMinionsAreAnnounced()
		{
			var enemy = new BattleTopology.PlayerRole(2, 0);
			// Unit 202 of team 2 killed by the player's hero; the HUD must announce the kill, and
			// then the minions' spawn.
			mBattle.Server.SendWithNextTick(Shared.Battle.Blueprints.KillUnit.Construct(ID<IEntity>.DeserializeFrom(202), mBattle.Server.HeroId, mBattle.Server.Role, enemy, 1, 0, 2, 0, "Archer", Shared.Time.FromMiliseconds(100)));
			Assert.True(BattleFixture.Pump(() => ScreenDevice.Execute("dump").Contains("\"You have slain an enemy!\""), 10), "the kill is announced");
			mBattle.Server.SendWithNextTick(Shared.Battle.Blueprints.StartSpawnMinions.Construct());
			Assert.True(BattleFixture.Pump(() => ScreenDevice.Execute("dump").Contains("\"Minions have spawned!\""), 10), "the minions are announced");
		}

		[Fact]
		public void TheServersPingsChatAndHealthChangesReachTheHud()
		{
			// A tower ping, a chat phrase and a 40-point hit on the hero all go in the next server
			// tick.
			mBattle.Server.SendWithNextTick(Shared.Battle.Blueprints.TowerPing.Construct(ID<IEntity>.DeserializeFrom(303)));
			mBattle.Server.SendWithNextTick(Shared.Battle.Blueprints.PlayerChatMessage.Construct(mBattle.Server.HeroId, default(Shared.Battle.Common.ChatMessageGroup), 2));
			mBattle.Server.SendWithNextTick(Shared.Battle.Blueprints.HPChange.Construct(ID<IEntity>.DeserializeFrom(202), mBattle.Server.HeroId, -40));
			var hud = mBattle.Viewer.HUD;
			Assert.True(BattleFixture.Pump(() => hud.Notifications.Contains("ping: tower 303") && hud.Notifications.Contains("chat: Phrase 2 from " + mBattle.Server.HeroId), 5), "the ping and the chat message are listed");
			// The hit shows as a "-40" damage text over the hero, not as a heal.
			Assert.Contains(mBattle.Viewer.Units.FlyingTexts, t => t.Unit == mBattle.Server.HeroId && t.Text == "-40" && !t.IsHeal);
		}

		[Fact]
		public void TheCameraGoesToTheServersPointAndBackToTheHero()
		{
			float distance = CameraControl2.Default.Settings.Distance;
			// The point is (50, 60) with the distance raised by 10; afterwards the camera has to
			// come back to the hero at the distance read above.
			mBattle.Server.SendWithNextTick(Shared.Battle.Blueprints.MoveCameraToPoint.Construct(new Vector(50f, 60f), distance + 10f, 0.2f, true, 0.5f, 0.2f));
			Assert.True(BattleFixture.Pump(() => Math.Abs(CameraControl2.Default.Position.x - 50f) < 0.1f && Math.Abs(CameraControl2.Default.Position.z - 60f) < 0.1f, 5), "the camera looks at the point");
			Assert.True(BattleFixture.Pump(() => CameraAtTheHero() && CameraControl2.Default.Settings.Distance == distance, 5), "the camera went back to the hero at the battle's distance");
		}

		[Fact]
		public void TheEndOfTheBattleLocksTheControls()
		{
			string stick = BattleFixture.PathTo<Client.Control.TapJoystick>();
			// After EndBattle the test drags and checks until a held stick brings no rightward
			// moves within 5 s.
			mBattle.Server.SendWithNextTick(Shared.Battle.Blueprints.EndBattle.Construct());
			try
			{
				Assert.True(BattleFixture.Pump(() => ScreenDevice.Execute("drag " + stick + " 100 0").Contains("drag") && LockedAfter(stick), 5), "the move stick no longer moves the hero");
			}
			finally
			{
				ScreenDevice.Execute("release " + stick);
				// The battle goes on for the other tests: the controls are made again.
				UnityEngine.Object.FindObjectOfType<JoystickView>().Init();
				UnityEngine.Object.FindObjectOfType<IngameControlPanel>().ApplyJoystickState(Client.Control.JoystickState.None);
			}
		}

		/// <summary>Holds the stick for half a second: true when the server got no move meanwhile.</summary>
		private bool LockedAfter(string stick)
		{
			// The first 0.3 s lets moves already on their way arrive before the baseline is read;
			// then 0.5 s of holding must add no rightward move.
			BattleFixture.Pump(() => false, 0.3);
			int before = mBattle.Server.MovesRight;
			BattleFixture.Pump(() => false, 0.5);
			ScreenDevice.Execute("release " + stick);
			return mBattle.Server.MovesRight == before;
		}

		[Fact]
		public void ThePVEResultShowsTheMissionAndItsContinueButtonIsHeard()
		{
			bool continued = false;
			var hud = mBattle.Viewer.HUD;
			hud.AfterBattleContinue += () => continued = true;
			var quests = new List<Shared.Battle.Trusted.PVEBattleScriptEvents.QuestInfo>
			{
				new Shared.Battle.Trusted.PVEBattleScriptEvents.QuestInfo { ProgressInfo = "quests/towers", CurrValue = 2, MaxValue = 3, Stars = 1, State = Shared.Battle.Trusted.PVEBattleScriptEvents.PVEQuestState.Raised },
			};
			var result = hud.ShowBattleResult(true, true, 125, quests);
			try
			{
				string screen = ScreenDevice.Execute("dump");
				Assert.Contains("\"02:05\"", screen);
				Assert.Contains("LblProgress [TextMeshProUGUI] \": 2/3\"", screen);
				Assert.Contains("CompletedMark", screen);
				Assert.Contains("WinLose/VictoryText", screen);
				Assert.DoesNotContain("WinLose/DefeatText", screen);
				Assert.DoesNotContain("Joystick", screen);
				ScreenDevice.Execute("click " + BattleFixture.PathTo<GUIVictoryPVEView>() + "/_continueButton");
				Assert.True(continued);
			}
			finally
			{
				WindowsPool.Instance.HideWindow(result);
				hud.Show();
			}
		}
	}

	/// <summary>
	/// A battle server for one player with one hero: it prepares and starts the battle, sends a
	/// server tick every 100 ms (the hero's place, moved by the player's move commands) and counts
	/// what the client sends.
	/// </summary>
	public sealed class HudBattleServer : Shared.Battle.Common
	{
		/// <summary>
		/// Port 0 for both transports; TcpPort and UdpPort give the ports chosen.
		/// </summary>
		private readonly TransportServer mTransport = new TransportServer(0, 0);
		/// <summary>
		/// Guards the peer, serializer, hero state, pending messages and tick acknowledgements
		/// shared by the transport callbacks, the tick thread and the tests.
		/// </summary>
		private readonly object mLock = new object();
		private readonly BattleProtocol.Deserializer mDeserializer = new BattleProtocol.Deserializer(false);
		private readonly long mPlayerId;
		private readonly BattleTopology.PlayerRole mRole = new BattleTopology.PlayerRole(1, 0);
		private readonly ID<IEntity> mHeroId = ID<IEntity>.DeserializeFrom(101);
		/// <summary>
		/// Each client tick with its arrival time, answered by a SyncTimeMessage in the next server
		/// tick.
		/// </summary>
		private readonly List<KeyValuePair<ID<LogicTick>, DateTime>> mTicksToAck = new List<KeyValuePair<ID<LogicTick>, DateTime>>();
		private readonly List<ILogicMessage> mPending = new List<ILogicMessage>();
		private ServerPeer mPeer;
		private BattleProtocol.Serializer mSerializer;
		private UnitData mHero;
		/// <summary>
		/// The hero starts at (10, 20) and moves by the sum of every move step received.
		/// </summary>
		private Vector mHeroPosition = new Vector(10f, 20f);
		/// <summary>
		/// Server time in milliseconds, 100 more on each tick.
		/// </summary>
		private int mTimeMs;
		/// <summary>
		/// Set from the test thread by Stop and read by the tick thread's loop.
		/// </summary>
		private volatile bool mRunning;
		private bool mSilenced;

		public volatile int MovesRight;
		public readonly List<string> Commands = new List<string>();
		public readonly List<AfkState> AfkStates = new List<AfkState>();
		public readonly List<Commands.CheatCommandData> Cheats = new List<Commands.CheatCommandData>();

		public ID<IEntity> HeroId { get { return mHeroId; } }
		public BattleTopology.PlayerRole Role { get { return mRole; } }

		public HudBattleServer(long playerId)
		{
			mPlayerId = playerId;
			mTransport.PeerConnected += OnConnected;
			mTransport.OperationRequestReceived += OnRequest;
		}

		public int TcpPort { get { return mTransport.TcpPort; } }
		public int UdpPort { get { return mTransport.UdpPort; } }

		public void Start() { mTransport.Start(); }

		public void Stop()
		{
			mRunning = false;
			mTransport.Stop();
		}

		/// <summary>Sends the battle's statistics: the player's hero has made the kills.</summary>
		public void SendStatistics(int kills)
		{
			var model = new StatisticsModel();
			// Two teams, team 1 with the kills and team 2 with none, plus one player row for the
			// hero in the player's role.
			model.summaryTeams = new[] { new SummaryTeamStatisticsInfo { TeamId = 1, FragsHero = kills }.ToModel(), new SummaryTeamStatisticsInfo { TeamId = 2 }.ToModel() };
			model.summaryPlayers = new[] { new SummaryHeroStatisticsInfo { Role = mRole, UnitId = mHeroId, FragsHero = kills }.ToModel() };
			SendWithNextTick(StatisticsMessage.Construct(model));
		}

		/// <summary>Silences the player's hero (no casts), or lifts the silence, from the next tick on.</summary>
		public void Silence(bool silenced)
		{
			lock (mLock)
				mSilenced = silenced;
		}

		/// <summary>Sends the message with the next server tick.</summary>
		public void SendWithNextTick(ILogicMessage message)
		{
			lock (mLock)
				mPending.Add(message);
		}

		private void OnConnected(ServerPeer peer)
		{
			lock (mLock)
			{
				// Set under the lock, as Send reads both; a new serializer for each connection.
				mPeer = peer;
				mSerializer = new BattleProtocol.Serializer(true);
			}
			var topology = new BattleTopologyModel();
			// Roles are indexed by team: team 0 empty, team 1 holding only this player, team 2
			// empty, so role (1, 0) is this player.
			topology.playerRoles = new List<IDLong<IClient>[]> { new IDLong<IClient>[0], new[] { IDLong<IClient>.DeserializeFrom(mPlayerId) }, new IDLong<IClient>[0] };
			var players = new PlayerDataSet();
			var player = new PlayerData();
			player.AddHero(new PlayerHero(1, 0, 1, new byte[0], null, null));
			// The name the HUD tests expect on the scoreboards.
			player.Name = "Tester";
			players.Add(mRole, player);
			Send(MessageType.PrepareForBattle, new BattleDescription(77, mRole, topology, 2, players, new ResourcesList(new string[0])));
		}

		private void OnRequest(ServerPeer peer, OperationRequest request)
		{
			object value;
			// Anything but an RCALL carrying data is ignored.
			if (request.OperationCode != (byte)OperationCode.RCALL || !request.Parameters.TryGetValue((byte)RCallKeyCode.DATA, out value))
				return;
			var wrapper = mDeserializer.FromArray<MessageWrapper>((byte[])value);
			switch (wrapper.Type)
			{
				case MessageType.LoadingProgress:
					var progress = (BattleLoadingProgress)wrapper.Data;
					// Each client's progress is returned as the total progress.
					Send(MessageType.TotalLoadingProgress, new BattleLoadingProgress(progress.Role, progress.Progress));
					break;
				case MessageType.ReadyForBattle:
					Send(MessageType.StartBattle, null);
					mRunning = true;
					// A background thread ticks every 100 ms; mRunning is checked again after the
					// sleep, so a Stop during it ends the loop with no further tick.
					new Thread(() => { while (mRunning) { Thread.Sleep(100); if (mRunning) Tick(); } }) { IsBackground = true }.Start();
					break;
				case MessageType.ClientLogicTick:
					var tick = (UntrustedLogicTickData)wrapper.Data;
					lock (mLock)
					{
						mTicksToAck.Add(new KeyValuePair<ID<LogicTick>, DateTime>(tick.TickId, DateTime.UtcNow));
						// A tick without commands counts as an empty one.
						foreach (var command in tick.Commands ?? new IDataStruct[0])
						{
							var move = command as Commands.MoveToCommandData;
							// A hidden move falls through to the other cases and ends up in
							// Commands as its text.
							if (move != null && !move.IsHidden)
							{
								mHeroPosition = mHeroPosition + move.Delta;
								// Only a step with x above 0.01 counts as a move to the right.
								if (move.Delta.x > 0.01f)
									MovesRight++;
							}
							else if (command is Commands.CheatCommandData)
								Cheats.Add((Commands.CheatCommandData)command);
							else if (command is Commands.SendAfkStateCommandData)
								AfkStates.Add(((Commands.SendAfkStateCommandData)command).AfkState);
							else if (command != null)
								Commands.Add(command.ToString());
						}
					}
					break;
			}
		}

		private void Send(MessageType type, IDataStruct data)
		{
			lock (mLock)
			{
				// The wrapper is serialized and a copy of its bytes sent; the using releases the
				// serialized array.
				using (var array = mSerializer.ToArray(new MessageWrapper(type, data)))
					mPeer.SendEvent((byte)OperationCode.RCALL, new Dictionary<byte, object> { { (byte)RCallKeyCode.DATA, array.DataCopy() } });
			}
		}

		private void Tick()
		{
			// Each tick covers one 100 ms chunk: the first from 0 to 100 ms, the next from 100 to
			// 200 ms.
			var messages = new List<ILogicMessage>();
			var chunk = DeltaTime.FromMiliseconds(100);
			var start = Shared.Time.FromMiliseconds(mTimeMs);
			mTimeMs += 100;
			var end = Shared.Time.FromMiliseconds(mTimeMs);
			lock (mLock)
			{
				// On the first tick the hero is made, with two skills and a summoner's power, and
				// its create messages go out before its first update.
				bool first = mHero == null;
				if (first)
				{
					var create = UnitCreateMessage.Construct(mHeroId, start, mRole, new UnitClassValue(UnitClassType.Hero), 1, 0, new AbilitySetData(new[]
					{
						new AbilitySlotData(AbilitySlotType.Skill, 0, 11, null, null),
						new AbilitySlotData(AbilitySlotType.Skill, 1, 12, null, null),
						new AbilitySlotData(AbilitySlotType.SummonersPower, 0, 13, null, null),
					}), new byte[0], new byte[0], 0);
					mHero = new UnitData(mHeroId, create, start, null);
					// Speed, 500 of 500 health and model are set, and the unit is controlled
					// locally.
					mHero.SpeedComponent.Set(5f, 1f, 1f);
					mHero.HealthComponent.Set(500, 500, 0, true);
					mHero.ModelComponent.Set(1, 0, 0.6f);
					mHero.ControlComponent.ControlledBy = WorldType.Local;
					messages.Add(create);
					messages.Add(UnitOnCreateMessage.Construct(mHeroId));
				}
				mHero.PositionComponent.SetPosition(new Shared.TimeSpan(start, chunk), mHeroPosition, Rotation.Identity);
				// All flag bits are written on each tick, so the silence is set or cleared by the
				// current mSilenced.
				mHero.ParamSetComponent.SetFlags(mSilenced ? UnitParamSetComponent.Flag.Silence : 0, uint.MaxValue);
				mHero.TimeComponent.Advance(end);
				// The first update carries every component, later ones only those changed; the
				// changes are cleared after each.
				messages.Add(EntityUpdateMessage.Construct(mHeroId, chunk, mHero.ChangeableComponents.SerializeChunk(first)));
				mHero.ChangeableComponents.ClearChangedComponents();
				if (first)
					messages.Add(ChangeControllableUnitSetMessage.Constuct(0, new[] { mHeroId }));
				foreach (var ack in mTicksToAck)
					messages.Add(SyncTimeMessage.Construct(ack.Key, end, end, ack.Value, DateTime.UtcNow));
				mTicksToAck.Clear();
				// Messages from SendWithNextTick go after the hero's update and are then dropped
				// from the queue.
				messages.AddRange(mPending);
				mPending.Clear();
			}
			// Sent after the lock is left, since Send takes it again; each message is released
			// once sent.
			Send(MessageType.ServerLogicTick, new TrustedLogicTickData(end, messages.ToArray()));
			foreach (var message in messages)
				message.Release();
		}
	}
}
