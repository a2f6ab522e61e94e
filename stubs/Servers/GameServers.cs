/*
 * Stand-in game servers: this file holds what starts and stops them together (the auth HTTP
 * server and the meta server on one shared in-memory state), their options (ports, data files,
 * an answer delay) and the log they print, one line per thing they do. Program.cs runs them until
 * killed; tests start them in-process on free ports (port 0) and read the ports they bound.
 */
using System;
using System.IO;

namespace Servers
{
    public sealed class ServerOptions
    {
        /// <summary>The auth server's HTTP port on localhost (the game names http://localhost:9000/); 0 = any free port.</summary>
        public int AuthPort = 9000;

        /// <summary>The meta server's TCP port on 127.0.0.1 (the game names 127.0.0.1:4530); 0 = any free port.</summary>
        public int MetaTcpPort = 4530;

        /// <summary>The meta server's UDP port; negative = none (the meta client connects over TCP).</summary>
        public int MetaUdpPort = -1;

        /// <summary>The meta server's name, given to the client at login (the client connects with it as the app name).</summary>
        public string MetaName = "MetaServer.No1";

        /// <summary>The product catalogue (storage XML); null = Data/products.xml beside the program.</summary>
        public string ProductsFile;

        /// <summary>The quests data (storage XML); null = Assets/LogicResources/Runtime/Data/Quests/QuestsFullData.xml of the repository.</summary>
        public string QuestsFile;

        /// <summary>Milliseconds every meta answer waits before it goes (a slow server); 0 = none.</summary>
        public int AnswerDelayMs;

        /// <summary>The battle server's port on 127.0.0.1, TCP and UDP; 0 = any free port.</summary>
        public int BattlePort = 4531;

        /// <summary>The battle server's name, given to the client with the battle's address.</summary>
        public string BattleName = "BattleServer.No1";

        /// <summary>How long a battle lasts, in seconds.</summary>
        public int BattleSeconds = 20;

        /// <summary>How many players matchmaking puts in one battle.</summary>
        public int PlayersPerBattle = 2;

        /// <summary>How long a team has to accept its battle, then to pick its heroes, in seconds.</summary>
        public int TeamSeconds = 30;

        /// <summary>Where the log lines go; null = the console.</summary>
        public TextWriter Log;
    }

    /// <summary>One line per event, with the time and the server that writes it.</summary>
    public sealed class ServerLog
    {
        private readonly TextWriter mWriter;

        public ServerLog(TextWriter writer)
        {
            mWriter = TextWriter.Synchronized(writer ?? Console.Out);
        }

        public void Write(string server, string format, params object[] args)
        {
            string text = args.Length == 0 ? format : string.Format(format, args);
            mWriter.WriteLine("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, server, text);
            mWriter.Flush();
        }
    }

    public sealed class GameServers : IDisposable
    {
        private readonly ServerOptions mOptions;
        private readonly ServerLog mLog;
        private AuthServer mAuth;
        private MetaServer mMeta;
        private BattleServer mBattle;
        private Matchmaking mMatchmaking;

        public GameServers(ServerOptions options)
        {
            mOptions = options ?? new ServerOptions();
            mLog = new ServerLog(mOptions.Log);
        }

        public GameState State { get; private set; }

        public MetaServer Meta
        {
            get { return mMeta; }
        }

        public BattleServer Battle
        {
            get { return mBattle; }
        }

        /// <summary>The ports bound by Start (0 when none).</summary>
        public int AuthPort { get; private set; }

        public int MetaTcpPort { get; private set; }

        public int MetaUdpPort { get; private set; }

        public int BattlePort { get; private set; }

        /// <summary>The auth server's address as the game's config names it, e.g. http://localhost:9000/.</summary>
        public string AuthUrl
        {
            get { return "http://localhost:" + AuthPort + "/"; }
        }

        /// <summary>Loads the data and binds the ports; throws when a port is taken or a data file is bad.</summary>
        public void Start()
        {
            State = new GameState(Catalogue.Load(mOptions.ProductsFile), QuestSlots.LoadQuests(mOptions.QuestsFile), mLog);
            mMeta = new MetaServer(State, mLog, mOptions.MetaTcpPort, mOptions.MetaUdpPort, mOptions.MetaName);
            mMeta.AnswerDelayMs = mOptions.AnswerDelayMs;
            mBattle = new BattleServer(mLog, mOptions.BattlePort, mOptions.BattleName, mOptions.BattleSeconds);
            mMatchmaking = new Matchmaking(mMeta, mBattle, State, mOptions.PlayersPerBattle, mOptions.TeamSeconds);
            mBattle.Start();
            BattlePort = mBattle.Port;
            mMeta.Start();
            MetaTcpPort = mMeta.TcpPort;
            MetaUdpPort = mMeta.UdpPort;
            try
            {
                mAuth = new AuthServer(State, mLog, mOptions.AuthPort, "127.0.0.1", MetaTcpPort, mOptions.MetaName);
                mAuth.Start();
                AuthPort = mAuth.Port;
                State.AuthUrl = AuthUrl;
            }
            catch
            {
                mMeta.Stop();
                throw;
            }
        }

        public void Stop()
        {
            if (mAuth != null)
            {
                mAuth.Stop();
            }

            if (mMeta != null)
            {
                mMeta.Stop();
            }

            if (mBattle != null)
            {
                mBattle.Stop();
            }

            if (mMatchmaking != null)
            {
                mMatchmaking.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
