/*
 * Drives one bot through a battle connection. The constructor connects the BattleNest at once and,
 * on success, subscribes to its events. When preparation is signalled, the bot reports full
 * loading and readiness. When the battle starts, the battle and the AI generator go to the
 * creation callback. A disconnect reports to the disconnect callback and unsubscribes, and a
 * finished battle destroys the nest. If connecting fails, the disconnect callback fires from the
 * constructor with FORCE_MAJOR and a null battle.
 */
using Client.Battle;
using Shared;
using Shared.Battle;
using UnityEngine;
using Shared.CommonData;
using Shared.Protocol;
using Shared.Meta;
using Cleint.Bot;
using Common;
using MetaGame;
using Services.Statistic;
using Network.Core;


namespace Client.Bot
{
  internal class ConnectBattle
  {
    public delegate void OnBattleCreated(IBattle battle, BotAICommandGenerator gen);

    public delegate void OnBattleDisconnect(IBattle battle, BattleNest battleNet, CloseReason reason);

    private readonly BattleNest mBattleNest;
    private Shared.Battle.BattleTopology mTopology;
    private BattleTopology.PlayerRole mRole;

    private readonly OnBattleCreated mCallback;
    private readonly OnBattleDisconnect mDisconnect;

    private IBattle mBattle;
    private AcceptBattleResponse mCnnData;
    private readonly long mPlayerId;

    private readonly BotAICommandGenerator mAIGen;

    public ConnectBattle(BotAICommandGenerator gen, long playerId, BattleNest battleNest, AcceptBattleResponse cnn,
       OnBattleCreated callback, OnBattleDisconnect discn)
    {
      mPlayerId = playerId;
      mBattleNest = battleNest;
      mCallback = callback;
      mDisconnect = discn;
      mAIGen = gen;
      // mBattle is still null here, so the callback receives no battle.
      if (!Connect(cnn))
        mDisconnect(mBattle, mBattleNest, CloseReason.FORCE_MAJOR);
    }

    protected bool Connect(AcceptBattleResponse cnn)
    {
      mCnnData = cnn;
      string errorMessage;
      // Handlers are attached only after a successful connect, so a failed connect leaves nothing
      // to unsubscribe.
      if (mBattleNest.Connect(out errorMessage))
      {
        mBattleNest.Disconnected += OnDisconnected;
        mBattleNest.LoadingProgressRefreshed += OnLoadingProgressRefreshed;
        mBattleNest.PreparedForBattle += OnPrepareForBattle;
        mBattleNest.BattleFinished += OnBattleFinished;
        mBattleNest.BattleStarted += OnBattleStarted;
        return true;
      }

      Log.e("Cant connect {0}", errorMessage);
      return false;
    }

    /// <summary>
    /// Called only from OnDisconnected; finishing a battle does not unsubscribe.
    /// </summary>
    private void Cleanup()
    {
      mBattleNest.Disconnected -= OnDisconnected;
      mBattleNest.LoadingProgressRefreshed -= OnLoadingProgressRefreshed;
      mBattleNest.BattleFinished -= OnBattleFinished;
      mBattleNest.BattleStarted -= OnBattleStarted;
      mBattleNest.PreparedForBattle -= OnPrepareForBattle;
    }

    private void OnDisconnected(string msg, CloseReason reason)
    {
      Log.w("OnDisconnected {0}", msg);
      // The callback runs before unsubscribing, and mBattle is null if the battle never started.
      mDisconnect(mBattle, mBattleNest, reason);
      Cleanup();
    }

    private void OnLoadingProgressRefreshed(BattleTopology.PlayerRole role, int progress)
    {
      Log.i("Refresh client {0} loading progress to {1}", role, progress);
    }

    private void OnPrepareForBattle(BattleTopology topology, BattleTopology.PlayerRole clientRole,
       IMissionInfo missionInfo, IMapData mapData, Descriptions descriptions,
       PlayerDataSet playerHeroSet, ArtefactsDescriptions artefacts, ResourcesList requiredResources)
    {
      Log.i("OnPrepareForBattle {0}:{1}",
         mCnnData.battleId, mPlayerId);
      mTopology = topology;
      mRole = clientRole;

      // No listed resources are loaded; the bot reports 100% at once, then signals readiness.
      mBattleNest.UpdateLoadingProgress(100);
      mBattleNest.ReadyForBattle();
    }

    private void OnBattleFinished(BattleResult battleResult)
    {
      Log.i("OnBattleFinished {0} : {1}",
         mCnnData.battleId, mPlayerId);
      // The other bots' battles run on this thread's pools, so they are not reset here.
      mBattleNest.Destroy(false);
    }

    private void OnBattleStarted(IBattle battle)
    {
      Log.i("OnBattleStarted {0} : {1}",
         mCnnData.battleId, mPlayerId);
      mBattle = battle;
      // mBattle is stored first so a later disconnect reports the same battle.
      mCallback(mBattle, mAIGen);
    }
  }
}
