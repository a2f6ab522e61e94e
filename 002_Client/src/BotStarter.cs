/*
 * Runs the load-test bots as a Unity component. On Start it sets up logging and builds the
 * configuration: fixed values inside the editor, otherwise key=value files. It then runs a
 * coroutine that waits for the resource system, loads mission data and unit descriptions, and runs
 * mCyclesCount rounds of BotScenario in sequence before quitting the application. The component
 * also implements IStartupData, so scenarios read stage flags, time mode, per-step delays and the
 * auth host from the values parsed here. FixedUpdate advances whichever scenario is current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Client;
using Client.Bot;
using Common.LogConsumers;
using JetBrains.Annotations;
using Network.Core;
using Services.Statistic;
using Shared;
using Shared.Battle;
using Shared.CommonData;
using UnityEngine;

// Использование (запускать с командной строки):
// mono client.mono -batchmode -nographics -bots -config=path-to-config-file
// пример: mono client.mono -batchmode -nographics -bots -config=Scripts/Bot/config.cfg
public class BotStarter : MonoBehaviour, IStartupData
{
  #region AuthServer

  private const string KEY_AUTH_HOST = "authserver.host";

  #endregion

  /// <summary>
  /// Config keys are lowercased when a file is parsed, so these constants must stay lowercase to be
  /// found.
  /// </summary>
  private const string KEY_BOTS_COUNT = "bots.count";
  private const string KEY_CYCLES_COUNT = "work.cycles";
  private const string KEY_MODE = "test.mode";
  private const string KEY_TEST_STAGE = "test.stages";

  /// <summary>
  /// Stage list used only in the editor; it goes through the same comma split as the "test.stages"
  /// value.
  /// </summary>
  private const string TEST_STAGES = "meta,metaloop";

  /// <summary>
  /// Scenario of the running cycle; it is null before the first cycle and between cycles, which
  /// FixedUpdate and OnDestroy check.
  /// </summary>
  private BotScenario mBot;
  /// <summary>
  /// Merged settings: a later file that repeats a key overwrites the earlier value.
  /// </summary>
  private readonly Dictionary<string, string> mConfig = new Dictionary<string, string>();
  private int mCyclesCount = 1;
  private int mBotsCount = 1;

  #region AuthServer

  private string mAuthHost = "http://localhost:9000/";

  #endregion

  /// <summary>
  /// Only key presence is read by the IStartupData flags; every stored value is true.
  /// </summary>
  private readonly Dictionary<string, bool> mTestStages = new Dictionary<string, bool>();

  /// <summary>
  /// Filled for every DelayTest value by InitDelay or InitEditorConfig; TestOffset indexes it
  /// directly, so a value with no entry throws KeyNotFoundException.
  /// </summary>
  private readonly Dictionary<DelayTest, DeltaTime> mTestTime =
     new Dictionary<DelayTest, DeltaTime>();

  /// <summary>
  /// Set by the bundle-loading callback and polled by Work.
  /// </summary>
  private bool mResLoaded;
  private MissionsData mMissionData;
  private Descriptions mDescriptions;

  private readonly System.Random mRandomizer = new System.Random((int) DateTime.UtcNow.ToBinary());

  private TestModeEnum mTestMode;

  TestModeEnum IStartupData.TimeMode
  {
    get { return mTestMode; }
  }

  bool IStartupData.EnabledMeta
  {
    get { return mTestStages.ContainsKey("meta"); }
  }

  bool IStartupData.EnabledBattle
  {
    get { return mTestStages.ContainsKey("battle"); }
  }

  bool IStartupData.MetaLoop
  {
    get { return mTestStages.ContainsKey("metaloop"); }
  }

  /// <summary>
  /// In ModeFlex it returns a random offset in [0, configured ms), for example 5 s gives 0..4999
  /// ms, and a zero delay gives 0; ModeExact returns the configured delay unchanged.
  /// </summary>
  DeltaTime IStartupData.TestOffset(DelayTest test)
  {
    if (mTestMode == TestModeEnum.ModeFlex)
    {
      int stress = mTestTime[test].MilliSeconds;
      // delta = 0..1 stress
      return DeltaTime.FromMiliseconds(mRandomizer.Next(0 * stress, 1 * stress));
    }

    return mTestTime[test];
  }

  #region AuthServer

  string IStartupData.AuthHost
  {
    get { return mAuthHost; }
  }

  #endregion

  /// <summary>
  /// Pumps the scenario once per physics step, passing the fixed step in seconds, for example 0.02
  /// s.
  /// </summary>
  private void FixedUpdate()
  {
    if (mBot != null)
    {
      mBot.Service(DeltaTime.FromSeconds(UnityEngine.Time.fixedDeltaTime));
    }
  }

  /// <summary>
  /// If configuration fails, Work is never started, so no bots run and the application is not quit
  /// here.
  /// </summary>
  private void Start()
  {
    InitLoggers();

    var initialized = Application.isEditor ? InitEditorConfig() : InitConfig();
    if (!initialized)
    {
      return;
    }

    PrintConfig();

    StartCoroutine(Work());
  }


  /// <summary>
  /// Releases a scenario left mid-cycle when the component is torn down.
  /// </summary>
  private void OnDestroy()
  {
    if (mBot != null)
    {
      mBot.Destroy();
      mBot = null;
    }
  }

  /// <summary>
  /// The order matters: the resource system must be ready before bundles load, and descriptions
  /// must be loaded before scenarios are built from them. Each wait polls every 10 ms. With a cycle
  /// count of 0 or less, the loop is skipped and the application quits right after loading.
  /// </summary>
  private System.Collections.IEnumerator Work()
  {
    Debug.Log("INITIALIZE RESOURCE SYSTEM");
    ResourceSystem.Initialize(null, new DummyStatisticStub(), false);

    while (!ResourceSystem.Instance.IsReady)
    {
      yield return new WaitForSeconds(0.01f);
    }

    Debug.Log("RESOURCE SYSTEM READY.\nLOADING RESOURCES");
    LoadResources();

    while (!mResLoaded)
    {
      yield return new WaitForSeconds(0.01f);
    }

    Debug.Log("RESOURCES LOADED");
    Client.Battle.Untrusted.ExtendProtoModels();

    // routine
    for (var i = 0; i < mCyclesCount; i++)
    {
      Debug.LogFormat("Start Cycle {0}", i);
      // Each cycle gets a fresh scenario with the configured bot count and the shared
      // descriptions.
      mBot = new BotScenario(mBotsCount, mDescriptions,  this);
      StartCoroutine(mBot.Process());

      while (!mBot.IsFinished)
      {
        yield return new WaitForSeconds(0.01f);
      }

      mBot.Destroy();
      mBot = null;
    }

    Debug.Log("Bot finished!");
    Application.Quit();
  }

  private static void InitLoggers()
  {
    // Drops stack traces from plain Log-level messages only; warnings and errors keep them.
    Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
    Log.AddConsumer(new UnityLogConsumer(), true);
  }

  private void LoadResources()
  {
    // The callback runs once all bundles are loaded: mission data first, then hash refresh and
    // blob reload, then hero and unit descriptions merged into one Descriptions. mResLoaded is set
    // last so Work resumes only when the merge is complete.
    ResourceSystem.Instance.LoadAllBundles(
       () =>
       {
         mMissionData = ResourceSystem.Instance.LoadMissionData();
         ResourceSystem.Instance.RefreshImportantResourceHash();
         ResourceSystem.Instance.ReloadBlobs();

         mDescriptions = new Descriptions();
         Descriptions heroDescriptions =
            ResourceSystem.Instance.LoadUnitsDescriptions(
               "Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/HeroDescriptions.bytes");
         mDescriptions.AddDescriptions(
            "Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/HeroDescriptions.bytes",
            heroDescriptions.UnitDescriptions, true);
         Descriptions unitDescriptions =
            ResourceSystem.Instance.LoadUnitsDescriptions(
               "Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/Descriptions.bytes");
         mDescriptions.AddDescriptions(
            "Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/Descriptions.bytes",
            unitDescriptions.UnitDescriptions, true);
         mResLoaded = true;
       });
  }

  /// <summary>
  /// default.cfg must load first; each non-empty -config= argument is then applied in command-line
  /// order, overriding earlier keys. After that, the required keys, the integers, the stages, the
  /// mode, the delays and the auth host are taken from the merged result, and the first failure
  /// returns false.
  /// </summary>
  private bool InitConfig()
  {
    Debug.Log("Load default configuration");
    if (!TryLoadConfig("default.cfg")) // Заполняем конфиг публичной фигней 
    {
      return false;
    }

    var args = Environment.GetCommandLineArgs();
    foreach (var a in args)
    {
      if (!a.StartsWith("-config="))
      {
        continue;
      }

      var file = a.Replace("-config=", string.Empty).Trim();
      if (file == string.Empty)
      {
        continue;
      }

      Debug.LogFormat("Custom config file detected: {0}. Override config", file);
      if (!TryLoadConfig(file)) // Переопределяем шару заданную в дефолтном файле тем, что указали при старте бота
      {
        return false;
      }
    }

    // All five keys must be present and non-empty. Each missing key is logged before this returns
    // false.
    if (!CheckKeys(KEY_AUTH_HOST, KEY_BOTS_COUNT, KEY_CYCLES_COUNT, KEY_MODE, KEY_TEST_STAGE))
    {
      return false;
    }

    if (!ValueToInteger(KEY_BOTS_COUNT, mConfig[KEY_BOTS_COUNT], out mBotsCount)
        || !ValueToInteger(KEY_CYCLES_COUNT, mConfig[KEY_CYCLES_COUNT], out mCyclesCount))
    {
      return false;
    }

    InitTetsStages(mConfig[KEY_TEST_STAGE]);
    InitTestMode(mConfig[KEY_MODE]);
    if (!InitDelay(mConfig))
    {
      return false;
    }

    mAuthHost = mConfig[KEY_AUTH_HOST];
    return true;
  }

  /// <summary>
  /// Entries are not trimmed, so "meta, metaloop" stores " metaloop", which the MetaLoop flag will
  /// not match.
  /// </summary>
  private void InitTetsStages(string str)
  {
    string[] paramArray = str.Split(',');
    for (var i = 0; i < paramArray.Length; i++)
    {
      this.mTestStages[paramArray[i]] = true;
    }
  }

  private void InitTestMode([NotNull] string mode)
  {
    // Case-insensitive, so "modeflex" works, but an unknown name throws from Enum.Parse instead of
    // returning false.
    mTestMode = (TestModeEnum) Enum.Parse(typeof(TestModeEnum), mode, true);
  }

  /// <summary>
  /// Each delay is read from the lowercased enum name in seconds, for example "unlockhero=3" gives
  /// 3 s for UnlockHero. A missing key means zero. A non-integer value is logged, leaves that delay
  /// without an entry, and makes the result false while the remaining delays are still read.
  /// </summary>
  private bool InitDelay(IDictionary<string, string> config)
  {
    var result = true;
    foreach (DelayTest delay in Enum.GetValues(typeof(DelayTest)))
    {
      var key = delay.ToString().ToLowerInvariant();
      if (!config.ContainsKey(key))
      {
        Debug.LogFormat("Delay for {0} not defined. Set to 0", delay);
        mTestTime[delay] = DeltaTime.Zero;
        continue;
      }

      int time;
      if (ValueToInteger(key, config[key], out time))
      {
        Debug.LogFormat("Set delay for {0} = {1} s.", delay, time);
        mTestTime[delay] = DeltaTime.FromSeconds(time);
      }
      else
      {
        if (result)
        {
          result = false;
        }
      }
    }

    return result;
  }

  /// <summary>
  /// Editor defaults: meta and metaloop stages, exact timing, 1 s for every delay and 5 minutes for
  /// MetaDisconnect. The bot and cycle counts and the auth host keep their field defaults.
  /// </summary>
  private bool InitEditorConfig()
  {
    InitTetsStages(TEST_STAGES);

    mTestMode = TestModeEnum.ModeExact;
    foreach (DelayTest delay in Enum.GetValues(typeof(DelayTest)))
    {
      mTestTime[delay] = DeltaTime.OneSec;
    }

    mTestTime[DelayTest.MetaDisconnect] = DeltaTime.FromSeconds(5 * 60);
    return true;
  }

  /// <summary>
  /// Looks for the name as given, then under the "config" folder. Text from the first '#' on is
  /// dropped, and each line splits at its first '=' only, so values may contain '='. For example
  /// "bots.count = 10" stores "bots.count" -&gt; "10". Malformed lines are logged and skipped, and
  /// the result becomes false.
  /// </summary>
  private bool TryLoadConfig(string fileName)
  {
    if (!File.Exists(fileName))
    {
      fileName = Path.Combine("config", fileName);
      if (!File.Exists(fileName))
      {
        Debug.LogErrorFormat("Load config error: File {0} not found", fileName);
        return false;
      }
    }

    var result = true;
    var SEPARATOR = new[] {'='};
    var lines = File.ReadAllLines(fileName);
    foreach (var l in lines)
    {
      var line = l;
      int comment = line.IndexOf("#", StringComparison.InvariantCultureIgnoreCase);
      if (comment > -1)
      {
        line = line.Substring(0, comment).Trim();
      }

      if (line == string.Empty)
      {
        continue;
      }

      // RemoveEmptyEntries makes "key=" or "=value" yield one part, so such lines count as parse
      // errors.
      var p = line.Split(SEPARATOR, 2, StringSplitOptions.RemoveEmptyEntries);
      if (p.Length != 2)
      {
        Debug.LogErrorFormat("Load config parse error: Can't parse '{0}' line", line);
        if (result)
        {
          result = false;
        }
      }
      else
      {
        mConfig[p[0].Trim().ToLowerInvariant()] = p[1].Trim();
      }
    }

    return result;
  }

  private void PrintConfig()
  {
    Debug.Log("Bots configuration:");
    foreach (var kvp in mConfig)
    {
      Debug.LogFormat("\t{0} = {1}", kvp.Key, kvp.Value);
    }
  }

  private bool CheckKeys(params string[] keys)
  {
    var result = true;
    foreach (var k in keys)
    {
      if (mConfig.ContainsKey(k) && !string.IsNullOrEmpty(mConfig[k]))
      {
        continue;
      }

      Debug.LogErrorFormat("Check keys error: Required key {0} not found", k);
      if (result)
      {
        result = false;
      }
    }

    return result;
  }

  /// <summary>
  /// On failure, TryParse leaves result at 0 and the key is named in the error log.
  /// </summary>
  private static bool ValueToInteger(string key, string value, out int result)
  {
    if (int.TryParse(value, out result))
    {
      return true;
    }

    Debug.LogErrorFormat("Convert value error: value of {0} must be integer type", key);
    return false;
  }

  /// <summary>
  /// Each member's lowercased name doubles as its config key in InitDelay.
  /// </summary>
  public enum DelayTest
  {
    Rename,
    Purchase,
    UnlockHero,
    UnlockRunes,
    TestRunes,
    Runeset,
    BattleResults,
    Friends,
    Battle,
    MetaDisconnect,

    RepeatTest
  }

  public enum TestModeEnum
  {
    ModeExact,
    ModeFlex
  }
}
