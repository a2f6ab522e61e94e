/*
 * The host's part of Unity's player, and no more. It "loads the first scene": it makes one
 * GameObject and adds the start MonoBehaviour to it, then runs the Unity stand-in's engine loop
 * (UnityEngine.StandIn.EngineLoop) until Application.Quit().
 *
 * The start MonoBehaviour is found by reflection in the Client assembly, by class name:
 *   with -bots on the command line   BotStarter (the bot program)
 *   otherwise                        Director   (the game)
 * A non-abstract MonoBehaviour of that name is taken, the one in the global or Client namespace
 * first. If there is none the player says so and exits with 2.
 *
 * Run it from the repository root: the working directory is where Application.dataPath (Assets/)
 * is found. For example:
 *   dotnet run --project stubs/Player -- -batchmode -nographics -bots -config=FILE
 *   dotnet stubs/Player/bin/Debug/net10.0/Player.dll -batchmode -nographics -bots -config=FILE
 * -batchmode and -nographics are accepted (nothing is drawn either way); the game reads the rest
 * of the command line itself (System.Environment).
 *
 * Exit codes: 0 after Application.Quit(); 2 when the start MonoBehaviour is missing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace PlayerHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			bool bots = args.Contains("-bots");
			string startName = bots ? "BotStarter" : "Director";

			if (!Directory.Exists(Application.dataPath))
				Console.Error.WriteLine("Player: no Assets folder at " + Application.dataPath + "; run the player from the repository root.");

			Type startType = FindStartType(Assembly.Load("Client"), startName);
			if (startType == null)
			{
				Console.Error.WriteLine("Player: the start MonoBehaviour '" + startName + "' is not in the Client assembly"
					+ (bots ? " (needed for -bots)." : " (the game's start; use -bots for the bot program)."));
				return 2;
			}

			var scene = new GameObject(startType.Name);
			scene.AddComponent(startType);
			EngineLoop.Run();
			return 0;
		}

		private static Type FindStartType(Assembly client, string name)
		{
			Type[] types;
			try
			{
				types = client.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}
			return types
				.Where(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
				.OrderBy(t => t.Namespace == null || t.Namespace == "Client" ? 0 : 1)
				.ThenBy(t => t.FullName, StringComparer.Ordinal)
				.FirstOrDefault();
		}
	}
}
