/*
 * Stand-in for the Unity engine (not the engine): Debug prints to the console (Log and
 * LogWarning to standard output, LogError and LogException to standard error), and the log types.
 * A stack trace is appended only for log types set to ScriptOnly or Full with
 * Application.SetStackTraceLogType (the stand-in's default is None for every type). Also the
 * UnityEngine.Assertions namespace (no members called yet).
 */
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public enum StackTraceLogType
	{
		None = 0,
		ScriptOnly = 1,
		Full = 2,
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(Format(LogType.Log, message));
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + Format(LogType.Warning, message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + Format(LogType.Error, message));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}

		private static string Format(LogType type, object message)
		{
			string text = message != null ? message.ToString() : "Null";
			if (Application.GetStackTraceLogType(type) == StackTraceLogType.None)
				return text;
			return text + Environment.NewLine + new StackTrace(2, true);
		}
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>Unity's assertions. The game's files import the namespace but call none of it yet.</summary>
	public static class Assert
	{
	}
}
