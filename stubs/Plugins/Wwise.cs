/*
 * Stand-in for the Wwise sound engine's Unity integration (AkSoundEngine, AkBankManager,
 * AkCallbackManager, AkBasePathGetter), not the engine: nothing is heard. The engine starts and
 * stops; base paths must be folders that exist; a bank loads when its .bnk file is found in one of
 * the base paths (the last one added first); the posted events, the RTPC values and the loaded
 * banks are recorded, and the program may read them (PostedEvents, RTPCValues, LoadedBanks). Banks ship at Application.streamingAssetsPath/Audio/GeneratedSoundBanks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum AKRESULT
{
	AK_NotImplemented = 0,
	AK_Success = 1,
	AK_Fail = 2,
	AK_PathNotFound = 8,
	AK_FileNotFound = 66,
	AK_BankAlreadyLoaded = 48,
	AK_NotInitialized = 101,
}

public enum ErrorLevel
{
	ErrorLevel_None = 0,
	ErrorLevel_Message = 1,
	ErrorLevel_Error = 2,
	ErrorLevel_All = 3,
}

public class AkMemSettings
{
	public uint uMaxNumPools;
}

public class AkDeviceSettings
{
	public uint uIOMemorySize;
}

public class AkStreamMgrSettings
{
	public uint uMemorySize;
}

public class AkInitSettings
{
	public uint uDefaultPoolSize;
}

public class AkPlatformInitSettings
{
	public uint uLEngineDefaultPoolSize;
	public float fLEngineDefaultPoolRatioThreshold;
}

public class AkMusicSettings
{
	public float fStreamingLookAheadRatio;
}

public static class AkSoundEngine
{
	public const int AK_DEFAULT_POOL_ID = -1;

	private static readonly List<string> sBasePaths = new List<string>();
	private static readonly Dictionary<string, uint> sBanks = new Dictionary<string, uint>();
	private static readonly List<KeyValuePair<string, string>> sPostedEvents = new List<KeyValuePair<string, string>>();
	private static readonly Dictionary<string, float> sRTPCValues = new Dictionary<string, float>();
	private static bool sInitialized;
	private static uint sLastPlayingId;

	/// <summary>Each posted event: its name (or its id as text) and the name of the GameObject it was posted on.</summary>
	public static IList<KeyValuePair<string, string>> PostedEvents
	{
		get { return sPostedEvents.AsReadOnly(); }
	}

	/// <summary>The last value of each global RTPC set.</summary>
	public static IDictionary<string, float> RTPCValues
	{
		get { return sRTPCValues; }
	}

	/// <summary>The names of the bank files loaded now.</summary>
	public static ICollection<string> LoadedBanks
	{
		get { return sBanks.Keys; }
	}

	public static bool IsInitialized()
	{
		return sInitialized;
	}

	public static AKRESULT Init(AkMemSettings memSettings, AkStreamMgrSettings streamSettings, AkDeviceSettings deviceSettings, AkInitSettings initSettings, AkPlatformInitSettings platformSettings, AkMusicSettings musicSettings, uint preparePoolSize)
	{
		if (sInitialized)
			return AKRESULT.AK_Fail;
		sInitialized = true;
		return AKRESULT.AK_Success;
	}

	public static void Term()
	{
		sInitialized = false;
		sBasePaths.Clear();
		sBanks.Clear();
	}

	public static void GetDefaultDeviceSettings(AkDeviceSettings settings)
	{
	}

	public static void GetDefaultInitSettings(AkInitSettings settings)
	{
	}

	public static void GetDefaultPlatformInitSettings(AkPlatformInitSettings settings)
	{
	}

	public static void GetDefaultMusicSettings(AkMusicSettings settings)
	{
	}

	public static AKRESULT SetGameName(string name)
	{
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetBasePath(string path)
	{
		if (!Directory.Exists(path))
			return AKRESULT.AK_PathNotFound;
		sBasePaths.Clear();
		sBasePaths.Add(path);
		return AKRESULT.AK_Success;
	}

	public static AKRESULT AddBasePath(string path)
	{
		if (!Directory.Exists(path))
			return AKRESULT.AK_PathNotFound;
		sBasePaths.Add(path);
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetCurrentLanguage(string language)
	{
		return AKRESULT.AK_Success;
	}

	public static AKRESULT LoadBank(string fileName, int poolId, out uint bankId)
	{
		bankId = 0;
		if (!sInitialized)
			return AKRESULT.AK_NotInitialized;
		if (sBanks.TryGetValue(fileName, out bankId))
			return AKRESULT.AK_BankAlreadyLoaded;
		for (int i = sBasePaths.Count - 1; i >= 0; i--)
		{
			if (File.Exists(Path.Combine(sBasePaths[i], fileName)))
			{
				bankId = ShortId(fileName);
				sBanks.Add(fileName, bankId);
				return AKRESULT.AK_Success;
			}
		}
		return AKRESULT.AK_FileNotFound;
	}

	public static AKRESULT UnloadBank(string fileName)
	{
		return sBanks.Remove(fileName) ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
	}

	public static AKRESULT ClearBanks()
	{
		sBanks.Clear();
		return AKRESULT.AK_Success;
	}

	/// <summary>The playing id, 0 when the engine is not running.</summary>
	public static uint PostEvent(string eventName, GameObject gameObject)
	{
		if (!sInitialized)
			return 0;
		sPostedEvents.Add(new KeyValuePair<string, string>(eventName, gameObject != null ? gameObject.name : null));
		return ++sLastPlayingId;
	}

	public static uint PostEvent(uint eventId, GameObject gameObject)
	{
		return PostEvent(eventId.ToString(), gameObject);
	}

	public static AKRESULT SetRTPCValue(string name, float value)
	{
		if (!sInitialized)
			return AKRESULT.AK_NotInitialized;
		sRTPCValues[name] = value;
		return AKRESULT.AK_Success;
	}

	public static void StopAll()
	{
	}

	public static AKRESULT RenderAudio()
	{
		return sInitialized ? AKRESULT.AK_Success : AKRESULT.AK_NotInitialized;
	}

	public static AKRESULT Suspend()
	{
		return AKRESULT.AK_Success;
	}

	public static AKRESULT WakeupFromSuspend()
	{
		return AKRESULT.AK_Success;
	}

	/// <summary>A 32-bit FNV-1 hash of the lower-case name, as Wwise makes ids from names.</summary>
	private static uint ShortId(string name)
	{
		uint hash = 2166136261;
		foreach (char c in name.ToLowerInvariant())
			hash = (hash * 16777619) ^ (byte)c;
		return hash;
	}
}

public static class AkBankManager
{
	private static readonly List<string> sToUnload = new List<string>();

	public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank)
	{
		uint bankId;
		var result = AkSoundEngine.LoadBank(name + ".bnk", AkSoundEngine.AK_DEFAULT_POOL_ID, out bankId);
		if (result != AKRESULT.AK_Success)
			Debug.LogError("WwiseUnity: Bank " + name + " failed to load (" + result + ")");
	}

	/// <summary>Unloaded at the next DoUnloadBanks, as the integration does.</summary>
	public static void UnloadBank(string name)
	{
		sToUnload.Add(name);
	}

	public static void DoUnloadBanks()
	{
		foreach (var name in sToUnload)
			AkSoundEngine.UnloadBank(name + ".bnk");
		sToUnload.Clear();
	}

	public static void Reset()
	{
		sToUnload.Clear();
	}
}

public static class AkCallbackManager
{
	public delegate void MonitoringCallback(ErrorLevel level, string message);

	public static AKRESULT Init()
	{
		return AKRESULT.AK_Success;
	}

	public static void Term()
	{
	}

	/// <summary>The stand-in makes no callbacks: none is ever pending.</summary>
	public static int PostCallbacks()
	{
		return 0;
	}

	public static void SetMonitoringCallback(ErrorLevel level, MonitoringCallback callback)
	{
	}
}

public static class AkBasePathGetter
{
	public static string GetPlatformBasePath()
	{
		return Path.Combine(Application.streamingAssetsPath, "Audio", "GeneratedSoundBanks");
	}
}

/// <summary>The event ids the game computes from event names: a 32-bit FNV-1 hash of the lower-cased name, as Wwise's short ids are made.</summary>
public static class AkUtilities
{
	public static class ShortIDGenerator
	{
		public static uint Compute(string in_name)
		{
			uint hash = 2166136261;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(in_name.ToLowerInvariant()))
			{
				hash *= 16777619;
				hash ^= b;
			}
			return hash;
		}
	}
}
