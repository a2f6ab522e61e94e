/*
 * Social accounts in the game: the in-battle settings' social buttons through the core loop's
 * SocialNetworks, the sign-in stand-ins signed in as this device's user (PLAYER_FACEBOOK_ID,
 * PLAYER_GAMECENTER_ID), against the stand-in servers in-process on free ports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client.Core;
using Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Client.Tests
{
	[Collection("engine")]
	public class SocialAccountTests : IDisposable
	{
		/// <summary>
		/// Path prefix of the settings screen's objects; the Facebook and Game Center buttons are
		/// found under it.
		/// </summary>
		private const string Settings = "UI/High/GUI_4_2_ingamesettings_screen(Clone)/";
		private static readonly LogRecorder sLog = GameTestSetup.Recorded;
		/// <summary>
		/// Port 0 lets each server take a free port, so parallel or repeated runs don't collide;
		/// the server log goes to a StringWriter instead of the console.
		/// </summary>
		private readonly GameServers mServers = new GameServers(new ServerOptions { AuthPort = 0, MetaTcpPort = 0, BattlePort = 0, BattleSeconds = 60, PlayersPerBattle = 1, Log = new StringWriter() });
		/// <summary>
		/// Eight hex digits of a new Guid give each test instance its own social id, so a binding
		/// made by one test never matches another's.
		/// </summary>
		private readonly string mSocialId = "device-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		private GameObject mDirector;

		public SocialAccountTests()
		{
			// The shared game setup gets these servers before any test starts the game.
			GameTestSetup.Prepare(mServers);
		}

		/// <summary>Out of the battle (its server gone) to the main menu, and out of the game, as a player leaves.</summary>
		private void Quit()
		{
			// The battle server is stopped only if the last transition entered Battle, which lets
			// the loop fall back to MainMenu; "back" from the main menu then has to lead to
			// ApplicationQuit.
			if (sLog.Take("CoreLoop: ").Last().EndsWith("-> Battle"))
			{
				mServers.Battle.Stop();
				Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("Battle -> MainMenu"), 10);
			}
			ScreenDevice.Execute("back");
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("-> ApplicationQuit"), 5);
		}

		public void Dispose()
		{
			// Clearing both identities keeps a later test in the same process from signing in as
			// this test's user.
			Environment.SetEnvironmentVariable("PLAYER_FACEBOOK_ID", null);
			Environment.SetEnvironmentVariable("PLAYER_GAMECENTER_ID", null);
			if (mDirector != null)
				UnityEngine.Object.DestroyImmediate(mDirector);
			mServers.Stop();
		}

		/// <summary>
		/// Runs frames 5 ms apart until done holds, checking before each frame, so a condition that
		/// is already true runs none. Past the deadline it fails with the core loop history and a
		/// screen dump.
		/// </summary>
		private static void Frames(Func<bool> done, double seconds)
		{
			var deadline = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < deadline, "not done within " + seconds + " s: " + string.Join(" | ", sLog.Take("CoreLoop: ")) + "\n" + ScreenDevice.Execute("dump"));
				EngineLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
			}
		}

		private static string Screen()
		{
			return ScreenDevice.Execute("dump");
		}

		/// <summary>Clicks what the screen shows at the path, once it shows it.</summary>
		private static void Click(string path)
		{
			// The dump writes an object's path followed by " [", so waiting for that suffix avoids
			// matching a longer name that shares the prefix.
			Frames(() => Screen().Contains(path + " ["), 10);
			Assert.StartsWith("click: ", ScreenDevice.Execute("click " + path));
		}

		/// <summary>The path of the popup's button, once a popup shows the text.</summary>
		private static string PopupButton(string text, string button)
		{
			Frames(() => Screen().Contains(text), 10);
			// The button path is cut from the message line: "A(Clone)/_lblMessage [..." gives
			// "A(Clone)/_btnAccept".
			string line = Screen().Split('\n').First(l => l.Contains(text));
			return line.Substring(0, line.IndexOf("/_lblMessage", StringComparison.Ordinal)) + "/" + button;
		}

		private Account Player()
		{
			// The servers run in-process on other threads, so the shared state is read under its
			// lock.
			lock (mServers.State.Sync)
				return mServers.State.FindByKey(PlayerPrefs.GetString("AccountKey"));
		}

		/// <summary>The game from its start into a battle (a PVE mission's), its settings open.</summary>
		private void OpenSettingsInABattle()
		{
			// The log is cleared first, so the wait for "-> MainMenu" sees only this start; the
			// first test starts the game twice.
			lock (sLog.Lines) sLog.Lines.Clear();
			mDirector = new GameObject("Director");
			mDirector.AddComponent<Director>();
			Frames(() => sLog.Take("CoreLoop: ").Any(l => l.EndsWith("-> MainMenu")), 30);
			Click("UI/Normal/GUI_2_0_mainmenu_screen(Clone)/_btnPve");
			Click("UI/Normal/PVEMenu(Clone)/_missionsScroll/slot0/missionButton");
			// The settings button is clicked only once the battle has started.
			Frames(() => sLog.Take("Battle: ").Contains("Battle: started"), 10);
			Click("UI/Normal/SettingsButton(Clone)");
		}

		[Fact]
		public void FacebookConnectedFromTheSettingsIsBoundAtTheAuthServerStillAfterARestartAndDisconnectedUnbound()
		{
			Environment.SetEnvironmentVariable("PLAYER_FACEBOOK_ID", mSocialId);
			OpenSettingsInABattle();
			// No Game Center here: its buttons are hidden with their parent.
			Assert.DoesNotContain("GameCenter", Screen());

			Click(Settings + "FacebookConnectButton");
			Click(PopupButton("Facebook is connected: <sprite=facebook>" + mSocialId, "_btnAccept"));
			// Accepting the popup binds the id at the auth server under "fb".
			Assert.Equal(mSocialId, Player().SocialIds["fb"]);
			Frames(() => Screen().Contains(Settings + "FacebookDisconnectButton ["), 5);

			// Out of the battle, and the game started anew: it logs in with the account's bound user.
			Click(Settings + "BtnSurrenderButton");
			// Surrendering reaches BattleResults. Destroying the Director and the windows pool
			// then lets the next start run anew while PlayerPrefs still holds the account key.
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("Battle -> BattleResults"), 5);
			UnityEngine.Object.DestroyImmediate(mDirector);
			UnityEngine.Object.DestroyImmediate(UISystem.WindowsPool.Instance.gameObject);
			OpenSettingsInABattle();
			Click(Settings + "FacebookDisconnectButton");
			Click(PopupButton("Disconnect Facebook from this player?", "_btnAccept"));
			Frames(() => Screen().Contains(Settings + "FacebookConnectButton ["), 5);
			Assert.False(Player().SocialIds.ContainsKey("fb"));
			Quit();
		}

		[Fact]
		public void FacebookBoundToAnotherPlayerOffersThatPlayersSaveWhichChosenGoesOnAsThatPlayer()
		{
			// Another account named "Saved" is bound to this id before the game starts, so
			// connecting meets that binding.
			Account other;
			lock (mServers.State.Sync)
			{
				other = mServers.State.CreateAccount();
				other.Name = "Saved";
				other.SocialIds["fb"] = mSocialId;
			}
			Environment.SetEnvironmentVariable("PLAYER_FACEBOOK_ID", mSocialId);
			OpenSettingsInABattle();
			// The game's own key is kept to prove that the choice switched accounts.
			string own = PlayerPrefs.GetString("AccountKey");

			Click(Settings + "FacebookConnectButton");
			const string Choice = "UI/System/ChoosePlayerAccountAlert(Clone)/";
			Frames(() => Screen().Contains(Choice + "LinkedAccount/LblName [TextMeshProUGUI] \"Saved"), 10);
			Click(Choice + "BtnChooseSaved");
			Click(PopupButton("is connected to another player", "_btnAccept"));
			Frames(() => sLog.Take("CoreLoop: ").Last().EndsWith("MetaServerConnect -> MainMenu"), 15);

			// The last three transitions show that choosing the saved player goes from the battle
			// straight back through Authorization and MetaServerConnect to MainMenu.
			Assert.Equal(new[] { "Battle -> Authorization", "Authorization -> MetaServerConnect", "MetaServerConnect -> MainMenu" }, sLog.Take("CoreLoop: ").Reverse().Take(3).Reverse().Select(l => l.Substring("CoreLoop: ".Length)));
			Assert.Equal(other.AccountKey, PlayerPrefs.GetString("AccountKey"));
			Assert.NotEqual(own, other.AccountKey);
			string screen = Screen();
			Assert.Contains("GUI_2_0_mainmenu_screen(Clone)/_lblPlayerName [TextMeshProUGUI] \"Saved\"", screen);
			Assert.DoesNotContain("Joystick", screen);
			Quit();
		}

		[Fact]
		public void GameCenterRefusedBecauseThePlayerHasAnotherIsToldAndTheBindFails()
		{
			Environment.SetEnvironmentVariable("PLAYER_GAMECENTER_ID", mSocialId);
			OpenSettingsInABattle();
			// After sign-in, the account gets a different Game Center id under the lock, so
			// binding this device's id has to be refused.
			lock (mServers.State.Sync)
				Player().SocialIds["gc"] = "earlier";

			Click(Settings + "GameCenterParent/GameCenterConnectButton");
			Click(PopupButton("This player has another Game Center account", "_btnAccept"));
			Frames(() => sLog.Take("Social networks: ").Contains("Social networks: bind failed"), 5);
			// The earlier id is kept, and the connect button still shows.
			Assert.Equal("earlier", Player().SocialIds["gc"]);
			Assert.Contains(Settings + "GameCenterParent/GameCenterConnectButton [", Screen());
			Quit();
		}
	}
}
