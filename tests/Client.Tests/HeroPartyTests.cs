/*
 * Drives the main menu's friends, party-invitation and hero-roster screens by clicking element
 * paths on the screen device, while the tests seed or change the in-process server's state
 * directly under its Sync lock. Each test starts its own Director through StartGame, either
 * directly or through OfferingPlayer or ConnectedFriend, which start it first so the player's
 * account exists before Me is read. Frames then runs engine frames until a dump shows the expected
 * element, servicing every extra meta connection in sOthers between frames so a second player's
 * queries and the server's pushes move. Dispose backs out of the game, destroys the Director, then
 * stops those connections and the servers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Client.Core;
using Client.Network;
using Meta.Client.Network;
using MetaGame;
using Servers;
using Shared.Protocol;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Client.Tests
{
	/// <summary>
	/// The main menu's friends, party and hero screens, reached as a person reaches them (clicks on the screen device),
	/// against the stand-in servers in-process on free ports.
	/// </summary>
	[Collection("engine")]
	public class HeroPartyTests : IDisposable
	{
		/// <summary>
		/// Each element line of a dump is its path followed by " [" and its components, so these
		/// prefixes plus a child name are what Click and the waits match.
		/// </summary>
		private const string MainMenu = "UI/Normal/GUI_2_0_mainmenu_screen(Clone)/";
		private const string Friends = "UI/Normal/FriendsScreen(Clone)/_friendsScroll/";

		/// <summary>
		/// Passed as the listener of the friend's queries: it has no members, so their answers are
		/// not read.
		/// </summary>
		private sealed class Owner : INetworkResponseListener
		{
		}

		private static readonly LogRecorder sLog = GameTestSetup.Recorded;
		/// <summary>
		/// Static because Frames is static; Dispose stops and empties it so a later test's frames
		/// do not service this test's connections.
		/// </summary>
		private static readonly List<IBaseNetwork> sOthers = new List<IBaseNetwork>();
		/// <summary>
		/// Port 0 on every server lets each pick a free port; the game learns the auth address only
		/// after Prepare starts them.
		/// </summary>
		private readonly GameServers mServers = new GameServers(new ServerOptions { AuthPort = 0, MetaTcpPort = 0, BattlePort = 0, Log = new StringWriter() });
		private GameObject mDirector;

		public HeroPartyTests()
		{
			// Prepare removes a Director and windows another test left, starts the servers, points
			// the game at AuthUrl and clears the recorded log, so every log read below sees only
			// this test's lines.
			GameTestSetup.Prepare(mServers);
		}

		private void StartGame()
		{
			mDirector = new GameObject("Director");
			mDirector.AddComponent<Director>();
			// Up to 30 s for the core loop to log a transition into MainMenu; by then the game has
			// logged in and stored the account key that Me looks up.
			Frames(() => sLog.Take("CoreLoop: ").Any(l => l.EndsWith("-> MainMenu")), 30);
		}

		public void Dispose()
		{
			// A test that never started the game returns here, before any back presses or
			// shutdown.
			if (mDirector == null)
				return;
			// Back closes the open screen, then leaves the game from the home screen.
			Frames(() => EngineLoop.QuitRequested || ScreenDevice.Execute("back") == null, 5);
			UnityEngine.Object.DestroyImmediate(mDirector);
			// Each extra connection is stopped and the shared list emptied before the servers go.
			sOthers.ForEach(n => n.Stop());
			sOthers.Clear();
			mServers.Stop();
		}

		private static void Frames(Func<bool> done, double seconds)
		{
			var deadline = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				// The failure message carries the last five recorded log lines, counting back from
				// the end with Math.Max so fewer than five lines still work.
				Assert.True(DateTime.UtcNow < deadline, "not done within " + seconds + " s: " + string.Join(" | ", sLog.Lines.Skip(Math.Max(0, sLog.Lines.Count - 5))));
				EngineLoop.RunFrame();
				// Serviced after each frame, so a friend's queued query is sent and its pushes are
				// read while the game waits.
				sOthers.ForEach(n => n.Service());
				System.Threading.Thread.Sleep(5);
			}
		}

		private static void Click(string path)
		{
			// The element must be in a dump within 10 s; the click command's reply has to start
			// with "click: ".
			Frames(() => ScreenDevice.Execute("dump").Contains(path + " ["), 10);
			Assert.StartsWith("click: ", ScreenDevice.Execute("click " + path));
		}

		private Account Me
		{
			// Read from the server by the key the game saved in PlayerPrefs, so it is only the
			// player's account once StartGame has returned.
			get { return mServers.State.FindByKey(PlayerPrefs.GetString("AccountKey")); }
		}

		/// <summary>Another player of the server, who has offered the player friendship.</summary>
		private Account OfferingPlayer()
		{
			// Started first: Me needs the key the game's login stores.
			StartGame();
			lock (mServers.State.Sync)
			{
				Account other = mServers.State.CreateAccount();
				other.Name = "Offering";
				// The offer is recorded on both sides, Outgoing on the offerer and Incoming on the
				// player, as the list's accept and decline buttons expect.
				other.Friends[Me.PlayerId] = FriendRequestStatus.Outgoing;
				Me.Friends[other.PlayerId] = FriendRequestStatus.Incoming;
				return other;
			}
		}

		[Fact]
		public void TheFriendsTabListsARequestAndItsAcceptButtonMakesAFriend()
		{
			Account other = OfferingPlayer();
			Click(MainMenu + "_tabPanel/Friends");
			Frames(() => ScreenDevice.Execute("dump").Contains(Friends + "friend0/_btnAccept ["), 10);
			Assert.Contains(Friends + "friend0/_playerName/_name [TextMeshProUGUI] \"Offering\"", ScreenDevice.Execute("dump"));
			Click(Friends + "friend0/_btnAccept");

			Frames(() => ScreenDevice.Execute("dump").Contains(Friends + "friend0/_btnDelete ["), 10);
			// Accepting has to set the offerer's side to Confirmed on the server, not only change
			// the row to a delete button.
			lock (mServers.State.Sync)
				Assert.Equal(FriendRequestStatus.Confirmed, other.Friends[Me.PlayerId]);
			Assert.DoesNotContain(Friends + "friend0/_btnAccept [", ScreenDevice.Execute("dump"));
		}

		[Fact]
		public void ARequestWithdrawnBeforeItIsDeclinedIsRefusedAndLeavesTheList()
		{
			Account other = OfferingPlayer();
			Click(MainMenu + "_tabPanel/Friends");
			Frames(() => ScreenDevice.Execute("dump").Contains(Friends + "friend0/_btnDecline ["), 10);
			lock (mServers.State.Sync)
			{
				// Both sides are removed after the decline button shows, so the rejection reaches
				// a server with no such offer and is refused with FriendInviteNotFound; the row
				// must still leave the list.
				other.Friends.Remove(Me.PlayerId);
				Me.Friends.Remove(other.PlayerId);
			}
			Click(Friends + "friend0/_btnDecline");

			Frames(() => sLog.Take("Friends: ").Any(l => l.Contains("refused")), 10);
			Assert.Contains("Friends: RejectFriendship Offering refused (FriendInviteNotFound)", sLog.Take("Friends: "));
			Frames(() => !ScreenDevice.Execute("dump").Contains(Friends + "friend0"), 10);
		}
	
		/// <summary>Another player, a friend of the player, logged in and connected to the meta server.</summary>
		private MetaNetwork ConnectedFriend(out Account friend)
		{
			StartGame();
			var http = new System.Net.Http.HttpClient();
			// A new guest from the auth server's create endpoint; .Result blocks the test thread
			// until the HTTP answer arrives.
			var guest = JsonDocument.Parse(http.GetStringAsync(mServers.AuthUrl + "create").Result).RootElement;
			long playerId = guest.GetProperty("playerId").GetInt64();
			string body = JsonSerializer.Serialize(new { accountKey = guest.GetProperty("accountKey").GetString(), protocol = "p", resource = "r", client = "test" });
			// Logging that guest in returns the meta server's host, port, server name and key that
			// the ServerInfo below is built from.
			var login = JsonDocument.Parse(http.PostAsync(mServers.AuthUrl + "login", new System.Net.Http.StringContent(body, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result).RootElement;
			var info = new ServerInfo
			{
				ServerHost = login.GetProperty("host").GetString(),
				TcpPort = (ushort)login.GetProperty("port").GetInt32(),
				ServerName = login.GetProperty("srv").GetString(),
				ServerKey = login.GetProperty("key").GetString(),
			};
			var meta = new MetaNetwork(playerId, 5000, 3000, new DummyResponseWaiter());
			// Added before connecting, so Frames services it while waiting for Connected.
			sOthers.Add(meta);
			string error;
			Assert.True(((IBaseNetwork)meta).ConnectToFrontServer(info, out error), error);
			Frames(() => meta.Connected, 5);
			lock (mServers.State.Sync)
			{
				// The friendship is made Confirmed on both sides only after the friend is
				// connected, under the server state's lock.
				friend = mServers.State.FindById(playerId);
				friend.Name = "Inviting";
				friend.Friends[Me.PlayerId] = FriendRequestStatus.Confirmed;
				Me.Friends[playerId] = FriendRequestStatus.Confirmed;
			}
			return meta;
		}

		private const string Invitation = "UI/High/PartyInvitation(Clone)/";

		[Fact]
		public void AFriendsPartyInvitationShowsInTheMainMenuAndItsAcceptButtonJoinsTheParty()
		{
			Account friend;
			IMetaNetwork other = ConnectedFriend(out friend);
			// The friend invites the player's id into a party; the invitation window appears on
			// the High layer naming "Inviting".
			other.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.FriendGroupInvite, new ObjectValueLong(Me.PlayerId), new Owner());
			Frames(() => ScreenDevice.Execute("dump").Contains(Invitation + "_btnAccept ["), 10);
			Assert.Contains(Invitation + "_playerNameContainer/_name [TextMeshProUGUI] \"Inviting\"", ScreenDevice.Execute("dump"));
			Click(Invitation + "_btnAccept");

			Frames(() => !ScreenDevice.Execute("dump").Contains(Invitation), 10);
			lock (mServers.State.Sync)
			{
				// After accepting, the server must list the friend as the player's party leader
				// and hold no pending invitation.
				Assert.Equal(friend.PlayerId, Me.PartyLeader);
				Assert.Empty(Me.PartyInvites);
			}
		}

		[Fact]
		public void AnInvitationGoneBeforeItIsRejectedIsRefusedAndTheWindowCloses()
		{
			Account friend;
			IMetaNetwork other = ConnectedFriend(out friend);
			other.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.FriendGroupInvite, new ObjectValueLong(Me.PlayerId), new Owner());
			Frames(() => ScreenDevice.Execute("dump").Contains(Invitation + "_btnReject ["), 10);
			// Emptying the invitations before the click makes the server refuse the rejection with
			// FriendGroupRejectFail; the window must still close and no party leader be set.
			lock (mServers.State.Sync)
				Me.PartyInvites.Clear();
			Click(Invitation + "_btnReject");

			Frames(() => !ScreenDevice.Execute("dump").Contains(Invitation), 10);
			Assert.Contains("Party: FriendGroupRejectInvite from Inviting refused (FriendGroupRejectFail)", sLog.Take("Party: "));
			lock (mServers.State.Sync)
				Assert.Equal(0, Me.PartyLeader);
		}
	
		private const string Roster = "UI/Normal/HeroRosterScreen(Clone)/";

		[Fact]
		public void TheHeroesTabListsTheOwnedHeroesAndATapShowsTheHerosDescription()
		{
			lock (mServers.State.Sync)
			{
				Account player = mServers.State.CreateAccount();
				// Only hero 2 is owned, so the roster has a single row, hero0, whose description
				// names it Archer, and no hero1.
				player.Heroes.Add(2, new OwnedHero(2));
				PlayerPrefs.SetString("AccountKey", player.AccountKey);
			}
			StartGame();
			Click(MainMenu + "_tabPanel/Heroes");
			Frames(() => ScreenDevice.Execute("dump").Contains(Roster + "_heroesScroll/hero0/_lblName [TextMeshProUGUI] \"Archer\""), 10);
			Assert.DoesNotContain(Roster + "_heroesScroll/hero1", ScreenDevice.Execute("dump"));
			Click(Roster + "_heroesScroll/hero0/_btnHero");

			Frames(() => ScreenDevice.Execute("dump").Contains("HeroInfoPanel(Clone)/_lblDescription [TextMeshProUGUI] \"Strikes from afar with swift arrows.\""), 10);
			Click(Roster + "_infoPanelParent/HeroInfoPanel(Clone)/_btnHideView");
			Frames(() => !ScreenDevice.Execute("dump").Contains("HeroInfoPanel(Clone)"), 10);
		}
	
		[Fact]
		public void AHeroWithoutADescriptionIsListedByItsIdAndOpensNoPanel()
		{
			lock (mServers.State.Sync)
			{
				Account player = mServers.State.CreateAccount();
				// Hero 99 has no description: its row shows the bare id, and a tap only logs "no
				// description of hero 99" and opens no info panel.
				player.Heroes.Add(99, new OwnedHero(99));
				PlayerPrefs.SetString("AccountKey", player.AccountKey);
			}
			StartGame();
			Click(MainMenu + "_tabPanel/Heroes");
			Frames(() => ScreenDevice.Execute("dump").Contains(Roster + "_heroesScroll/hero0/_lblName [TextMeshProUGUI] \"99\""), 10);
			Click(Roster + "_heroesScroll/hero0/_btnHero");

			Frames(() => sLog.Take("Hero roster: ").Length > 0, 10);
			Assert.Equal(new[] { "Hero roster: no description of hero 99" }, sLog.Take("Hero roster: "));
			Assert.DoesNotContain("HeroInfoPanel", ScreenDevice.Execute("dump"));
		}
	}
}
