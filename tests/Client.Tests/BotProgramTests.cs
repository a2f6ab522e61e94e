/*
 * Runs the Player program as a separate dotnet process in bot mode against in-process GameServers,
 * then asserts on regex match counts over the joined player and server log. The xUnit class
 * fixtures MetaBotRun and BattleBotRun do their run in the constructor, so all tests of one class
 * read the same Output and ExitCode and the run happens once per class. Dispose removes the
 * per-run data directory. One further test starts the player directly in a scratch directory
 * holding a hand-written default.cfg that lacks a required key.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Servers;
using Xunit;

namespace Client.Tests
{
	/// <summary>
	/// The bot program as the README runs it (stubs/Player -batchmode -nographics -bots with a shipped
	/// config) against the stand-in servers, started here on free ports: a second -config points the
	/// bots at them. Output is the player's log followed by the servers' log.
	/// </summary>
	public abstract class BotRun : IDisposable
	{
		/// <summary>
		/// Found once, when the type is initialized; relative paths such as config/bots.cfg are
		/// resolved against it, because it becomes the player's working directory.
		/// </summary>
		public static readonly string RepoRoot = FindRepoRoot();
		/// <summary>
		/// Unique per fixture instance through a GUID; it is both the player's data path and the
		/// home of the generated auth.cfg.
		/// </summary>
		private readonly string mTemp = Path.Combine(Path.GetTempPath(), "bots-" + Guid.NewGuid().ToString("N"));

		public string Output { get; private set; }
		public int ExitCode { get; private set; }

		/// <summary>
		/// Port 0 lets the servers choose their ports, and their log is captured in memory. AuthUrl
		/// is read only after Start, and the servers are stopped before Output is built, so the
		/// server log is complete. The passed options object is modified.
		/// </summary>
		protected void Run(string config, ServerOptions options, int seconds)
		{
			var log = new StringWriter();
			options.AuthPort = 0;
			options.MetaTcpPort = 0;
			options.BattlePort = 0;
			options.Log = log;
			using (var servers = new GameServers(options))
			{
				servers.Start();
				Directory.CreateDirectory(mTemp);
				var auth = Path.Combine(mTemp, "auth.cfg");
				File.WriteAllText(auth, "authserver.host = " + servers.AuthUrl + "\n");
				int exit;
				// The generated auth.cfg comes second, after the shipped config, so its
				// authserver.host reaches the player.
				var player = RunPlayer(RepoRoot, mTemp, seconds, out exit, "-config=" + config, "-config=" + auth);
				ExitCode = exit;
				servers.Stop();
				Output = player + "\n" + log;
			}
		}

		/// <summary>Runs the player (-batchmode -nographics -bots ARGS) in dir; killed after seconds (exit -1).</summary>
		public static string RunPlayer(string dir, string dataPath, int seconds, out int exit, params string[] args)
		{
			// Runs Player.dll from the test output directory through dotnet, in dir as the working
			// directory. Stdout and stderr are merged into one text, and stdin is redirected as
			// well.
			var info = new ProcessStartInfo("dotnet")
			{
				WorkingDirectory = dir,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				RedirectStandardInput = true,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			foreach (var arg in new[] { "-batchmode", "-nographics", "-bots" })
				info.ArgumentList.Add(arg);
			foreach (var arg in args)
				info.ArgumentList.Add(arg);
			// Gives each run its own persistent data directory.
			info.Environment["PLAYER_PERSISTENT_DATA_PATH"] = dataPath;
			var output = new StringBuilder();
			using (var process = new Process { StartInfo = info })
			{
				// These handlers run on other threads, hence the lock; the final null Data at end
				// of stream adds only an empty line.
				process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
				process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
				process.Start();
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				if (process.WaitForExit(seconds * 1000))
				{
					// The parameterless wait also waits for the asynchronous output readers to
					// drain, so no late lines are lost.
					process.WaitForExit();
					exit = process.ExitCode;
				}
				else
				{
					// On timeout the whole process tree is killed, and -1 marks the timeout in the
					// exit code.
					process.Kill(true);
					process.WaitForExit();
					exit = -1;
				}
			}
			// Locked again so the text is read after any handler still running has appended.
			lock (output)
				return output.ToString();
		}

		/// <summary>
		/// Counts non-overlapping matches of the regex in the combined output.
		/// </summary>
		public int Count(string pattern)
		{
			return Regex.Matches(Output, pattern).Count;
		}

		/// <summary>
		/// Walks up from the test binary's directory to the first one holding Client.sln. If none
		/// exists, dir ends null and the FullName access throws.
		/// </summary>
		private static string FindRepoRoot()
		{
			var dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Client.sln")))
				dir = dir.Parent;
			return dir.FullName;
		}

		/// <summary>
		/// The directory exists only after Run created it; it is removed with all contents.
		/// </summary>
		public void Dispose()
		{
			if (Directory.Exists(mTemp))
				Directory.Delete(mTemp, true);
		}
	}

	/// <summary>config/bots.cfg: 3 bots, 2 cycles, stages meta,metaloop.</summary>
	public sealed class MetaBotRun : BotRun
	{
		public MetaBotRun()
		{
			// Up to 120 s for the whole bot run before it is killed.
			Run("config/bots.cfg", new ServerOptions(), 120);
		}
	}

	public class BotProgramTests : IClassFixture<MetaBotRun>
	{
		/// <summary>3 bots x 2 cycles x 2 meta sessions: the login and the one after the reconnect.</summary>
		private const int Sessions = 12;
		private readonly MetaBotRun mRun;

		public BotProgramTests(MetaBotRun run)
		{
			mRun = run;
		}

		[Fact]
		public void TheRunGoesThroughItsCyclesAndQuits()
		{
			Assert.Equal(0, mRun.ExitCode);
			Assert.Contains("RESOURCES LOADED", mRun.Output);
			// Two cycles, and 3 bots x 2 cycles gives 6 bot starts.
			Assert.Equal(2, mRun.Count("Start Cycle"));
			Assert.Equal(6, mRun.Count(@"Start \d bot\."));
			Assert.Contains("Bot finished!", mRun.Output);
		}

		[Fact]
		public void EachBotGetsAGuestAccount()
		{
			// One guest account per bot per cycle, logged once by the auth server and once by the
			// player.
			Assert.Equal(6, mRun.Count(@"\[auth\] /create: account created: pid \d+"));
			Assert.Equal(6, mRun.Count(@"Account created: \d+"));
		}

		[Fact]
		public void LoginConnectsToTheMetaServerAndThePushesAreLogged()
		{
			// At least, not exactly: metaloop logs each bot in again, so these lines can repeat.
			Assert.True(mRun.Count(@"\[auth\] /login: pid \d+") >= 6);
			Assert.True(mRun.Count(@"session acknowledged for pid \d+") >= 6);
			Assert.True(mRun.Count(@"\+\+\+ Connect pid=.* to META") >= 6);
			Assert.True(mRun.Count(@"Protocol\.Common: ") >= 6);
		}

		[Fact]
		public void TheMetaLoopDisconnectsAndLogsInAgain()
		{
			Assert.True(mRun.Count(@"Disconnecting from meta\. pid \d+") >= 6);
			// With metaloop each bot logs in more than once per cycle.
			Assert.True(mRun.Count(@"\[auth\] /login: pid \d+") > 6);
		}

		[Fact]
		public void EachBotRenamesItself()
		{
			// Exactly one successful rename per session, matching the Sessions count.
			Assert.Equal(Sessions, mRun.Count(@"PlayerRename; response = Success"));
		}

		[Fact]
		public void PurchasesArePaidFromTheBalance()
		{
			Assert.Equal(Sessions, mRun.Count(@"\d+ purchase boxes for pid \d+"));
			Assert.True(mRun.Count(@"HeroID: \d+; Response: Success") >= 6);
			Assert.True(mRun.Count(@"RuneID: \d+; Response: Success") >= 6);
			// At least one purchase line must show the balance before and after the arrow.
			Assert.Matches(@"Purchases\.PurchaseProduct #\d+: Success \(product \d+ .*: balance .* -> ", mRun.Output);
		}

		[Fact]
		public void FriendsAreListedOfferedAndConfirmed()
		{
			// Each session lists friends at least once; more is allowed.
			Assert.True(mRun.Count(@"FriendListPartRequest status=Success") >= Sessions);
			Assert.True(mRun.Count(@"FriendStat for pid=\d+") >= Sessions);
			Assert.True(mRun.Count(@"Received \d+ friendships for pid=\d+") >= Sessions);
		}

		[Fact]
		public void RuneSetsBattleResultsAndQuestSlots()
		{
			// Each session sets a rune set on both heroes the bot owns, the first session's purchases.
			Assert.True(mRun.Count(@"UpdateRuneSet status=Success") >= 2 * Sessions);
			Assert.True(mRun.Count(@"SaveBattleResult.*Success") >= Sessions);
			// Exactly one slots query per session.
			Assert.Equal(Sessions, mRun.Count(@"Quests\.GetSlotsInfo #\d+: Success"));
			Assert.True(mRun.Count(@"\[(DAILY )?SLOT INFO\]") >= Sessions);
		}

		[Fact]
		public void AConfigWithoutARequiredKeyIsRefused()
		{
			// Scratch directory serving as both working directory and data path, so the player
			// reads this default.cfg and no shipped config. It is removed in finally even when an
			// assert fails.
			var dir = Path.Combine(Path.GetTempPath(), "badcfg-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				File.WriteAllText(Path.Combine(dir, "default.cfg"), "authserver.host = http://localhost:1/\nbots.count = 1\nwork.cycles = 1\ntest.mode = ModeExact\n");
				int exit;
				// No extra arguments and an 8 s limit; the exit code is not checked, only that
				// test.stages is reported and resource loading never starts.
				var output = BotRun.RunPlayer(dir, dir, 8, out exit);
				Assert.Contains("test.stages", output);
				Assert.DoesNotContain("INITIALIZE RESOURCE SYSTEM", output);
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	}

	/// <summary>config/battle.cfg: 2 bots, stage battle; battles last 4 s.</summary>
	public sealed class BattleBotRun : BotRun
	{
		public BattleBotRun()
		{
			// Battles are cut to 4 s so the whole run fits in its 90 s limit.
			Run("config/battle.cfg", new ServerOptions { BattleSeconds = 4 }, 90);
		}
	}

	public class BattleBotTests : IClassFixture<BattleBotRun>
	{
		private readonly BattleBotRun mRun;

		public BattleBotTests(BattleBotRun run)
		{
			mRun = run;
		}

		[Fact]
		public void MatchmakingTakesBothBotsThroughTheJoinStatesToTheBattleNode()
		{
			// Each of the two bots passes every join step exactly once.
			Assert.Equal(2, mRun.Count(@"Create team responce for battle \d+"));
			Assert.Equal(2, mRun.Count(@"Battle\.AcceptTeam #\d+: Success"));
			Assert.Equal(2, mRun.Count(@"CheckTeamCallback WaitAcceptHeroes"));
			Assert.Equal(2, mRun.Count(@"CheckTeamCallback ProcessBattle"));
			// Both bots must end up on the same battle node, BattleServer.No1, on loopback.
			Assert.Equal(2, mRun.Count(@"\+\+\+Cool, JoinBattle proceeded, pid=\d+, 127\.0\.0\.1:\d+, BattleServer\.No1"));
		}

		[Fact]
		public void EachBotLoadsItsBattleAndItsCommandsMoveItsHero()
		{
			Assert.Equal(2, mRun.Count(@"OnPrepareForBattle \d+:\d+"));
			// The two bots are on the two teams: each is told the loading progress of its own role.
			Assert.Equal(1, mRun.Count(@"Refresh client Role\(1:0\) loading progress to 100"));
			Assert.Equal(1, mRun.Count(@"Refresh client Role\(2:0\) loading progress to 100"));
			Assert.Equal(2, mRun.Count(@"OnBattleStarted \d+ : \d+"));
			// Takes the hero's x and the move count from the line logged at 4 s. There must be
			// more than 50 moves, and x, rounded to one decimal place, must not be -10.
			var moved = Regex.Match(mRun.Output, @"4 s: pid \d+ hero at \((?<x>[-0-9.]+), [-0-9.]+\) \((?<moves>\d+) moves\)");
			Assert.True(moved.Success);
			Assert.True(int.Parse(moved.Groups["moves"].Value) > 50);
			Assert.NotEqual(-10f, float.Parse(moved.Groups["x"].Value, System.Globalization.CultureInfo.InvariantCulture), 1);
		}

		[Fact]
		public void TheBattleFinishesAndTheProgramQuits()
		{
			Assert.Equal(2, mRun.Count(@"OnBattleFinished \d+ : \d+"));
			Assert.Contains("Bot finished!", mRun.Output);
			Assert.Equal(0, mRun.ExitCode);
		}
	}
}
