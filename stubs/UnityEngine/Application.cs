/*
 * Stand-in for the Unity engine (not the engine): Application and PlayerPrefs.
 *
 * Paths. The player runs with the repository root as its working directory:
 *   dataPath             = <working directory>/Assets
 *   streamingAssetsPath  = dataPath/StreamingAssets
 *   persistentDataPath   = $PLAYER_PERSISTENT_DATA_PATH when set, else
 *                          <local application data>/client-player (on Linux
 *                          $XDG_DATA_HOME/client-player or ~/.local/share/client-player);
 *                          made when first asked for.
 * Platform. The platform the program runs on (LinuxPlayer, WindowsPlayer, OSXPlayer), or the
 * RuntimePlatform named by $PLAYER_PLATFORM (e.g. WindowsPlayer) when set.
 * The command line is System.Environment's; -batchmode sets isBatchMode. isEditor is false.
 * Quit() ends the engine loop after the current frame.
 *
 * PlayerPrefs are kept in memory and written to persistentDataPath/PlayerPrefs.txt by Save() and
 * when the application quits (as Unity does); one entry a line: type, key, value, tab-separated,
 * with backslash escapes.
 *
 * Also the UnityEngine.SceneManagement namespace: SceneManager (see its summary).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public static class Application
	{
		private static readonly string sDataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');
		private static readonly StackTraceLogType[] sStackTraceLogTypes = new StackTraceLogType[5];
		private static string sPersistentDataPath;

		public static bool isEditor { get { return false; } }

		/// <summary>Nothing opens web pages here: the address is written to the console.</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		public static bool isBatchMode { get { return Array.IndexOf(Environment.GetCommandLineArgs(), "-batchmode") >= 0; } }

		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform chosen;
				string name = Environment.GetEnvironmentVariable("PLAYER_PLATFORM");
				if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out chosen))
					return chosen;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static string dataPath { get { return sDataPath; } }

		public static string streamingAssetsPath { get { return sDataPath + "/StreamingAssets"; } }

		public static string persistentDataPath
		{
			get
			{
				if (sPersistentDataPath == null)
				{
					string path = Environment.GetEnvironmentVariable("PLAYER_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(path))
						path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "client-player");
					path = Path.GetFullPath(path);
					Directory.CreateDirectory(path);
					sPersistentDataPath = path.Replace('\\', '/');
				}
				return sPersistentDataPath;
			}
		}

		/// <summary>The version of the program (its entry assembly).</summary>
		public static string version
		{
			get
			{
				Assembly entry = Assembly.GetEntryAssembly();
				Version v = entry != null ? entry.GetName().Version : null;
				return v != null ? v.ToString() : "1.0";
			}
		}

		/// <summary>Frames per second the loop keeps to; -1 (the default) means 60.</summary>
		public static int targetFrameRate { get; set; } = -1;

		public static void Quit()
		{
			EngineLoop.RequestQuit();
		}

		public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType)
		{
			sStackTraceLogTypes[(int)logType] = stackTraceType;
		}

		public static StackTraceLogType GetStackTraceLogType(LogType logType)
		{
			return sStackTraceLogTypes[(int)logType];
		}
	}

	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.txt";
		private static readonly object sLock = new object();
		private static Dictionary<string, object> sValues;

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value = Get(key);
			return value is int ? (int)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object value = Get(key);
			return value is float ? (float)value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value = Get(key);
			return value is string ? (string)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? string.Empty);
		}

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		public static void DeleteKey(string key)
		{
			lock (sLock)
				Values.Remove(key);
		}

		/// <summary>Writes the preferences to persistentDataPath/PlayerPrefs.txt.</summary>
		public static void Save()
		{
			var text = new StringBuilder();
			lock (sLock)
			{
				foreach (KeyValuePair<string, object> pair in Values)
				{
					string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
					string value = pair.Value is float
						? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
						: Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
					text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
				}
			}
			string path = Path.Combine(Application.persistentDataPath, FileName);
			string temp = path + ".tmp";
			File.WriteAllText(temp, text.ToString(), new UTF8Encoding(false));
			File.Move(temp, path, true);
		}

		internal static void SaveIfLoaded()
		{
			if (sValues != null)
				Save();
		}

		private static object Get(string key)
		{
			lock (sLock)
			{
				object value;
				return key != null && Values.TryGetValue(key, out value) ? value : null;
			}
		}

		private static void Set(string key, object value)
		{
			lock (sLock)
				Values[key] = value;
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (sValues == null)
					sValues = Load();
				return sValues;
			}
		}

		private static Dictionary<string, object> Load()
		{
			var values = new Dictionary<string, object>();
			string path = Path.Combine(Application.persistentDataPath, FileName);
			if (!File.Exists(path))
				return values;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				int i;
				float f;
				if (parts[0] == "int" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					values[key] = i;
				else if (parts[0] == "float" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					values[key] = f;
				else if (parts[0] == "string")
					values[key] = value;
			}
			return values;
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			var result = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length)
				{
					result.Append(c);
					continue;
				}
				char next = s[++i];
				result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
			}
			return result.ToString();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	/// <summary>
	/// A scene: only its name (the stand-in has no scene files). Every scene made by loading has its
	/// own handle; two values are the same scene when their handles are equal. The default value is
	/// no scene (IsValid false): the scene of a prefab asset.
	/// </summary>
	public struct Scene : IEquatable<Scene>
	{
		private readonly int mHandle;
		private readonly string mName;

		internal Scene(int handle, string name)
		{
			mHandle = handle;
			mName = name;
		}

		public string name { get { return mName; } }

		public int handle { get { return mHandle; } }

		public bool isLoaded { get { return mHandle != 0; } }

		public bool IsValid()
		{
			return mHandle != 0;
		}

		public static bool operator ==(Scene a, Scene b)
		{
			return a.mHandle == b.mHandle;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a.mHandle != b.mHandle;
		}

		public bool Equals(Scene other)
		{
			return mHandle == other.mHandle;
		}

		public override bool Equals(object other)
		{
			return other is Scene && Equals((Scene)other);
		}

		public override int GetHashCode()
		{
			return mHandle;
		}
	}

	/// <summary>
	/// Unity's scene loading. The stand-in has no scene files: a scene is only its name. The first
	/// scene (the one the player starts with) is named "Main". Loading one alone (Single) makes it
	/// the active scene and destroys every root GameObject that DontDestroyOnLoad did not mark, as
	/// a scene change does; loading one additively keeps them and the active scene. The async forms
	/// do the same at once and give a finished operation. Unloading a scene destroys nothing (no
	/// object remembers the scene it came with).
	/// </summary>
	public static class SceneManager
	{
		private static int sLastHandle;
		private static Scene sActiveScene = NewScene("Main");

		internal static readonly Scene DontDestroyOnLoadScene = NewScene("DontDestroyOnLoad");

		private static Scene NewScene(string sceneName)
		{
			return new Scene(System.Threading.Interlocked.Increment(ref sLastHandle), sceneName);
		}

		public static Scene GetActiveScene()
		{
			return sActiveScene;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Debug.LogFormat("SceneManager: load scene {0} ({1})", sceneName, mode);
			if (mode != LoadSceneMode.Single)
				return;
			sActiveScene = NewScene(sceneName);
			Object[] all;
			lock (Object.All)
				all = Object.All.ToArray();
			foreach (Object obj in all)
			{
				GameObject go = obj as GameObject;
				if (go != null && !go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad && !go.mIsAsset)
					Object.Destroy(go);
			}
		}
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			var operation = new AsyncOperation();
			operation.SetDone();
			return operation;
		}

		public static bool UnloadScene(string sceneName)
		{
			Debug.LogFormat("SceneManager: unload scene {0}", sceneName);
			return true;
		}
	}
}
