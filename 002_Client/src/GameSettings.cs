using UnityEngine;


/// <summary>
/// Player preferences kept in PlayerPrefs, each exposed as a read-only bindable value. LoadSettings
/// must run before any getter or setter, because every field stays null until it does.
/// </summary>
public sealed class GameSettings
{
    private const string SHOW_UNITS_IDS = "SHOW_UNITS_IDS";
	private const string FX_ENABLED = "FX_ENABLED";
    private const string SHOW_PLAYER_DEBUG_INFO = "SHOW_PLAYER_DEBUG_INFO";
	private const string AUDIO_ENABLED = "SOUND_ENABLED";
	private const string MUSIC_VALUE = "MUSIC_VALUE";
	private const string IN_GAME_SOUND_VALUE = "IN_GAME_SOUND_VALUE";
	private const string VOICE_VALUE = "VOICE_VALUE";
    private const string INTERFACE_SOUND_VALUE = "INTERFACE_SOUND_VALUE";
	private const string CURRENT_LANGUAGE = "CURRENT_LANGUAGE";
	private const string SHOW_BATTLE_EMOJI_OPTION = "SHOW_BATTLE_EMOJI_OPTION";
	private const string MATCHMAKING_VIBRATE = "MATCHMAKING_VIBRATE";
	private const string SHOW_BROADCAST_OPTION = "SHOW_BROADCAST_OPTION";
	private const string AUTO_SELECT_SERVER_ON_STARTUP_OPTION = "AUTO_SELECT_SERVER";
	private const string AVOID_COLLISIONS = "AVOID_COLLISIONS";

	private BindType<bool> _showUnitsIds;
	private BindType<bool> _fxEnabled;
    private BindType<bool> _showPlayerDebugInfo;
	private BindType<bool> _matchmakingVibrate;
	private BindType<bool> _showBroadcastOption;
	private BindType<bool> _autoselectServerOnStartup;
	private BindType<bool> _audioEnabled;
	private BindType<float> _musicValue;
	private BindType<float> _inGameSoundValue;
	private BindType<float> _voiceValue;
	private BindType<float> _interfaceSoundValue;
	private BindType<string> _currentLanguage;
	private BindType<bool> _showBattleEmojiOption;
	private BindType<bool> _avoidCollisions;


	public IReadOnlyBindType<bool> ShowUnitsIds
	{
		get { return _showUnitsIds; }
	}
	public IReadOnlyBindType<bool> FXEnabled
	{
		get { return _fxEnabled; }
	}
	public IReadOnlyBindType<bool> ShowPlayerDebugInfo 
	{
        get { return _showPlayerDebugInfo; }
	}
	public IReadOnlyBindType<bool> MatchmakingVibrate 
	{
        get { return _matchmakingVibrate; }
	}
	public IReadOnlyBindType<bool> ShowBroadcastOption 
	{
        get { return _showBroadcastOption; }
	}
	public IReadOnlyBindType<bool> AutoSelectServerOnStartup
	{
		get { return _autoselectServerOnStartup; }
	}
	public IReadOnlyBindType<bool> AudioEnabled 
	{
        get { return _audioEnabled; }
	}
	public IReadOnlyBindType<float> MusicValue 
	{
        get { return _musicValue; }
	}
	public IReadOnlyBindType<float> InGameSoundValue
	{
		get { return _inGameSoundValue; }
	}
	public IReadOnlyBindType<float> VoiceValue 
	{
        get { return _voiceValue; }
	}
	public IReadOnlyBindType<float> InterfaceSoundValue 
	{
        get { return _interfaceSoundValue; }
	}
	public IReadOnlyBindType<string> CurrentLanguage 
	{
        get { return _currentLanguage; }
	}
	public IReadOnlyBindType<bool> ShowBattleEmojiOption
	{
		get { return _showBattleEmojiOption; }
	}
	public IReadOnlyBindType<bool> AvoidCollisions 
	{
        get { return _avoidCollisions; }
	}

	/// <summary>
	/// In a non-developer build the three debug options are fixed at false, true and false and
	/// their stored keys are ignored. Their setters still write PlayerPrefs, so a later developer
	/// build would pick those values up.
	/// </summary>
	public void LoadSettings(bool developersBuild)
	{
		if (developersBuild)
		{
            _showUnitsIds = LoadBoolValue(SHOW_UNITS_IDS);
            _fxEnabled = LoadBoolValue(FX_ENABLED, true);
            _showPlayerDebugInfo = LoadBoolValue(SHOW_PLAYER_DEBUG_INFO);
		}
		else
		{
		    _showUnitsIds = new BindType<bool>();
		    _showUnitsIds.Set(false);
		    _fxEnabled = new BindType<bool>();
		    _fxEnabled.Set(true);
		    _showPlayerDebugInfo = new BindType<bool>();
		    _showPlayerDebugInfo.Set(false);
		}

	    _matchmakingVibrate = LoadBoolValue(MATCHMAKING_VIBRATE,true);
        _showBroadcastOption = LoadBoolValue(SHOW_BROADCAST_OPTION);
	    _autoselectServerOnStartup = LoadBoolValue(AUTO_SELECT_SERVER_ON_STARTUP_OPTION,true);
        _audioEnabled = LoadBoolValue(AUDIO_ENABLED, true);
        _musicValue = LoadFloatValue(MUSIC_VALUE, 1.0f);
        _inGameSoundValue = LoadFloatValue(IN_GAME_SOUND_VALUE, 1.0f);
        _voiceValue = LoadFloatValue(VOICE_VALUE, 1.0f);
        _interfaceSoundValue = LoadFloatValue(INTERFACE_SOUND_VALUE, 1.0f);
        // "Undefined" marks a language the player has never chosen. Code reading CurrentLanguage
        // has to treat it as unset rather than as a real language name.
        _currentLanguage = LoadStringValue(CURRENT_LANGUAGE, "Undefined");
	    _showBattleEmojiOption = LoadBoolValue(SHOW_BATTLE_EMOJI_OPTION , true);
		_avoidCollisions = LoadBoolValue(AVOID_COLLISIONS,true);
    }
	
	/// <summary>
	/// This deletes only the stored keys. The bound values already loaded keep their current state
	/// until LoadSettings runs again.
	/// </summary>
	public void Reset()
	{
		PlayerPrefs.DeleteKey(SHOW_UNITS_IDS);
		PlayerPrefs.DeleteKey(FX_ENABLED);
        PlayerPrefs.DeleteKey(SHOW_PLAYER_DEBUG_INFO);
		PlayerPrefs.DeleteKey(MATCHMAKING_VIBRATE);
		PlayerPrefs.DeleteKey(SHOW_BROADCAST_OPTION);
		PlayerPrefs.DeleteKey(AUTO_SELECT_SERVER_ON_STARTUP_OPTION);
		PlayerPrefs.DeleteKey(AUDIO_ENABLED);
		PlayerPrefs.DeleteKey(MUSIC_VALUE);
		PlayerPrefs.DeleteKey(IN_GAME_SOUND_VALUE);
		PlayerPrefs.DeleteKey(VOICE_VALUE);
        PlayerPrefs.DeleteKey(INTERFACE_SOUND_VALUE);
		PlayerPrefs.DeleteKey(CURRENT_LANGUAGE);
		PlayerPrefs.DeleteKey(SHOW_BATTLE_EMOJI_OPTION);
		PlayerPrefs.DeleteKey(AVOID_COLLISIONS);
	}

	/// <summary>
	/// Booleans are stored as ints, and only 1 reads back as true. A stored 2 or -1 therefore loads
	/// as false, not as the default.
	/// </summary>
	private BindType<bool> LoadBoolValue(string key, bool defValue = false)
	{
		var value = defValue;
		if(PlayerPrefs.HasKey(key))
		    value = PlayerPrefs.GetInt(key) == 1;

	    var result = new BindType<bool>();
	    result.Set(value);
        return result;
	}

	/// <summary>
	/// An existing key always wins over defValue, even when the stored float is 0.
	/// </summary>
	private BindType<float> LoadFloatValue(string key, float defValue = 0)
	{
        var value = defValue;
        if (PlayerPrefs.HasKey(key))
            value = PlayerPrefs.GetFloat(key);

	    var result = new BindType<float>();
	    result.Set(value);
        return result;
	}

	private BindType<string> LoadStringValue(string key, string defValue)
	{
        var value = defValue;
		if(PlayerPrefs.HasKey(key))
            value = PlayerPrefs.GetString(key);

	    var result = new BindType<string>();
	    result.Set(value);
        return result;
	}

    #region interface

    public void SetIsShowUnitsIds(bool isShow)
    {
        _showUnitsIds.Set(isShow);
        PlayerPrefs.SetInt(SHOW_UNITS_IDS, isShow ? 1 : 0);
    }

	public void SetFXEnabled(bool v)
	{
		_fxEnabled.Set(v);
		PlayerPrefs.SetInt(FX_ENABLED, v ? 1 : 0);
	}

    public void SetIsShowPlayerDebugInfo(bool isShow)
    {
        _showPlayerDebugInfo.Set(isShow);
        PlayerPrefs.SetInt(SHOW_PLAYER_DEBUG_INFO, isShow ? 1 : 0);
    }

	public void SetMatchmakingVibrateEnable(bool isEnabled)
	{
		_matchmakingVibrate.Set(isEnabled);
		PlayerPrefs.SetInt(MATCHMAKING_VIBRATE, isEnabled ? 1 : 0);
	}

	public void SetShowBroadcastOption(bool isEnabled)
	{
        _showBroadcastOption.Set(isEnabled);
        PlayerPrefs.SetInt(SHOW_BROADCAST_OPTION, isEnabled ? 1 : 0);
	}

	public void SetAudioEnabled(bool isEnabled)
	{
        _audioEnabled.Set(isEnabled);
        PlayerPrefs.SetInt(AUDIO_ENABLED, isEnabled ? 1 : 0);
	}

	/// <summary>
	/// Only the persisted copy is clamped to 0..1. For example, passing 1.5 keeps 1.5 in the bound
	/// value for this session, but the next LoadSettings reads back 1.0.
	/// </summary>
	public void SetMusicValue(float value)
	{
        _musicValue.Set(value);
        PlayerPrefs.SetFloat(MUSIC_VALUE, Mathf.Clamp01(value));
	}

	public void SetInGameSoundValue(float value)
	{
		_inGameSoundValue.Set(value);
        PlayerPrefs.SetFloat(IN_GAME_SOUND_VALUE, Mathf.Clamp01(value));
	}

	public void SetVoiceValue(float value)
	{
        _voiceValue.Set(value);
        PlayerPrefs.SetFloat(VOICE_VALUE, Mathf.Clamp01(value));
	}

	public void SetInterfaceSound(float value)
	{
        _interfaceSoundValue.Set(value);
        PlayerPrefs.SetFloat(INTERFACE_SOUND_VALUE, Mathf.Clamp01(value));
	}

	public void SetCurrentLanguage(string value)
	{
        _currentLanguage.Set(value);
        PlayerPrefs.SetString(CURRENT_LANGUAGE, value);
	}

	public void SetShowBattleEmojiOption(bool isEnabled)
	{
		_showBattleEmojiOption.Set(isEnabled);
		PlayerPrefs.SetInt(SHOW_BATTLE_EMOJI_OPTION, isEnabled ? 1 : 0);
	}

	public void SetAutoSelectServerOnStartup(bool isEnabled)
	{
		_autoselectServerOnStartup.Set(isEnabled);
		PlayerPrefs.SetInt(AUTO_SELECT_SERVER_ON_STARTUP_OPTION, isEnabled ? 1 : 0);
	}

	public void SetAvoidCollisions(bool isEnabled)
	{
	    _avoidCollisions.Set(isEnabled);
        PlayerPrefs.SetInt(AVOID_COLLISIONS, isEnabled ? 1 : 0);
	}

    #endregion
}
