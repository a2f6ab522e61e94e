/*
 * The game's settings. Every public field is one setting, named as in the settings text: its
 * default is set here, then the shipped settings file (Resources "GameConfig", JSON) is laid over
 * it when the config is first asked for, and an external config can be laid over that with
 * Override. A setting that others watch is a BindType; the rest are plain values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GameConfig
{
	private const string SETTINGS_RESOURCE = "GameConfig";

	private static GameConfig sInstance;

	public BindType<string> BuildVersion = new BindType<string>("1.0.0");
	public BindType<string> AuthServerAddress = new BindType<string>("http://localhost:9000/");
	public BindType<string> ExternalConfigUrl = new BindType<string>(string.Empty);

	/// <summary>Milliseconds a connect to a game server may take.</summary>
	public BindType<int> socketConnectTimeout = new BindType<int>(10000);
	/// <summary>Milliseconds the meta and a battle server may stay silent before the connection counts as lost.</summary>
	public int MetaDisconnectTimeout = 10000;
	public BindType<int> battleDisconnectTimeout = new BindType<int>(10000);
	/// <summary>Milliseconds the battle may run its own prediction ahead of the server, and the distance it may drift before the server's position wins.</summary>
	public BindType<int> predictionLimit = new BindType<int>(200);
	public BindType<float> predictionErrorLimit = new BindType<float>(2f);
	/// <summary>Milliseconds of lag (and its random deviation) added to battle traffic, both ways.</summary>
	public int ArtificialBattleLag;
	public int ArtificialBattleLagDeviation;
	/// <summary>Whether the hero attacks the nearest enemy by itself in battle (the battle input reads it as useAutoattack).</summary>
	public BindType<bool> UseAutoattack = new BindType<bool>(true);
	public BindType<bool> useAutoattack { get { return UseAutoattack; } }
	/// <summary>The auth server's address as the social networks read it (AuthServerAddress).</summary>
	public BindType<string> authServerAddress { get { return AuthServerAddress; } }

	public static GameConfig GetInstance()
	{
		if (sInstance == null)
		{
			sInstance = new GameConfig();
			var settings = Resources.Load<TextAsset>(SETTINGS_RESOURCE);
			if (settings != null)
				sInstance.Override(settings.text);
			else
				Log.w("GameConfig: no settings file, defaults are used");
		}
		return sInstance;
	}

	/// <summary>
	/// Lays the settings of a JSON object over the current ones; a name that is no setting is
	/// logged and skipped.
	/// </summary>
	public void Override(string json)
	{
		var values = Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		if (values == null)
		{
			Log.e("GameConfig: settings are no JSON object");
			return;
		}
		foreach (var pair in values)
		{
			var field = GetType().GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
			if (field == null)
			{
				Log.w("GameConfig: unknown setting {0}", pair.Key);
				continue;
			}
			var type = field.FieldType;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(BindType<>))
			{
				var bind = field.GetValue(this);
				var valueType = type.GetGenericArguments()[0];
				type.GetMethod("Set", new[] { valueType }).Invoke(bind, new[] { Convert.ChangeType(pair.Value, valueType) });
			}
			else
			{
				field.SetValue(this, Convert.ChangeType(pair.Value, type));
			}
		}
	}

	// Services and sound: support's mail address; the auth server's address under the
	// name the social networks read it by; the player's settings (kept in PlayerPrefs, loaded when
	// first asked for), whose sound switch and volumes (0..1) the sound system follows under the
	// names it reads them by.
	public BindType<string> SupportEmail = new BindType<string>(string.Empty);

	// The battle HUD: the kind of move stick, and the idle seconds after which the player
	// of an automatic battle is warned and then flagged AFK.
	public BindType<bool> UseJoystickWithTap = new BindType<bool>(false);
	public BindType<bool> UseSlimeJoystick = new BindType<bool>(false);
	public BindType<int> inactiveDelaySeconds = new BindType<int>(30);
	public BindType<int> inactiveToAfkDelaySeconds = new BindType<int>(15);

	public void SetUseJoystickWithTap(bool value) { UseJoystickWithTap.Set(value); }
	public void SetUseSlimeJoystick(bool value) { UseSlimeJoystick.Set(value); }
	public void SetUseAutoattack(bool value) { UseAutoattack.Set(value); }

	// The battle's settings screen: a developer build (the cheat console, leaving a synchronous
	// battle; the services read it as developersBuild) and its debug options.
	public BindType<bool> DevelopersBuild = new BindType<bool>(false);
	public BindType<bool> developersBuild { get { return DevelopersBuild; } }
	public BindType<bool> LogStatistics = new BindType<bool>(false);
	public BindType<bool> ShowUnitGizmos = new BindType<bool>(false);
	public BindType<bool> IsDisableDebugInterface = new BindType<bool>(false);
	public BindType<bool> ShowBattleOutlineOption = new BindType<bool>(true);
	private GameSettings mGameSettings;

	/// <summary>The game's ids in the App Store and Google Play (the store pages the game links to).</summary>
	public BindType<string> appstoreAppID = new BindType<string>(string.Empty);
	public BindType<string> googleStoreAppID = new BindType<string>(string.Empty);

	public void SetShowUnitGizmos(bool value) { ShowUnitGizmos.Set(value); }
	public void SetShowBattleOutlineOption(bool value) { ShowBattleOutlineOption.Set(value); }

	/// <summary>The player's preferences, loaded from PlayerPrefs when first asked for.</summary>
	public GameSettings GameSettings
	{
		get
		{
			if (mGameSettings == null)
			{
				mGameSettings = new GameSettings();
				mGameSettings.LoadSettings(DevelopersBuild.Get());
			}
			return mGameSettings;
		}
	}

	public IReadOnlyBindType<bool> audioEnabled { get { return GameSettings.AudioEnabled; } }
	public IReadOnlyBindType<float> musicValue { get { return GameSettings.MusicValue; } }
	public IReadOnlyBindType<float> inGameSoundValue { get { return GameSettings.InGameSoundValue; } }
	public IReadOnlyBindType<float> voiceValue { get { return GameSettings.VoiceValue; } }
	public IReadOnlyBindType<float> interfaceSoundValue { get { return GameSettings.InterfaceSoundValue; } }

	/// <summary>The base URL of the news (its index.json and images); empty: the auth server's (its news/).</summary>
	public BindType<string> NewsUrl = new BindType<string>(string.Empty);
	/// <summary>Playing without the meta server: the main menu's missions are all open while it is not connected.</summary>
	public BindType<bool> offlineMode = new BindType<bool>(false);
	// Pushes and statistics: the push service's application and sender ids and the seconds
	// between its keep-alive tags; the game server that takes the statistics events.
	public BindType<string> OneSignalApplicationId = new BindType<string>(string.Empty);
	public BindType<string> GoogleProjectNumber = new BindType<string>(string.Empty);
	public BindType<int> OneSignalKeepAliveMessageSendSec = new BindType<int>(3600);
	public BindType<string> StatisticsServerAddress = new BindType<string>("http://localhost:9000/");
	// The units' animation sounds: log each sound event an animation change posts.
	public BindType<bool> debugSoundEvents = new BindType<bool>(false);
	// From the main menu into a battle: whether the device vibrates when a battle is found.
	public BindType<bool> matchmakingVibrate = new BindType<bool>(true);

	// The main menu's dialogs: where the daily event's description is (DailyEvent; none when empty).
	public BindType<string> DailyEventUrl = new BindType<string>(string.Empty);
	// The subscription's terms the store's subscription popup links to.
	public string PrivacyPolicyURL = string.Empty;
	public string TermOfUseURL = string.Empty;
}
