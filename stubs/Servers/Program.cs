/*
 * Stand-in game servers for this project's client: the auth server (HTTP, AuthServer.cs) and the
 * meta server (the Photon stand-in's wire, MetaServer.cs), on 127.0.0.1, with their state in
 * memory (State.cs). This file holds the program: it reads the options, starts the servers
 * (GameServers.cs), prints one log line per thing they do and runs until Ctrl+C or SIGTERM.
 *
 *   dotnet run --project stubs/Servers [-- options]
 *     --auth-port=N        auth HTTP port (default 9000)
 *     --meta-port=N        meta TCP port (default 4530)
 *     --meta-udp-port=N    meta UDP port (default none)
 *     --products=FILE      product catalogue (default Data/products.xml beside the program)
 *     --quests=FILE        quests data (default Assets/LogicResources/Runtime/Data/Quests/QuestsFullData.xml)
 *     --answer-delay-ms=N  delay every meta answer (a slow server)
 *     --battle-port=N      battle server port, TCP and UDP (default 4531)
 *     --battle-seconds=N   how long a battle lasts (default 20)
 *     --players-per-battle=N  players matchmaking puts in one battle (default 2)
 *     --team-seconds=N     how long a team has to accept its battle, then to pick heroes (default 30)
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new ServerOptions();
            foreach (var arg in args)
            {
                int eq = arg.IndexOf('=');
                string name = eq > 0 ? arg.Substring(0, eq) : arg;
                string value = eq > 0 ? arg.Substring(eq + 1) : string.Empty;
                int number;
                bool isNumber = int.TryParse(value, out number);
                switch (name)
                {
                    case "--auth-port" when isNumber: options.AuthPort = number; break;
                    case "--meta-port" when isNumber: options.MetaTcpPort = number; break;
                    case "--meta-udp-port" when isNumber: options.MetaUdpPort = number; break;
                    case "--answer-delay-ms" when isNumber: options.AnswerDelayMs = number; break;
                    case "--battle-port" when isNumber: options.BattlePort = number; break;
                    case "--battle-seconds" when isNumber: options.BattleSeconds = number; break;
                    case "--players-per-battle" when isNumber: options.PlayersPerBattle = number; break;
                    case "--team-seconds" when isNumber: options.TeamSeconds = number; break;
                    case "--products": options.ProductsFile = value; break;
                    case "--quests": options.QuestsFile = value; break;
                    default:
                        Console.Error.WriteLine("Unknown option '{0}'; see the header of stubs/Servers/Program.cs", arg);
                        return 2;
                }
            }

            Log.AddConsumer(new ConsoleLogConsumer(), false);
            var servers = new GameServers(options);
            try
            {
                servers.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The servers cannot start: " + e.Message);
                servers.Stop();
                return 1;
            }

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
            {
                context.Cancel = true;
                stop.Set();
            }))
            {
                Console.WriteLine("Servers up: auth {0}, meta 127.0.0.1:{1}{2}. Ctrl+C or SIGTERM stops them.", servers.AuthUrl, servers.MetaTcpPort,
                    servers.MetaUdpPort > 0 ? " (udp " + servers.MetaUdpPort + ")" : string.Empty);
                stop.Wait();
            }

            Console.WriteLine("Stopping.");
            servers.Stop();
            return 0;
        }

        /// <summary>The project's own log (used by its storage reader and protocol code) to stderr: warnings and errors.</summary>
        private sealed class ConsoleLogConsumer : Log.ILogConsumer
        {
            public bool IsOptional
            {
                get { return false; }
            }

            public void Message(string text, Log.Severity severity, string[] stack)
            {
                if (severity >= Log.Severity.Warning)
                {
                    Console.Error.WriteLine("[{0}] {1}", severity, text);
                }
            }

            public void AddRef()
            {
            }

            public void Release()
            {
            }
        }
    }
}
