/*
 * Manages a single Wwise sound engine for the app. It sets the engine up once, keeps the loaded
 * sound banks matched to the menu or battle set, posts events on one persistent GameObject, and
 * drives four volume RTPCs from the player's settings. A companion behaviour created in the
 * constructor forwards Unity's per-frame update, pause, focus, quit and destroy calls back through
 * ISoundSystemHelperOwner. The engine is torn down on quit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.IO;
using Client.Core;

namespace Client.Sound
{
	public class SoundSystem : ISoundSystemHelperOwner
	{
		/// <summary>
		/// Name and bank of one event, filled in from the banks info XML for debugging; both stay
		/// null when the event is unknown or lookup is disabled.
		/// </summary>
		public struct EventInfo
		{
			public string Name;
			public string Bank;
		}

		public enum SoundsSet
		{
			PVP,
			PVE,
			Both
		}

		private static SoundSystem _instance;

		/// <summary>
		/// Pool sizes are in kilobytes and multiplied by 1024 at use, so 4096 becomes 4,194,304
		/// bytes, the lower-engine pool 2048 becomes 2 MiB, and streaming becomes 1 MiB.
		/// </summary>
		private const int DEFAULT_POOL_SIZE = 4096;
		private const int LOWER_POOL_SIZE = DEFAULT_POOL_SIZE / 2;
		private const int STREAMING_POOL_SIZE = 1024;
		private const int PREPARE_POOL_SIZE = 0;
		private const float MEMORY_CUTOFF_THRESHOLD = 0.95f;

		private const string LANGUAGE = "English(US)";
		private const int MAX_POOLS = 30;

		private const bool ENGINE_LOGGING = false;

		/// <summary>
		/// Set once setup has finished or the engine was already running; TerminateSound does
		/// nothing unless it is true.
		/// </summary>
		private bool inited = false;

		private SoundSystemHelperBehaviour helper;

		private MusicPlayer musicPlayer;

		private Dictionary<uint, EventInfo> events;

		/// <summary>
		/// Names of the banks requested by the last bank-set switch, used to work out which to
		/// unload and which to load next time.
		/// </summary>
		private HashSet<string> loadedBanks = new HashSet<string>();

		/// <summary>
		/// The helper's Owner must be set before initializeSound so its callbacks reach this
		/// instance, and DontDestroyOnLoad keeps the object, and every event posted on it, alive
		/// across scene loads.
		/// </summary>
		protected SoundSystem ()
		{
			GameObject soundSystemObject = new GameObject ("SoundSystem", typeof (SoundSystemHelperBehaviour));
			helper = soundSystemObject.GetComponent<SoundSystemHelperBehaviour> ();

			helper.Owner = this;

			musicPlayer = new MusicPlayer (soundSystemObject);

			UnityEngine.Object.DontDestroyOnLoad (soundSystemObject);

			initializeSound ();
		}

		/// <summary>
		/// Built on first access, which is also when the engine is initialised.
		/// </summary>
		public static SoundSystem Instance {
			get {
				if (_instance == null) {
					_instance = new SoundSystem ();
				}
				return _instance;
			}
		}

		public void PlayTrack (string name, bool restart = false)
		{
			musicPlayer.PlayTrack (name, restart);
		}

		public void SwitchToUIBanksSet ()
		{
			SwitchToBanksSet ("UI", "UIBattle", "Emoji");
		}

		/// <summary>
		/// Each case lists the full target set, so banks shared between modes (UIBattle, SFX) stay
		/// loaded; an enum value outside the three cases changes nothing.
		/// </summary>
		public void SwitchToBattleBanksSet (SoundsSet set)
		{
			switch (set) {
			case SoundsSet.Both:
				SwitchToBanksSet ("UIBattle", "Announcements", "Emoji", "PVP", "PVE", "SFX");
				break;

			case SoundsSet.PVE:
				SwitchToBanksSet ("UIBattle", "PVE", "SFX");
				break;

			case SoundsSet.PVP:
				SwitchToBanksSet ("UIBattle", "Announcements", "Emoji", "PVP", "SFX");
				break;
			}
		}

		/// <summary>
		/// First unloads the current banks that are not in the target, then loads target banks not
		/// yet present. Only after both loops is the record replaced, so a name listed twice
		/// reaches LoadBank twice. Example: going from UI, UIBattle, Emoji to the PVE set unloads
		/// UI and Emoji, loads PVE and SFX, and keeps UIBattle.
		/// </summary>
		private void SwitchToBanksSet (params string[] targetBanksSet)
		{
			foreach (string bank in loadedBanks) {
				if (!ContainsInArray (targetBanksSet, bank)) {
					AkBankManager.UnloadBank (bank);
				}
			}

			foreach (string bank in targetBanksSet) {
				if (!loadedBanks.Contains (bank)) {
					AkBankManager.LoadBank (bank, false, false);
				}
			}

			loadedBanks.Clear ();
			loadedBanks.UnionWith (targetBanksSet);
		}

		/// <summary>
		/// Plain string equality, which is case-sensitive.
		/// </summary>
		private static bool ContainsInArray (string[] array, string obj)
		{
			for (int i = 0, count = array.Length; i < count; i++) {
				if (array [i] == obj) {
					return true;
				}
			}
			return false;
		}

		public void PlaySound (string eventId)
		{
			AkSoundEngine.PostEvent (eventId, helper.gameObject);
		}

		public void PlaySound (uint eventId)
		{
			AkSoundEngine.PostEvent (eventId, helper.gameObject);
		}

		/// <summary>
		/// Checked against null because OnDestroy clears helper; the matching Stop event in
		/// StopAmbient must use the same isPVE flag.
		/// </summary>
		public void PlayAmbient (bool isPVE)
		{
			if (helper != null) {
				if (isPVE) {
					AkSoundEngine.PostEvent ("Play_PVE1Ambient", helper.gameObject);
				} else {
					AkSoundEngine.PostEvent ("Play_AmbientForest", helper.gameObject);
				}
			}
		}

		public void StopAmbient (bool isPVE)
		{
			if (helper != null) {
				if (isPVE) {
					AkSoundEngine.PostEvent ("Stop_PVE1Ambient", helper.gameObject);
				} else {
					AkSoundEngine.PostEvent ("Stop_AmbientForest", helper.gameObject);
				}
			}
		}

		public void SetRTPC (string name, float value)
		{
			AkSoundEngine.SetRTPCValue (name, value);
		}

		/// <summary>
		/// Returns an empty EventInfo unless this is both a developers build and running in the
		/// editor. An id missing from the XML also yields the empty default.
		/// </summary>
		public EventInfo GetEventDebugInfo (uint eventID)
		{
			if (!GameConfig.GetInstance ().developersBuild.Data || !Application.isEditor) {
				return new EventInfo ();
			}

			ParseEventsXML ();

			EventInfo eventInfo;
			events.TryGetValue (eventID, out eventInfo);
			return eventInfo;
		}

		/// <summary>
		/// Parses at most once, because events is created before any work. A missing file or an
		/// exception leaves the dictionary empty or partly filled, and there is no retry. A later
		/// event with the same Id overwrites the earlier entry.
		/// </summary>
		private void ParseEventsXML ()
		{
			if (events == null) {
				events = new Dictionary<uint, EventInfo> ();
				try {
					string path = GetSoundbanksInfoFilePath ();

					if (File.Exists (path)) {
						XmlDocument doc = new XmlDocument ();
						// A null resolver keeps the XML loader from fetching external entities or
						// DTDs.
						doc.XmlResolver = null;

						doc.Load (path);

						XmlNodeList soundBanks = doc.GetElementsByTagName ("SoundBanks");
						for (int i = 0; i < soundBanks.Count; i++) {
							XmlNodeList nodes = soundBanks [i].SelectNodes ("SoundBank");

							for (int j = 0; j < nodes.Count; j++) {
								string bank = nodes [j].SelectSingleNode ("ShortName").InnerText;

								XmlNodeList eventNodes = nodes [j].SelectNodes ("IncludedEvents/Event");

								for (int k = 0; k < eventNodes.Count; k++) {
									string eventName = eventNodes [k].Attributes.GetNamedItem ("Name").Value;
									uint eventId = uint.Parse (eventNodes [k].Attributes.GetNamedItem ("Id").Value);

									events [eventId] = new EventInfo {
										Name = eventName,
										Bank = bank
									};
								}
							}
						}
					}
				} catch (Exception e) {
					Log.e ("ParseEventsXML: {0}", e);
				}
			}
		}

		private static string GetSoundbanksInfoFilePath ()
		{
			string basePath = AkBasePathGetter.GetPlatformBasePath ();
			string path = Path.Combine(basePath, "SoundbanksInfo.xml");

			return path;
		}

		/// <summary>
		/// If the engine is already running, only the flag is set: no settings handlers are
		/// subscribed and no volumes are applied.
		/// </summary>
		private void initializeSound ()
		{
			if (AkSoundEngine.IsInitialized ()) {
				inited = true;
				return;
			}

			if (inited) {
				return;
			}

			AkMemSettings memSettings = new AkMemSettings ();
			memSettings.uMaxNumPools = MAX_POOLS;

			AkDeviceSettings deviceSettings = new AkDeviceSettings ();
			AkSoundEngine.GetDefaultDeviceSettings (deviceSettings);

			AkStreamMgrSettings streamSettings = new AkStreamMgrSettings ();
			streamSettings.uMemorySize = STREAMING_POOL_SIZE * 1024;

			AkInitSettings initSettings = new AkInitSettings ();
			AkSoundEngine.GetDefaultInitSettings (initSettings);

			initSettings.uDefaultPoolSize = DEFAULT_POOL_SIZE * 1024;

			AkPlatformInitSettings platformSettings = new AkPlatformInitSettings ();
			AkSoundEngine.GetDefaultPlatformInitSettings (platformSettings);

			platformSettings.uLEngineDefaultPoolSize = LOWER_POOL_SIZE * 1024;
			platformSettings.fLEngineDefaultPoolRatioThreshold = MEMORY_CUTOFF_THRESHOLD;

			AkMusicSettings musicInit = new AkMusicSettings ();
			AkSoundEngine.GetDefaultMusicSettings (musicInit);

			AkSoundEngine.SetGameName (Application.productName);

			// initialize the sound engine.
			AKRESULT eResult = AkSoundEngine.Init (memSettings, streamSettings, deviceSettings, initSettings, platformSettings, musicInit, PREPARE_POOL_SIZE);
			if (eResult != AKRESULT.AK_Success) {
				Log.e ("SoundSystem: Failed to initialize the sound engine. Abort. {0}", eResult);
				return;
			}

			// Set BasePath
			string basePath = SoundSystemUtility.GetPlatformBasePath ();
			eResult = AkSoundEngine.SetBasePath (basePath);

			// When the platform path is missing, the cache root becomes the only base path; when
			// it exists, the cache root is added as a second search path. Any other result aborts
			// before language, callbacks and banks are set up.
			if (eResult == AKRESULT.AK_PathNotFound) {
				basePath = SoundFilesCache.ROOT_PATH;
				eResult = AkSoundEngine.SetBasePath (basePath);
			} else if (eResult == AKRESULT.AK_Success) {
				eResult = AkSoundEngine.AddBasePath (SoundFilesCache.ROOT_PATH);
			}

			if (eResult != AKRESULT.AK_Success) {
				Log.e ("SoundSystem: Failed to set base path {0} Result {1}. Abort.", basePath, eResult);
				return;
			}


			AkSoundEngine.SetCurrentLanguage (LANGUAGE);

			// Init callback manager
			eResult = AkCallbackManager.Init ();
			// On this failure the engine is terminated and inited stays false.
			if (eResult != AKRESULT.AK_Success) {
				Debug.LogError ("WwiseUnity: Failed to initialize Callback Manager. Terminate sound engine.");
				AkSoundEngine.Term ();
				return;
			}

			AkBankManager.Reset ();

			Log.d ("SoundSystem: Sound engine initialized.");

			// separate call to debug load Init Bank
			uint bankId;
			// Init.bnk is loaded directly through the engine rather than through AkBankManager, so
			// it is not tracked in loadedBanks.
			eResult = AkSoundEngine.LoadBank ("Init.bnk", AkSoundEngine.AK_DEFAULT_POOL_ID, out bankId);

			if (eResult != AKRESULT.AK_Success) {
				Log.d ("SoundSystem: Failed load Init.bnk with result: " + eResult);
			}

			// Subscribe to change game volume changes
			Director.Instance.GameConfig.audioEnabled.TypedValueChanged += onSwitchAudio;
			// Handlers are subscribed first and then called once with the current values, so the
			// RTPCs match the settings at once.
			Director.Instance.GameConfig.musicValue.TypedValueChanged += onSetMusicValue;
			Director.Instance.GameConfig.inGameSoundValue.TypedValueChanged += onSetInGameSoundValue;
			Director.Instance.GameConfig.voiceValue.TypedValueChanged += onSetVoiceValue;
			Director.Instance.GameConfig.interfaceSoundValue.TypedValueChanged += onSetInterfaceValue;

			// Setup default values
			onSwitchAudio (Director.Instance.GameConfig.audioEnabled.Data);
			onSetMusicValue (Director.Instance.GameConfig.musicValue.Data);
			onSetInGameSoundValue (Director.Instance.GameConfig.inGameSoundValue.Data);
			onSetVoiceValue (Director.Instance.GameConfig.voiceValue.Data);
			onSetInterfaceValue (Director.Instance.GameConfig.interfaceSoundValue.Data);

			inited = true;
		}

		private void TerminateSound ()
		{
			if (!inited) {
				return;
			}

			Director.Instance.GameConfig.audioEnabled.TypedValueChanged -= onSwitchAudio;
			Director.Instance.GameConfig.musicValue.TypedValueChanged -= onSetMusicValue;
			Director.Instance.GameConfig.inGameSoundValue.TypedValueChanged -= onSetInGameSoundValue;
			Director.Instance.GameConfig.voiceValue.TypedValueChanged -= onSetVoiceValue;
			Director.Instance.GameConfig.interfaceSoundValue.TypedValueChanged -= onSetInterfaceValue;

			// Teardown order: detach the handlers, stop all sounds and clear banks, render once so
			// those commands are processed, drain callbacks, then terminate.
			AkCallbackManager.SetMonitoringCallback (ErrorLevel.ErrorLevel_None, null);
			AkSoundEngine.StopAll ();
			AkSoundEngine.ClearBanks ();

			AkSoundEngine.RenderAudio ();
			int retry = 5;

			// Five rounds. Each round drains callbacks, pausing 1 ms after each post until none
			// remain, then waits 10 ms. That is at least about 55 ms in total. The events are
			// never signalled, so WaitOne only acts as a timed sleep.
			do {
				int posted = 0;
				do {
					posted = AkCallbackManager.PostCallbacks ();
					using (EventWaitHandle e = new ManualResetEvent(false)) {
						e.WaitOne (TimeSpan.FromMilliseconds (1));
					}
				} while (posted > 0);

				using (EventWaitHandle e = new ManualResetEvent(false)) {
					e.WaitOne (TimeSpan.FromMilliseconds (10));
				}

				retry--;
			} while (retry > 0);

			if (AkSoundEngine.IsInitialized ()) {
				AkSoundEngine.Term ();
			}

			// One last callback drain after Term, before the callback manager itself is shut down.
			AkCallbackManager.PostCallbacks ();
			AkCallbackManager.Term ();

			AkBankManager.Reset ();
			inited = false;
		}

		#region [  volumes adjustment  ]
		private bool _isAudioEnabled;

		/// <summary>
		/// Re-pushes all four volumes, so muting sends 0 everywhere and unmuting restores the
		/// stored levels, which the other setters keep updating while muted.
		/// </summary>
		private bool isAudioEnabled {
			get {
				return _isAudioEnabled;
			}
			set {
				_isAudioEnabled = value;

				UpdateMusicRTPC (musicVolume);
				UpdateInGameSoundRTPC (inGameSoundVolume);
				UpdateVoiceRTPC (voiceVolume);
				UpdateInterfaceSoundRTPC (interfaceVolume);
			}
		}

		private float _musicVolume;

		private float musicVolume {
			get {
				return _musicVolume;
			}
			set {
				_musicVolume = value;
				UpdateMusicRTPC (_musicVolume);
			}
		}

		private float _inGameSoundVolume;

		private float inGameSoundVolume {
			get {
				return _inGameSoundVolume;
			}
			set {
				_inGameSoundVolume = value;
				UpdateInGameSoundRTPC (_inGameSoundVolume);
			}
		}

		private float _voiceVolume;

		private float voiceVolume {
			get {
				return _voiceVolume;
			}
			set {
				_voiceVolume = value;
				UpdateVoiceRTPC (_voiceVolume);
			}
		}

		private float _interfaceVolume;

		private float interfaceVolume {
			get {
				return _interfaceVolume;
			}
			set {
				_interfaceVolume = value;
				UpdateInterfaceSoundRTPC (_interfaceVolume);
			}
		}

		private void UpdateMusicRTPC (float value)
		{
			// The setting is scaled by 100, so 0.75 sends 75; while audio is disabled, 0 is sent
			// whatever the value.
			AkSoundEngine.SetRTPCValue ("MUSIC_VOLUME", isAudioEnabled ? value * 100 : 0);
		}

		private void UpdateInGameSoundRTPC (float value)
		{
			AkSoundEngine.SetRTPCValue ("SOUND_VOLUME", isAudioEnabled ? value * 100 : 0);
		}

		private void UpdateVoiceRTPC (float value)
		{
			AkSoundEngine.SetRTPCValue ("VOICE_VOLUME", isAudioEnabled ? value * 100 : 0);
		}

		private void UpdateInterfaceSoundRTPC (float value)
		{
			AkSoundEngine.SetRTPCValue ("INTERFACE_VOLUME", isAudioEnabled ? value * 100 : 0);
		}
		#endregion

		#region callbacks
		private void onSwitchAudio (bool enabled)
		{
			isAudioEnabled = enabled;
		}

		private void onSetMusicValue (float value)
		{
			musicVolume = value;
		}

		private void onSetInGameSoundValue (float value)
		{
			inGameSoundVolume = value;
		}

		private void onSetVoiceValue (float value)
		{
			voiceVolume = value;
		}

		private void onSetInterfaceValue (float value)
		{
			interfaceVolume = value;
		}
		#endregion

		#region ISoundSystemHelperOwner implementation
		/// <summary>
		/// Runs every frame on the helper. It delivers pending engine callbacks, processes bank
		/// unloads, then renders so that events posted this frame are processed.
		/// </summary>
		void ISoundSystemHelperOwner.LateUpdate ()
		{
			AkCallbackManager.PostCallbacks ();
			AkBankManager.DoUnloadBanks ();
			AkSoundEngine.RenderAudio ();
		}

		/// <summary>
		/// Resuming wakes the engine and pausing suspends it. RenderAudio is called right away so
		/// the change takes effect without waiting for the next LateUpdate.
		/// </summary>
		void ISoundSystemHelperOwner.OnApplicationPause (bool pauseStatus)
		{
			if (!pauseStatus) {
				AkSoundEngine.WakeupFromSuspend ();
			} else {
				AkSoundEngine.Suspend ();
			}
			AkSoundEngine.RenderAudio ();
		}

		/// <summary>
		/// Same as pause handling: losing focus suspends the engine and regaining it wakes the
		/// engine.
		/// </summary>
		void ISoundSystemHelperOwner.OnApplicationFocus (bool focus)
		{
			if (focus) {
				AkSoundEngine.WakeupFromSuspend ();
			} else {
				AkSoundEngine.Suspend ();
			}
			AkSoundEngine.RenderAudio ();
		}

		void ISoundSystemHelperOwner.OnApplicationQuit ()
		{
			TerminateSound ();
		}

		/// <summary>
		/// After this, PlayAmbient and StopAmbient do nothing, while PlaySound still reads
		/// helper.gameObject.
		/// </summary>
		void ISoundSystemHelperOwner.OnDestroy ()
		{
			helper = null;

			AkCallbackManager.SetMonitoringCallback (ErrorLevel.ErrorLevel_None, null);
		}
		#endregion
	}
}
