/*
 * Runs the client side of a battle tick: it drains server tick records, turns each received
 * message into a client wrapper and applies it, gathers player intentions and unit strategies into
 * commands, sends them, clears destroyed entities and prepares interpolation. A shared message
 * becomes a client message either directly or through a constructor looked up in ModelFactory; the
 * wrapper's Process calls back into the logic handler, and Release then detaches its data.
 * ProcessStrategies fills the two command buffers that SendCommands merges and sends, so it must
 * run first for those commands to leave in the same tick. ServerPerfAnalyzer matches sent tick ids
 * with SyncTimeMessage replies to keep a smoothed lag and a timing breakdown. SyncBattleNest
 * builds the network pipes and opens the connection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using DBG;

using Shared;
using Shared.Battle;
using static Shared.Battle.Common;
using Shared.CommonData;
using Shared.Battle.LogicMessages;
using Shared.Protocol;
using Shared.Utils;

using Client.Network;
using Client.Network.Photon;
using Client.Utils;
using Debug = UnityEngine.Debug;
using TimeSpan = System.TimeSpan;
using Shared.Pool;

namespace Client
{
    namespace Battle
    {
        using CommonLogic = Shared.Battle.Common;

        public partial class Untrusted : Shared.Battle.Common
        {
            protected sealed partial class UntrustedLogic : CommonLogic.IUntrustedLogic, IUntrustedWorldCtl
            {
                /// <summary>
                /// Drains every tick record the transport yields, in order, and counts them; the
                /// dashboard event is raised only when at least one record arrived, e.g. three
                /// records give AddEventNow(3).
                /// </summary>
                public override void SyncFromServer()
                {
                    // True exactly when the loop ran at least once, so it always agrees with
                    // syncTimes > 0.
                    bool synced = false;
                    int syncTimes = 0;
                    foreach (TrustedLogicTickData tickRecord in mTransport.EnumerateTrustedLogicTicks())
                    {
                        if (!synced)
                        {
                            synced = true;
                        }

                        // Overwritten for each record, so after the loop it holds the server time
                        // of the last record.
                        mServerTime = tickRecord.ServerTime;

                        Shared.Battle.ILogicMessage[] messages = tickRecord.Messages;
                        // A record with a null message array still counts as a sync; it just
                        // carries nothing to apply.
                        if (messages != null)
                        {
                            // Messages are applied in array order, as OnReceiveEvent may depend on
                            // earlier ones already being processed.
                            for (int i = 0; i < messages.Length; ++i)
                                OnReceiveEvent(messages[i]);
                        }

                        ++syncTimes;
                    }

                    if (synced)
                    {
                        ((IWorldView)Provider).Dashboard.Event("BattleNetworkEvent").AddEventNow(syncTimes);
                    }
                }

                /// <summary>
                /// Turns pending UI intentions, collector output and unit strategies into commands
                /// for this tick; common commands go to mCommonCommands, unit commands straight to
                /// mGlobalCommandQueue.
                /// </summary>
                public override void ProcessStrategies()
                {
                    // Sets the common buffer's anchor to this tick's start before anything is
                    // pushed for the tick.
                    mCommonCommands.Anchor.Offset = ((IWorldView)Provider).TickStart;

                    // -1 means no pending request; it is reset after the push so each request is
                    // sent only once.
                    if (mClientData.mIntentionToChangeActiveHeroId != -1)
                    {
                        // The command is built with an invalid entity id, this tick's start, the
                        // requested hero id and the local user role.
                        IUntrustedCommand cmd = Commands.ConstructSetActiveHeroCommand(ID<IEntity>.Invalid, ((IWorldView)Provider).TickStart, mClientData.mIntentionToChangeActiveHeroId, mClientData.mUserRole);
                        mCommonCommands.Push(cmd);
                        mClientData.mIntentionToChangeActiveHeroId = -1;
                    }

                    // Only the artefact value is checked against -1; the unit id stored with it is
                    // passed on as it is.
                    if (mClientData.mIntentionToActivateArtefact != -1)
                    {
                        mCommonCommands.Push(Commands.ConstructTryActivateArtefactCommand(mClientData.mIntentionToActivateArtefactUnitID, ((IWorldView)Provider).TickStart, mClientData.mIntentionToActivateArtefact));
                        mClientData.mIntentionToActivateArtefact = -1;
                    }

                    // Cheat, ping and chat collectors each push their pending commands into the
                    // same common buffer.
                    mClientData.mCheatsColllector.Tick(mCommonCommands);
                    mClientData.mPingCollectors.Tick(mCommonCommands);
                    mClientData.mBattleChatCollector.Tick(mCommonCommands);

                    var unitsList = mClientData.mUnits.All;
                    int unitsCount = unitsList.Count;

                    // The unit count is read once before the loop; every unit gets the shared
                    // pause flag and writes into the global queue.
                    for (int i = 0; i < unitsCount; ++i)
                    {
                        unitsList[i].ProcessStrategy(mSharedData.mPauseAllStrategies, mGlobalCommandQueue);
                    }
                }

                /// <summary>
                /// Merges common commands into the global queue, sends the queue and records the
                /// tick as unconfirmed.
                /// </summary>
                public override void SendCommands()
                {
                    // Copy must come before Clear or the common commands of this tick would be
                    // lost.
                    mCommonCommands.CopyTo(mGlobalCommandQueue);
                    mCommonCommands.Clear();

                    // The global queue is cleared only after sending, so the next tick starts from
                    // an empty queue.
                    mTransport.SendCommands(Provider, mGlobalCommandQueue);
                    mGlobalCommandQueue.Clear();

                    // Stores this tick's span length under its tick id in mUnconfirmedTicks.
                    mUnconfirmedTicks.Append(((IWorldView)Provider).TickId).Data = ((IWorldView)Provider).TickSpan.Length;
                }

                /// <summary>
                /// Both repositories get the same flag, which is true only when the transport is
                /// not shared.
                /// </summary>
                public override void DestroyEntities()
                {
                    mClientData.mUnits.ClearDestroyed(!mTransport.IsSharedTransport);
                    mClientData.mDispatches.ClearDestroyed(!mTransport.IsSharedTransport);
                }

                /// <summary>
                /// Hands the current statistics summary to the client listener.
                /// </summary>
                public override void NotifyEnvironment()
                {
                    mClientData.mClientEventListener.OnUpdateStatistics(mSharedData.mStatSummary);
                }

                /// <summary>
                /// Adds the frame's milliseconds to the dashboard "Time" parameter, then prepares
                /// every unit and then every dispatch with the same delta.
                /// </summary>
                public override void PrepareInterpolation(DeltaTime dTime)
                {
                    ((IWorldView)Provider).Dashboard.IncParam("Time", dTime.MilliSeconds);

                    // Counts are read once per list, so entries added during the loop are not
                    // visited this frame.
                    var unitsList = mClientData.mUnits.All;
                    int unitsCount = unitsList.Count;

                    for (int i = 0; i < unitsCount; ++i)
                    {
                        unitsList[i].PrepareInterpolation(dTime);
                    }

                    var dispatchesList = mClientData.mDispatches.All;
                    int dispatchesCount = dispatchesList.Count;

                    for (int i = 0; i < dispatchesCount; ++i)
                    {
                        dispatchesList[i].PrepareInterpolation(dTime);
                    }
                }

                public IMissionConstants MissionConstants => mMissionConstants;
                public IArtefactsSettings ArtefactsSettings => mArtefactsSettings;

                /// <summary>
                /// Applies one received message: it is used directly if it already is a client
                /// message, otherwise ModelFactory is asked for a constructor for its runtime type.
                /// </summary>
                private void OnReceiveEvent(Shared.Battle.ILogicMessage msg)
                {
                    // A null message trips the assert and is then skipped without logging.
                    DBG.Diagnostics.Assert(msg != null);
                    if (msg != null)
                    {
                        ILogicMessage final = msg as ILogicMessage;
                        if (final == null)
                        {
                            IModelConstructor constructor = ModelFactory.FindConstructor(msg.GetType());
                            if (constructor != null)
                            {
                                // A constructor whose result is not a client message leaves final
                                // null, which ends in the error log below.
                                final = constructor.Construct(msg) as ILogicMessage;
                            }
                        }

                        if (final != null)
                        {
                            // Once the battle is finished messages are no longer processed, but
                            // they are still released.
                            if (!mSharedData.mBattleFinished)
                                final.Process(this);
                            final.Release();
                        }
                        else
                            Log.e("Unprocessed message detected: {0}", msg.GetType());
                    }
                }
            }

            public abstract partial class BlueprintMessage<TBlueprint> : LogicMessage<TBlueprint>, ILogicMessage, IBluePrintMessageWrapper<TBlueprint>
                where
                    TBlueprint : Shared.Battle.LogicMessages.BlueprintMessage, new()

            {

                /// <summary>
                /// Forwards the whole blueprint wrapper to the client event listener.
                /// </summary>
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    logic.ClientEventListener.ExecuteBlueprint(this);
                }
            }

            // How each blueprint (and debug blueprint) is shown through the viewer, its
            // Process(IBlueprintViewer), is in Battle/Untrusted.Blueprints.View.cs: it needs the
            // battle's visual layer.
            protected partial class Blueprints
            {
                public partial class KillUnit : BlueprintMessage<Shared.Battle.Blueprints.KillUnit>
                {
                }

                public partial class TowerPing : BlueprintMessage<Shared.Battle.Blueprints.TowerPing>
                {
                }

                public partial class PositionPing : BlueprintMessage<Shared.Battle.Blueprints.PositionPing>
                {
                }

                public partial class PlayerPing : BlueprintMessage<Shared.Battle.Blueprints.PlayerPing>
                {
                }

                public partial class PlayerChatMessage : BlueprintMessage<Shared.Battle.Blueprints.PlayerChatMessage>
                {
                }

                public partial class CheatResponceBluePrint : BlueprintMessage<Shared.Battle.Blueprints.CheatResponce>
                {
                }

                public partial class EndBattle : BlueprintMessage<Shared.Battle.Blueprints.EndBattle>
                {
                }

                public partial class SpawnUnit : BlueprintMessage<Shared.Battle.Blueprints.SpawnUnit>
                {
                }

                public partial class StartSpawnMinions : BlueprintMessage<Shared.Battle.Blueprints.StartSpawnMinions>
                {
                }

                public partial class HPChange : BlueprintMessage<Shared.Battle.Blueprints.HPChange>
                {
                }

                public partial class MoveCameraToPoint : BlueprintMessage<Shared.Battle.Blueprints.MoveCameraToPoint>
                {
                }

                public partial class ReturnCameraToPlayer : BlueprintMessage<Shared.Battle.Blueprints.ReturnCameraToPlayer>
                {
                }

                public partial class TryCastResult : BlueprintMessage<Shared.Battle.Blueprints.TryCastResult>
                {
                }
            }

            protected partial class DebugBlueprints
            {
                public partial class DebugUniversalBlueprint : BlueprintMessage<Shared.Battle.DebugBlueprints.DebugUniversalBlueprint>
                {
                }
            }

            /// <summary>
            /// Ends the battle with the winner team id carried by the message.
            /// </summary>
            protected class DisconnectMessage : LogicMessage<Shared.Battle.LogicMessages.DisconnectMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    logic.ProcessBattleFinished(Data.WinnerTeamId);
                }
            }

            /// <summary>
            /// Statistics are deserialized only when the transport is not shared; otherwise the
            /// message has no effect.
            /// </summary>
            protected class StatisticsMessage : LogicMessage<Shared.Battle.LogicMessages.StatisticsMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    if (!logic.Transport.IsSharedTransport)
                        logic.StatSummary.Deserialize(logic.MissionConstants, Data.Statistics);
                }
            }

            /// <summary>
            /// Passes the whole message data to the handler's unit informer update.
            /// </summary>
            protected class TrustedUnitInfoMessage : LogicMessage<Shared.Battle.LogicMessages.TrustedUnitInfoMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    logic.UpdateUnitInformerData(Data);
                }
            }

            /// <summary>
            /// The controllable set is updated first, then the same id is made both active and
            /// controlled.
            /// </summary>
            protected class ChangeControllableUnitSetMessage : LogicMessage<Shared.Battle.LogicMessages.ChangeControllableUnitSetMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    logic.UpdateControlledUnitStates(Data.ControllableUnits);
                    logic.SetActiveUnit(Data.ControlledUnitId);
                    logic.SetControlledUnit(Data.ControlledUnitId);
                }
            }


            /// <summary>
            /// Time is adjusted only on a transport that is not shared.
            /// </summary>
            protected class SyncTimeMessage : LogicMessage<Shared.Battle.LogicMessages.SyncTimeMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    if (!logic.Transport.IsSharedTransport)
                        logic.AdjustTime(Data);
                }
            }

            /// <summary>
            /// Builds the unit from the repository by id and only then registers it with the client
            /// listener; a missing unit trips the assert and is skipped.
            /// </summary>
            protected class UnitOnCreateMessage : LogicMessage<Shared.Battle.LogicMessages.UnitOnCreateMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    IUnitImpl unit = logic.UnitRepository.Construct(Data.Id);
                    DBG.Diagnostics.Assert(unit != null, "Unit {0} not found", Data.Id);
                    if (unit != null)
                        logic.ClientEventListener.AddUnit(unit);
                }
            }

            /// <summary>
            /// Constructs the unit from the message data with its creation time and the handler.
            /// </summary>
            protected class UnitCreateMessage : LogicMessage<Shared.Battle.LogicMessages.UnitCreateMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    logic.UnitSharedSource.Construct(Data.Id, Data, Data.CreationTime, logic);
                }
            }

            /// <summary>
            /// Same as unit creation, but through the dispatch source.
            /// </summary>
            protected class DispatchCreateMessage : LogicMessage<Shared.Battle.LogicMessages.DispatchCreateMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    logic.DispatchSharedSource.Construct(Data.Id, Data, Data.CreationTime, logic);
                }
            }

            /// <summary>
            /// The id is looked up among dispatches first, then among units; if neither has it, the
            /// update is logged and dropped.
            /// </summary>
            protected class UntrustedEntityUpdateMessage : LogicMessage<Shared.Battle.LogicMessages.EntityUpdateMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    IDispatchImpl dispatch = logic.FindDispatch(Data.Id);
                    if (dispatch != null)
                    {
                        // The raw payload goes with the message's mode and chunk length.
                        dispatch.PushData(Data.Mode, Data.ChunkLength, ByteArray.AssumeControl(Data.GetRawData()));
                    }
                    else
                    {
                        IUnitImpl unit = logic.FindUnit(Data.Id);
                        if (unit != null)
                        {
                            unit.PushData(Data.Mode, Data.ChunkLength, ByteArray.AssumeControl(Data.GetRawData()));
                        }
                        else
                        {
                            Log.e("Entity {0} not found", Data.Id);
                        }
                    }
                }
            }

            /// <summary>
            /// Builds the dispatch and prepares it with its caster's current interpolation lag, or
            /// zero lag when the caster is not found.
            /// </summary>
            protected class DispatchOnCreateMessage : LogicMessage<Shared.Battle.LogicMessages.DispatchOnCreateMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    IDispatchImpl dispatch = logic.DispatchRepository.Construct(Data.Id);
                    DBG.Diagnostics.Assert(dispatch != null, "Dispatch {0} not found", Data.Id);
                    if (dispatch != null)
                    {
                        IUnitImpl caster = logic.UnitRepository.Find(dispatch.CasterId);
                        DeltaTime lag = DeltaTime.Zero;

                        if (caster != null)
                        {
                            lag = caster.Interpolation.CurrentLag;
                        }

                        dispatch.Prepare(logic.ClientEventListener, lag);
                    }
                }
            }

            /// <summary>
            /// Copies the message's respawn times into the world view.
            /// </summary>
            protected class UnitRespawnTimesMessage : LogicMessage<Shared.Battle.LogicMessages.UnitRespawnTimesMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    ((IWorldView)logic).RespawnTimes.UpdateFrom(Data.RespawnTimes);
                }
            }

            /// <summary>
            /// Sets the passability mask of one area from the message.
            /// </summary>
            protected class SetAreaPassabilityMessage : LogicMessage<Shared.Battle.LogicMessages.SetAreaPassabilityMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    logic.Movement.SetAreaPassabilityMask(Data.AreaID, Data.Value, Data.Mask);
                }
            }

            /// <summary>
            /// Sets the shared pause flag that ProcessStrategies passes to every unit.
            /// </summary>
            protected class RefreshAIPolicyMessage : LogicMessage<Shared.Battle.LogicMessages.RefreshAIPolicyMessage>, ILogicMessage
            {
                void ILogicMessage.Process(IUntrustedLogicHandler logic)
                {
                    logic.PauseAllStrategies(Data.PauseAllStrategies);
                }
            }

            /// <summary>
            /// Base for client message wrappers; each instance is created holding a fresh shared
            /// message, which Release later detaches.
            /// </summary>
            public abstract class LogicMessage<TLogicMessage> : ModelBox<TLogicMessage>, Shared.Battle.ILogicMessage, IReleasable
                where
                    TLogicMessage : Shared.Battle.LogicMessage, new()
            {
                protected LogicMessage()
                        : base(new TLogicMessage())
                {
                }

                /// <summary>
                /// Marks the held message with MakeFakeCollected and detaches it, so Data is null
                /// afterwards; a second call trips the assert and does nothing.
                /// </summary>
                public void Release()
                {
                    TLogicMessage msg = Data;
                    DBG.Diagnostics.Assert(msg != null);
                    if (msg != null)
                    {
                        msg.MakeFakeCollected();
                        Init((TLogicMessage)null);
                    }
                }
            }

            /// <summary>
            /// Tracks sent ticks in FIFO order and, when the server acknowledges one through
            /// SyncTimeMessage, derives the lag and a timing breakdown.
            /// </summary>
            protected class ServerPerfAnalyzer
            {
                public struct UnconfirmedTickInfo
                {
                    public readonly ID<LogicTick> Tick;
                    public readonly DateTime SendTime;

                    public UnconfirmedTickInfo(ID<LogicTick> tick, DateTime sendTime)
                    {
                        Tick = tick;
                        SendTime = sendTime;
                    }
                }

                /// <summary>
                /// Receives the matched tick, the ping less the server's own time, server prepare
                /// and process times, and the client's time to handle the reply.
                /// </summary>
                public delegate void TickProcessEvent(UnconfirmedTickInfo tickInfo, TimeSpan pingWithPhoton, TimeSpan serverPrepareTime, TimeSpan serverProcessTime, TimeSpan clientPrepareTime);

                /// <summary>
                /// Exponential moving average of round-trip lag in seconds, starting at zero.
                /// </summary>
                private DeltaTime mAvgLag = DeltaTime.Zero;

                private readonly Queue<UnconfirmedTickInfo> mUnconfirmedTicks = new Queue<UnconfirmedTickInfo>();

                /// <summary>
                /// Both times hold UtcNow until the first tick data arrives.
                /// </summary>
                private DateTime mServerTickDataSerializeTime = DateTime.UtcNow;
                private DateTime mServerTickDataReceiveTime = DateTime.UtcNow;

                public event TickProcessEvent TickProcessed;

                /// <summary>
                /// Queues the tick id with a high-resolution send time.
                /// </summary>
                public void OnSendToServer(UntrustedLogicTickData tickData)
                {
                    var tp = HighResDateTime.UtcNow;
                    mUnconfirmedTicks.Enqueue(new UnconfirmedTickInfo(tickData.TickId, tp));
                }

                /// <summary>
                /// Keeps the serialize and receive times of the latest tick data; they are used by
                /// the next SyncTimeMessage, so this overload must run first for the times to
                /// belong to that reply.
                /// </summary>
                public void OnReceiveFromServer(TrustedLogicTickData tickData)
                {
                    mServerTickDataSerializeTime = tickData.SerializingTime;
                    mServerTickDataReceiveTime = tickData.ReceiveTime;
                }

                /// <summary>
                /// Matches an acknowledgement against the queue, e.g. with ticks 5, 6 and 7 queued
                /// and an ack for 6, tick 5 is dropped with an error, 6 is matched and 7 stays.
                /// </summary>
                public void OnReceiveFromServer(Shared.Battle.LogicMessages.SyncTimeMessage message)
                {
                    var clientTickId = message.ClientTickId;

                    // Older ticks left ahead of the acknowledged one are treated as lost and
                    // removed.
                    while (mUnconfirmedTicks.Count > 0 && mUnconfirmedTicks.Peek().Tick < clientTickId)
                    {
                        UnconfirmedTickInfo droppedTick = mUnconfirmedTicks.Dequeue();
                        Log.e("Received SyncTimeMessage with id {0} before {1}", droppedTick.Tick, clientTickId);
                    }

                    if (mUnconfirmedTicks.Count > 0 && mUnconfirmedTicks.Peek().Tick == clientTickId)
                    {
                        var clientTickInfo = mUnconfirmedTicks.Dequeue();
                        var tp_clientTickSent = clientTickInfo.SendTime;
                        var tp_serverSawTickAndReply = message.ClientTickAckTime;
                        var tp_serverReply = message.ServerRealTime;
                        var tp_serverTickSerialized = mServerTickDataSerializeTime;
                        var tp_clientTickReceived = mServerTickDataReceiveTime;
                        var tp_clientReceivedReply = HighResDateTime.UtcNow;

                        // Full round trip from sending the tick to receiving the reply.
                        var tickLag = tp_clientReceivedReply - tp_clientTickSent;
                        // New lag weighs 10%, e.g. average 0.100 s and lag 0.200 s give 0.110 s.
                        mAvgLag = DeltaTime.FromSeconds(mAvgLag.Seconds * 0.9 + tickLag.TotalSeconds * 0.1);


                        if (TickProcessed != null)
                        {
                            // Time from send to receipt of tick data, less the server's span from
                            // seeing the tick to serializing its reply.
                            var tsPingWithPhoton = tp_clientTickReceived - tp_clientTickSent - (tp_serverTickSerialized - tp_serverSawTickAndReply);
                            var tsServerPrepareTime = tp_serverReply - tp_serverSawTickAndReply;
                            var tsServerProcessTime = tp_serverTickSerialized - tp_serverReply;
                            var tsClientPrepareTime = tp_clientReceivedReply - tp_clientTickReceived;

                            TickProcessed(clientTickInfo, tsPingWithPhoton, tsServerPrepareTime, tsServerProcessTime, tsClientPrepareTime);
                        }
                    }
                    else
                    {
                        // Nothing matched; only a valid id is logged, so an invalid id is silently
                        // ignored.
                        if (clientTickId.IsValid)
                            Log.e("Missing UntrustedLogicTickData with id {0}", clientTickId);
                    }
                }

                /// <summary>
                /// Seconds-based average; it stays zero until a first tick is matched.
                /// </summary>
                public DeltaTime AvgLag => mAvgLag;
            }

            protected static class Strategies
            {
                /// <summary>
                /// Strategy whose step pushes no commands.
                /// </summary>
                public class NOP : Strategy
                {
                    public NOP(BattleTopology.PlayerRole owner)
                            : base(owner)
                    {
                    }

                    public override void ProcessStep(IWorld world, ICommandQueueWriter<IUntrustedCommand> commandSet)
                    {

                    }
                }
            }

            /// <summary>
            /// Client strategy base; subclasses write their commands for one step into the given
            /// writer.
            /// </summary>
            protected abstract class Strategy : CommonLogic.Strategy
            {
                protected Strategy(BattleTopology.PlayerRole owner)
                        : base(owner)
                {
                }

                public abstract void ProcessStep(IWorld world, ICommandQueueWriter<IUntrustedCommand> commandSet);
            }

            protected partial class SyncBattleNest : BattleNest, global::Network.Core.IRCallProcessor
            {
                /// <summary>
                /// Server address used by Connect.
                /// </summary>
                private readonly ServerInfo mServerInfo;
                private readonly Client.Network.IBaseNetwork mNetwork;
                private readonly Shared.Protocol.BattleProtocol.Serializer mProtocolSerializer;

                private UntrustedSideTransport mLogicTransport;
                private SyncClient mClient;

                private Client.Network.INetworkStatData mNetworkStatistics;
                private readonly IBattleEventListener mBattleEventListener;

                private readonly AssyncDecompressor mDecompressor;


                protected ILogicInfoPresenterProxy mInfoVisualizerProxy;

                /// <summary>
                /// Incoming data passes through the decompressor, then a delay stage; outgoing data
                /// passes through a delay stage only.
                /// </summary>
                private readonly IDataPipe<global::Network.Core.MessageData, MessageWrapper2> mServerToClient;
                private readonly IDataPipe<global::Network.Core.MessageData, global::Network.Core.MessageData> mClientToServer;

                /// <summary>
                /// Starts as the invalid role.
                /// </summary>
                private Shared.Battle.BattleTopology.PlayerRole mRole = Shared.Battle.BattleTopology.PlayerRole.InvalidRole;
                private Shared.Battle.IDashboard mDashboard;

                /// <summary>
                /// Prediction settings are stored as given at construction.
                /// </summary>
                private readonly DeltaTime mPredictionLimit;
                private readonly float mPredictionErrorLimit;

                /// <summary>
                /// Loading progress keyed by player role.
                /// </summary>
                private readonly Dictionary<Shared.Battle.BattleTopology.PlayerRole, int> mLoadingProgress = new Dictionary<BattleTopology.PlayerRole, int>();

                private Shared.Protocol.BattleDescription mBattleDesc;
                private Shared.Battle.IMapData mMapData;
                private Shared.CommonData.Descriptions mDescriptions;
                private Shared.CommonData.ArtefactsDescriptions mArtefactsDescriptions;

                /// <summary>
                /// Builds pipes and the network object but does not connect; Connect does that.
                /// </summary>
                public SyncBattleNest(ServerInfo info, Shared.IDLong<IClient> playerId, IBattleEventListener battleEventListener, ILogicInfoPresenterProxy lipProxy, DeltaTime predictionLimit, float predictionErrorLimit, int socketDisconnectTimeout, int socketConnectTimeout)
                {
                    mServerInfo = info;

                    mDecompressor = new AssyncDecompressor();
                    // Each direction gets half the configured artificial lag and deviation, so a
                    // lag of 200 adds 100 each way.
                    mServerToClient = new PipeCombo<global::Network.Core.MessageData, MessageWrapper2, MessageWrapper2>(mDecompressor, new SlowDataTransport<MessageWrapper2>(GameConfig.GetInstance().ArtificialBattleLag / 2, GameConfig.GetInstance().ArtificialBattleLagDeviation / 2));
                    mClientToServer = new SlowDataTransport<global::Network.Core.MessageData>(GameConfig.GetInstance().ArtificialBattleLag / 2, GameConfig.GetInstance().ArtificialBattleLagDeviation / 2);

                    mProtocolSerializer = new Shared.Protocol.BattleProtocol.Serializer(false);

                    Client.Network.ClientNetwork clientNetwork = new Client.Network.ClientNetwork(playerId.SerializeTo(), new PhotonEndPointFactory(new Client.Network.EndPointSettings
                    {
                        disconnectTimeout = socketDisconnectTimeout,
                        connectTimeout = socketConnectTimeout
                    }), this);
                    // Connect and disconnect callbacks are set before the network is stored and
                    // used.
                    clientNetwork.OnConnect = this.ProcessConnect;
                    clientNetwork.OnDisconnect = this.ProcessDisconnect;
                    mNetwork = clientNetwork;

                    mBattleEventListener = battleEventListener;
                    mInfoVisualizerProxy = lipProxy;

                    mPredictionLimit = predictionLimit;
                    mPredictionErrorLimit = predictionErrorLimit;
                }

                /// <summary>
                /// Every remote call's data goes into the server-to-client pipe, starting with
                /// decompression.
                /// </summary>
                void global::Network.Core.IRCallProcessor.ProcessRCall(global::Network.Core.IEndPoint endPoint, global::Network.Core.MessageData data)
                {
                    mServerToClient.Push(data);
                }

                /// <summary>
                /// Connects only from the Constructed state; otherwise it returns false with error
                /// "FAIL".
                /// </summary>
                public override bool Connect(out string error)
                {
                    DBG.Diagnostics.Assert(State == TransportState.Constructed);
                    var result = false;
                    error = "FAIL";
                    if (State == TransportState.Constructed)
                    {
                        // State moves to Connecting only on success; a failure leaves it
                        // Constructed.
                        result = mNetwork.ConnectToFrontServer(mServerInfo, out error);
                        if (result)
                            State = TransportState.Connecting;
                    }

                    return result;
                }
            }
        }
    }
}
