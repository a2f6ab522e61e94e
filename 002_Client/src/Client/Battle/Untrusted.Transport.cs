/*
 * Client-side transport for a battle whose logic runs on a server. SyncBattleNest drains an
 * outgoing queue on each Service call, services the network, then drains incoming wrapped messages
 * and runs them through a state machine: Connecting to Connected to BeforeBattle to InBattle to
 * AfterBattle. Any message that arrives in the wrong state sends ProtocolFail and stops the
 * network. On StartBattle it builds a SyncClient and an UntrustedSideTransport. The transport
 * turns locally produced commands into ClientLogicTick messages and buffers the server's tick data
 * until the logic pulls it. The informer classes keep per-unit callbacks and feed them trusted
 * unit stats returned by the logic.
 */
using System;
using System.Collections.Generic;
using Client.Network;
using DBG;
using static Log;
using Network.Core;
using Shared;
using Shared.Battle;
using Shared.BinarySerializer;
using Shared.Meta;
using Shared.Pool;
using Shared.Protocol;
using CommonData = Shared.CommonData;
using LogicMessages = Shared.Battle.LogicMessages;
using TimeSpan = Shared.TimeSpan;

namespace Client.Battle
{
    public partial class Untrusted : Shared.Battle.Common
    {
        protected partial class SyncBattleNest : BattleNest, IRCallProcessor
        {
            # region NetworkStatData

            /// <summary>
            /// Wraps the raw network statistics and adds Ping2, which is read from the logic
            /// transport; NetworkStatistics returns this wrapper once ProcessStartBattle has
            /// created it.
            /// </summary>
            private class NetworkStatData : INetworkStatData
            {
                private readonly INetworkStatData mCore;
                private readonly IUntrustedSideTransport mTransport;

                public NetworkStatData(INetworkStatData core, IUntrustedSideTransport transport)
                {
                    mCore = core;
                    mTransport = transport;
                }

                public string HostName
                {
                    get { return mCore.HostName; }
                }

                public int Ping
                {
                    get
                    {
                        return mCore.Ping;
                    }
                }

                public int Ping2
                {
                    get
                    {
                        // Ping2 is the transport's Ping in milliseconds; for
                        // UntrustedSideTransport that is the AvgLag of its ServerPerfAnalyzer,
                        // reported beside the core Ping.
                        return mTransport.Ping.MilliSeconds;
                    }
                }

                public double IncomingKb
                {
                    get { return mCore.IncomingKb; }
                }

                public string Protocol
                {
                    get { return mCore.Protocol; }
                }
            }

            # endregion

            # region AssyncDecompressor

            /// <summary>
            /// Turns one received MessageData into a MessageWrapper2 by decompressing it,
            /// deserializing it and keeping its receive time. One decompressor, reader and
            /// deserializer are reused for every message this instance converts.
            /// </summary>
            private class AssyncDecompressor : AsyncDataConverter<MessageData, MessageWrapper2>
            {
                private readonly BattleProtocol.Decompressor mProtocolDecompressor = new BattleProtocol.Decompressor(false);
                private readonly DataReader mDataReader = new DataReader(new ModelFactory(), false);
                private readonly BattleProtocol.Deserializer mProtocolDeserializer = new BattleProtocol.Deserializer(false);

                public AssyncDecompressor()
                {
                }

                protected override MessageWrapper2 AsyncConvert(MessageData from)
                {
                    var compressedData = from.GetData(25);
                    var decompressedData = mProtocolDecompressor.Decompress(compressedData);

                    // The reader is pointed at the new decompressed buffer from offset 0 for each
                    // message and reset again once the message is read, so no buffer from one
                    // message stays bound into the next call.
                    mDataReader.Reset(new ByteArray(decompressedData, decompressedData.Length).AddRef(), 0);
                    MessageWrapper unpackedMessage;
                    mProtocolDeserializer.FromArray(mDataReader, out unpackedMessage);
                    mDataReader.Reset();
                    // The receive time of the raw data is carried forward; ProcessData later
                    // stamps it onto TrustedLogicTickData.ReceiveTime.
                    return new MessageWrapper2(unpackedMessage, from.ReceiveTime);
                }
            }

            # endregion

            /// <summary>
            /// Pairs a deserialized message with its receive time. Type and Data read through
            /// Message, which is why Service rejects a wrapper whose Message is null before calling
            /// ProcessData.
            /// </summary>
            private class MessageWrapper2
            {
                public MessageWrapper Message { get; private set; }

                public System.DateTime ReceiveTime { get; private set; }

                public MessageWrapper2(MessageWrapper msg, System.DateTime receiveTime)
                {
                    Message = msg;
                    ReceiveTime = receiveTime;
                }

                public MessageType Type
                {
                    get { return Message.Type; }
                }

                public IDataStruct Data
                {
                    get { return Message.Data; }
                }
            }

            # region SlowDataTransport<T>

            /// <summary>
            /// Delays each pushed item by a base delay plus a random spike before Pop hands it out,
            /// in push order. When base plus spike is zero or less, items pass straight through.
            /// </summary>
            private class SlowDataTransport<TData> : IDataPipe<TData, TData>
            {
                private readonly int mBaseDelay;
                private readonly int mMaxSpike;
                private readonly bool mNoDelay;

                private readonly Queue<KeyValuePair<double, TData>> mQueue = new Queue<KeyValuePair<double, TData>>();

                private readonly Random mRnd = new Random();

                public SlowDataTransport(int baseDelay, int maxSpike)
                {
                    mBaseDelay = baseDelay;
                    mMaxSpike = maxSpike;
                    // Example: (0, 0) and (50, -50) both give no delay, because only the sum is
                    // checked.
                    mNoDelay = mBaseDelay + mMaxSpike <= 0;
                }

                public void Push(TData data)
                {
                    double expectedTime;
                    if (mNoDelay)
                    {
                        expectedTime = 0;
                    }
                    else
                    {
                        // Worked example: baseDelay 100, maxSpike 50, NextDouble 0.4 gives r = 1 -
                        // 0.4 = 0.6 and a delay of 100 + 50 * 0.6 = 130 ms. Because NextDouble is
                        // in [0, 1), r lies in (0, 1], so the delay never goes below baseDelay.
                        var r = mRnd.NextDouble();
                        r = 1.0 - Math.Pow(r, 1.0);
                        var delay = mBaseDelay + mMaxSpike * r;
                        // Stored as an absolute deadline in the same millisecond scale as CurTime,
                        // so Pop only compares two numbers.
                        expectedTime = delay + CurTime;
                    }

                    mQueue.Enqueue(new KeyValuePair<double, TData>(expectedTime, data));
                }

                private double CurTime
                {
                    get
                    {
                        // Milliseconds elapsed since DateTime tick zero, taken from UTC so local
                        // clock changes do not shift deadlines.
                        return (DateTime.UtcNow - new DateTime(0)).TotalMilliseconds;
                    }
                }


                public bool Pop(out TData outData)
                {
                    if (mQueue.Count > 0)
                    {
                        // Only the head is checked, so an item with an earlier deadline still
                        // waits behind an older one; order is kept. An empty queue or a head that
                        // is not yet due returns false with a default value.
                        if (mNoDelay || mQueue.Peek().Key <= CurTime)
                        {
                            var el = mQueue.Dequeue();
                            outData = el.Value;
                            return true;
                        }
                    }
                    outData = default(TData);
                    return false;
                }
            }

            # endregion

            /// <summary>
            /// Sending comes before mNetwork.Service and receiving after it, so queued messages
            /// reach the network before it is serviced and messages are drained only after it.
            /// </summary>
            public override void Service(ServiceType type)
            {
                if ((type & ServiceType.Send) != 0)
                {
                    MessageData message;
                    while (mClientToServer.Pop(out message))
                    {
                        mNetwork.Send(message);
                    }
                }

                mNetwork.Service();

                if ((type & ServiceType.Receive) != 0)
                {
                    MessageWrapper2 message;
                    while (mServerToClient.Pop(out message))
                    {
                        // A missing wrapper or message counts as fatal: the network stops and
                        // draining ends for this call.
                        if (message == null || message.Message == null)
                        {
                            Log.e("Empty message wraper");
                            mNetwork.Stop();
                            break;
                        }
                        // ProcessData returns false after a ProtocolFail. The loop then stops, and
                        // any later messages stay in mServerToClient.
                        if (!ProcessData(message))
                        {
                            break;
                        }
                    }
                }

                if (mDashboard != null)
                {
                    // Reports the decompressor's work time in whole milliseconds when a dashboard
                    // is set.
                    mDashboard.SetParam("Assync.DecomprTime", (int)mDecompressor.WorkTime.TotalMilliseconds);
                }
            }

            protected override void LogicTick(DeltaTime dTime)
            {
                // Forwards to the SyncClient created in ProcessStartBattle, so logic ticks need
                // the battle to have started.
                mClient.Tick(dTime);
            }

            protected override void VisualTick(DeltaTime dTime)
            {
                mClient.VisualTick(dTime);
            }

            public override void SetDashboard(IDashboard dashboard)
            {
                mDashboard = dashboard;
                // The dashboard is also passed to mClient, which needs the client to exist.
                mClient.SetDashboard(dashboard);
            }

            protected override void OnDestroy()
            {
                // The network stops before the decompressor is disposed.
                mNetwork.Stop();
                mDecompressor.Dispose();
            }

            public override NetworkQualitySimulationManager CreateQualitySimulationManager()
            {
                return mNetwork.CreateSimulation();
            }

            public override INetworkStatData NetworkStatistics
            {
                get
                {
                    // Before StartBattle mNetworkStatistics is null, so the raw network statistics
                    // are returned. After it, the wrapper with Ping2 is returned.
                    // ProcessFinishBattle does not reset it, so the wrapper stays after the
                    // battle.
                    return mNetworkStatistics ?? mNetwork.NetworkStatistics;
                }
            }

            /// <summary>
            /// Relies on the order of TransportState values: any state before BeforeBattle reports
            /// 0, BeforeBattle looks up the role's entry, and any later state reports 100. If the
            /// lookup finds no entry, the assert fires and p is left at 0 by TryGetValue.
            /// </summary>
            public sealed override int GetLoadingProgress(BattleTopology.PlayerRole role)
            {
                int p;
                var s = State;
                if (s < TransportState.BeforeBattle)
                {
                    p = 0;
                }
                else if (s == TransportState.BeforeBattle)
                {
                    var ok = mLoadingProgress.TryGetValue(role, out p);
                    Diagnostics.Assert(ok);
                }
                else
                {
                    p = 100;
                }

                return p;
            }

            public sealed override void UpdateLoadingProgress(int progress)
            {
                // Reports the local role's progress; SetLoadingProgress clamps it and sends only
                // when the stored value changes.
                SetLoadingProgress(mRole, progress);
            }

            public override void ReadyForBattle()
            {
                if (State == TransportState.BeforeBattle)
                {
                    // Outside BeforeBattle the call is only logged; unlike other wrong-state
                    // paths, it does not stop the network.
                    SendMessage(MessageType.ReadyForBattle, null);
                }
                else
                {
                    Log.e("Wrong state {0}", State);
                }
            }

            /// <summary>
            /// Each case asserts its expected state and also checks it at run time. A mismatch
            /// calls ProtocolFail and returns false. Transitions: PrepareForBattle moves Connected
            /// to BeforeBattle, StartBattle moves BeforeBattle to InBattle, FinishBattle moves
            /// InBattle to AfterBattle. TotalLoadingProgress and ServerLogicTick keep the state.
            /// Any other message type fails.
            /// </summary>
            private bool ProcessData(MessageWrapper2 message)
            {
                var processed = false;
                switch (message.Type)
                {
                    case MessageType.PrepareForBattle:
                        Diagnostics.Assert(State == TransportState.Connected);
                        if (State == TransportState.Connected)
                        {
                            // The state is set before ProcessPrepareForBattle because that method
                            // rejects every state except BeforeBattle.
                            State = TransportState.BeforeBattle;
                            ProcessPrepareForBattle(message.Data as BattleDescription);
                            processed = true;
                        }
                        else
                        {
                            ProtocolFail(message.Type);
                        }
                        break;

                    case MessageType.TotalLoadingProgress:
                        Diagnostics.Assert(State == TransportState.BeforeBattle);
                        if (State == TransportState.BeforeBattle)
                        {
                            ProcessTotalProgressRefresh(message.Data as BattleLoadingProgress);
                            processed = true;
                        }
                        else
                        {
                            ProtocolFail(message.Type);
                        }
                        break;

                    case MessageType.StartBattle:
                        Diagnostics.Assert(State == TransportState.BeforeBattle);
                        if (State == TransportState.BeforeBattle)
                        {
                            // InBattle is set before the client is built, so SendLogicMessage
                            // accepts the commands the new client produces.
                            State = TransportState.InBattle;
                            ProcessStartBattle();
                            processed = true;
                        }
                        else
                        {
                            ProtocolFail(message.Type);
                        }
                        break;

                    case MessageType.ServerLogicTick:
                        Diagnostics.Assert(State == TransportState.InBattle);
                        if (State == TransportState.InBattle)
                        {
                            // A payload that is not TrustedLogicTickData becomes null, is still
                            // passed on, and ProcessServerLogicData then stops the network;
                            // processed stays true, so the drain loop continues.
                            var obj = message.Data as TrustedLogicTickData;
                            if (obj != null)
                            {
                                if (mDashboard != null)
                                {
                                    mDashboard.AvgParam("LMessagesCnt", obj.Messages.Length);
                                }
                                obj.ReceiveTime = message.ReceiveTime;
                            }
                            ProcessServerLogicData(obj);
                            processed = true;
                        }
                        else
                        {
                            ProtocolFail(message.Type);
                        }
                        break;

                    case MessageType.FinishBattle:
                        Diagnostics.Assert(State == TransportState.InBattle);
                        if (State == TransportState.InBattle)
                        {
                            // AfterBattle is set first, so any later ServerLogicTick fails in
                            // ProcessData before it can reach the logic transport that
                            // ProcessFinishBattle nulls.
                            State = TransportState.AfterBattle;
                            ProcessFinishBattle(message.Data as BattleResult);
                            processed = true;
                        }
                        else
                        {
                            ProtocolFail(message.Type);
                        }
                        break;

                    default:
                        // Unknown message types are logged and then treated like out-of-state
                        // messages.
                        Log.e("uncovered {0}", message.Type);
                        ProtocolFail(message.Type);
                        break;
                }

                return processed;
            }


            private void ProcessConnect()
            {
                // Only Connecting moves to Connected; in any other state the call changes nothing
                // beyond the assert.
                Diagnostics.Assert(State == TransportState.Connecting, "Wrong state {0}", State);
                if (State == TransportState.Connecting)
                {
                    State = TransportState.Connected;
                }
            }

            /// <summary>
            /// Processes prepare for battle
            /// - loading map data
            /// - loading unit descriptions
            /// </summary>
            /// <param name="data">BattleDescription instance sent by server at the stage of BattleDescription.</param>
            private void ProcessPrepareForBattle(BattleDescription data)
            {
                // ProcessData sets BeforeBattle just before calling this, so the guard passes on
                // that path; a call in any other state stops the network.
                if (State != TransportState.BeforeBattle)
                {
                    Log.e("Wrong state {0}", State);
                    mNetwork.Stop();
                    return;
                }

                mBattleDesc = data;
                mRole = data.Role;
                // Seeds the local role at 0 so the lookup in GetLoadingProgress finds an entry for
                // it.
                mLoadingProgress[mRole] = 0;

                CommonData.MissionsData missionsData = ResourceSystem.Instance.LoadMissionData();

                // The mission is found by the arena id from the server; its paths select the map
                // data and unit descriptions.
                CommonData.IMissionInfo missionInfo = missionsData.GetMissionInfoByArenaID(data.ArenaId);

                mMapData = ResourceSystem.Instance.LoadMapData(missionInfo.PathToMapData);
                mDescriptions = LoadDescriptions(missionInfo.PathToUnitDescription);
                // Map data, descriptions and artefact data are kept in fields because
                // ProcessStartBattle passes them to the SyncClient.
                mArtefactsDescriptions = ResourceSystem.Instance.LoadArtefactsData();

                // Notify user
                OnPreparedForBattle(
                    BattleTopology.FromProtocolModel(data.Topology),
                    data.Role,
                    missionInfo,
                    mMapData,
                    mDescriptions,
                    data.PlayersData,
                    mArtefactsDescriptions,
                    data.RequiredResources);
                // The battle event listener gets the raw BattleDescription after the
                // OnPreparedForBattle notification.
                mBattleEventListener.OnPreparedForBattle(data);
            }

            /// <summary>
            ///  Refresh a whole coalition's progress.
            /// </summary>
            /// <param name="data">Message about battle loading progress.</param>
            private void ProcessTotalProgressRefresh(BattleLoadingProgress data)
            {
                // In BeforeBattle a null payload is ignored without error; in any other state the
                // network stops.
                if (State == TransportState.BeforeBattle)
                {
                    if (data != null)
                    {
                        // The stored value is clamped and can only grow; the refresh is passed on
                        // with the incoming numbers.
                        SetLoadingProgress(data.Role, data.Progress);
                        OnLoadingProgressRefreshed(data.Role, data.Progress);
                    }
                }
                else
                {
                    Log.e("Wrong state {0}", State);
                    mNetwork.Stop();
                }
            }

            /// <summary>
            /// Creates a Client. Notify a user that battle starts.
            /// </summary>
            private void ProcessStartBattle()
            {
                // The progress table is emptied; from InBattle on GetLoadingProgress returns 100
                // without a lookup.
                mLoadingProgress.Clear();
                // One analyzer is shared by the transport, which records sends and receives, and
                // by the client; its AvgLag is the source of Ping2.
                var perfAnalyzer = new ServerPerfAnalyzer();
                mLogicTransport = new UntrustedSideTransport(perfAnalyzer);
                // The subscription routes every command the client produces into SendLogicMessage;
                // ProcessFinishBattle removes it.
                mLogicTransport.OnNewClientCommandProduced += SendLogicMessage;
                mNetworkStatistics = new NetworkStatData(mNetwork.NetworkStatistics, mLogicTransport);

                mClient = new SyncClient(
                    BattleTopology.FromProtocolModel(mBattleDesc.Topology),
                    mBattleDesc.Role,
                    mMapData,
                    mDescriptions,
                    mArtefactsDescriptions,
                    mBattleEventListener,
                    mLogicTransport,
                    mPredictionLimit,
                    mPredictionErrorLimit,
                    perfAnalyzer);
                OnBattleStarted(mClient);
            }

            /// <summary>
            /// Passes received server tick data to the logic transport.
            /// </summary>
            /// <param name="data">Received ticks data with set of client units messages.</param>
            private void ProcessServerLogicData(TrustedLogicTickData data)
            {
                // Null tick data is fatal: it is logged and the network stops.
                if (data != null)
                {
                    // The tick is buffered in the transport's mSyncTasks until
                    // EnumerateTrustedLogicTicks hands it out.
                    mLogicTransport.PushIncommingData(data);
                }
                else
                {
                    Log.e("Empty server tick data");
                    mNetwork.Stop();
                }
            }

            /// <summary>
            /// Notify a user that battle is finished
            /// </summary>
            /// <param name="result">Battle result</param>
            private void ProcessFinishBattle(BattleResult result)
            {
                // The only message we send after battle finish.
                // With this message client indicates that it had processed all the data
                // in correct order, so Server may Dispose the Battle instance.
                SendMessage(MessageType.BattleDataProcessed, null);

                // Unsubscribing first means commands produced after this point build no
                // ClientLogicTick; the transport reference is then dropped.
                mLogicTransport.OnNewClientCommandProduced -= SendLogicMessage;
                mLogicTransport = null;

                OnBattleFinished(result);
            }

            private void ProcessDisconnect(DisconnectExtraData data)
            {
                // A second disconnect is ignored, so OnDisconnected fires at most once per
                // transition into Disconnected.
                if (State != TransportState.Disconnected)
                {
                    State = TransportState.Disconnected;
                    OnDisconnected(data.CustomData, data.CloseReason);
                }
            }

            /// <summary>
            /// Sends a message to server.
            /// </summary>
            private void SendMessage(MessageType messageType, IDataStruct data)
            {
                // Messages are not sent directly: they are serialized and put into
                // mClientToServer, and Service hands them to the network on its next Send pass.
                var msg = new MessageWrapper(messageType, data);
                using (var array = mProtocolSerializer.ToArray(msg))
                {
                    mClientToServer.Push(new MessageData(array.DataCopy()));
                }
            }

            private void SendLogicMessage(UntrustedLogicTickData data)
            {
                // A command produced outside InBattle is treated as fatal and stops the network.
                if (State == TransportState.InBattle)
                {
                    SendMessage(MessageType.ClientLogicTick, data);
                }
                else
                {
                    Log.e("Wrong state {0}", State);
                    mNetwork.Stop();
                }
            }

            private void ProtocolFail(MessageType receivedMessageType)
            {
                // Example text: "Received message 'StartBattle' at state 'InBattle'". The server
                // receives this as a ProtocolFail message, queued just before the network stops.
                var msg = string.Format("Received message '{0}' at state '{1}'", receivedMessageType, State);
                SendMessage(MessageType.ProtocolFail, new ObjectValueString(msg));
                mNetwork.Stop();
            }

            private void SetLoadingProgress(BattleTopology.PlayerRole role, int progress)
            {
                Diagnostics.Assert(State == TransportState.BeforeBattle);
                if (State == TransportState.BeforeBattle)
                {
                    // A role with no entry yet counts as 0; the local role gets its entry in
                    // ProcessPrepareForBattle.
                    int pp;
                    mLoadingProgress.TryGetValue(role, out pp);
                    // Worked example: a stored value of 40 and an incoming 30 gives Max 40, equal
                    // to the stored value, so nothing is stored or sent. An incoming 120 becomes
                    // 100 and is stored, and sent if the role is local. The assert fires in both
                    // cases.
                    Diagnostics.Assert(progress >= pp && progress <= 100);

                    progress = Math.Max(progress, pp); // must not decrease
                    progress = Math.Min(progress, 100); // must not be greater than 100

                    if (progress != pp)
                    {
                        mLoadingProgress[role] = progress;
                        // Only changes to the local role are reported to the server; other roles'
                        // values come from the server.
                        if (mRole == role)
                        {
                            SendMessage(MessageType.LoadingProgress, new BattleLoadingProgress(mRole, progress));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Client-side battle built around UntrustedLogic, which is fed by the given transport,
        /// together with a TrustedLogicRemote. Its world comes from the untrusted logic. Ping is
        /// measured by sending a cheat command each tick and timing the answer.
        /// </summary>
        protected class SyncClient : AnyBattle, IBattle
        {
            private readonly IUntrustedWorldCtl mWorldCtl;
            private readonly BattleTopology.PlayerRole mUserRole;
            private readonly BattleTopology mTopology;

            public SyncClient(BattleTopology battleTopology,
                BattleTopology.PlayerRole role,
                Shared.Battle.IMapData mapData,
                CommonData.Descriptions descriptions,
                CommonData.ArtefactsDescriptions artefactsDescriptions,
                IBattleEventListener clientListener,
                IUntrustedSideTransport transport,
                DeltaTime predictionLimit,
                float predictionErrorLimit,
                ServerPerfAnalyzer serverAnalyzer)
            {
                mTopology = battleTopology;
                mUserRole = role;
                // Shared state for both logics is built from the topology, the map and a
                // RandomDotNet4 generator.
                mSharedData = new SharedData(battleTopology, mapData, new CommonData.RandomDotNet4());
                mTrustedLogic = new TrustedLogicRemote();
                var untrustedLogic = new UntrustedLogic(role, clientListener, mSharedData, transport, predictionLimit, predictionErrorLimit, serverAnalyzer, descriptions, artefactsDescriptions, mapData.MissionConstants, mapData.ArtefactsSettings);
                mUntrustedLogic = untrustedLogic;
                // The same UntrustedLogic object is held twice: as mUntrustedLogic and as
                // IUntrustedWorldCtl, the second for cheat commands and the ping event.
                mWorldCtl = untrustedLogic;
                mWorldCtl.PingReceived += OnPingReceived;
                SetWorld(mUntrustedLogic.World);
            }

            /// <summary>
            /// Teardown clears the ping processor, then destroys the untrusted logic, the trusted
            /// logic and finally the shared data, in that order.
            /// </summary>
            void IBattle.Destroy()
            {
                mPingProcessor = null;
                mUntrustedLogic.Destroy();
                mTrustedLogic.Destroy();
                mSharedData.Destroy();
            }

            void IBattle.EnablePing(Action<IDashboard, int> pingProcessor)
            {
                mPingProcessor = pingProcessor;
            }

            public void SetDashboard(IDashboard dashboard)
            {
                // A null dashboard is replaced by DummyDashboard, so OnTick and VisualTick can use
                // mSharedData.mDashboard without null checks.
                mSharedData.mDashboard = dashboard ?? new DummyDashboard();
            }

            public ResourcesUsageCollector CollectResourceUsage()
            {
                return mTrustedLogic.CollectResourceUsage();
            }

            private Action<IDashboard, int> mPingProcessor;

            /// <summary>
            /// Reference point for ping: OnTick sends milliseconds elapsed since this moment, and
            /// OnPingReceived adds the returned Time to it.
            /// </summary>
            private DateTime mStartTime = DateTime.UtcNow;

            protected override void OnProfiled(string canonicalName, double dTime)
            {
            }

            protected override void OnTick()
            {
                if (mPingProcessor != null)
                {
                    // While a ping processor is set, every tick sends "/cmd ping <ms>" with the
                    // milliseconds elapsed since mStartTime, for example "/cmd ping 1500".
                    var dt = (int)(DateTime.UtcNow - mStartTime).TotalMilliseconds;
                    mWorldCtl.PushCheat("/cmd ping " + dt);
                }

                // A logic event is recorded on the dashboard before the base tick runs.
                mSharedData.mDashboard.Event("BattleLogicEvent").AddEventNow();
                base.OnTick();
            }

            public Time Time
            {
                // Reports the end of the current tick span from the shared data.
                get { return mSharedData.mTickTime.End; }
            }

            public BattleTopology.PlayerRole UserRole
            {
                get { return mUserRole; }
            }

            public BattleTopology Topology
            {
                get { return mTopology; }
            }

            public void VisualTick(DeltaTime dTime)
            {
                // After the battle is finished, no interpolation is prepared and no event is
                // recorded.
                if (mSharedData.mBattleFinished)
                {
                    return;
                }

                mSharedData.mDashboard.Event("BattleInterpolationEvent").AddEventNow();
                mUntrustedLogic.PrepareInterpolation(dTime);
            }

            private void OnPingReceived(Time time)
            {
                if (mPingProcessor != null)
                {
                    // Example: if the returned Time is 1.5 s and the answer arrives 1620 ms after
                    // mStartTime, the ping is 1620 - 1500 = 120 ms.
                    var pingTime = mStartTime.AddSeconds(time.Seconds);
                    var ping = (int)(DateTime.UtcNow - pingTime).TotalMilliseconds;

                    mPingProcessor(mSharedData.mDashboard, ping);
                }
            }
        }

        /// <summary>
        /// Links the untrusted logic and the network. Outgoing commands become
        /// UntrustedLogicTickData raised through OnNewClientCommandProduced. Incoming server ticks
        /// are buffered in mSyncTasks until EnumerateTrustedLogicTicks hands them out.
        /// </summary>
        protected class UntrustedSideTransport : IUntrustedSideTransport, IUntrustedSideTransportHandler
        {
            private readonly ServerPerfAnalyzer mServerPerfAnalyzer;
            private readonly List<TrustedLogicTickData> mSyncTasks = new List<TrustedLogicTickData>();

            public UntrustedSideTransport(ServerPerfAnalyzer serverPerfAnalyzer)
            {
                mServerPerfAnalyzer = serverPerfAnalyzer;
            }

            /// <summary>
            /// Starting the event with an empty handler means it can be raised without a null
            /// check.
            /// </summary>
            public event Action<LogicMessage> OnReceiveEvent = msg => { };
            public event Action<UntrustedLogicTickData> OnNewClientCommandProduced;

            DeltaTime IUntrustedSideTransport.Ping
            {
                get
                {
                    return mServerPerfAnalyzer.AvgLag;
                }
            }

            void IUntrustedSideTransport.SendCommands(IWorld provider, ICommandQueueReader<ICommand> commands)
            {
                var cmd = new UntrustedLogicTickData();
                // The queued commands are copied into an array and packed with the world's tick id
                // and tick span length.
                var arr = new IDataStruct[commands.Count];
                for (var i = 0; i < commands.Count; i++)
                {
                    arr[i] = commands[i];
                }
                cmd.Init(provider.TickId, provider.TickSpan.Length, arr);
                // With no subscriber, for example after ProcessFinishBattle unsubscribes, the
                // command is built and recorded by the analyzer but not sent.
                if (OnNewClientCommandProduced != null)
                {
                    OnNewClientCommandProduced(cmd);
                }
                mServerPerfAnalyzer.OnSendToServer(cmd);
            }

            public bool IsSharedTransport
            {
                get { return false; }
            }

            public CollectableEnumerable<TrustedLogicTickData> EnumerateTrustedLogicTicks()
            {
                // The collection comes from an object pool. Each tick is reported to the analyzer
                // when it is handed out here, not when PushIncommingData buffers it.
                var col = ObjectPool<CollectableEnumerable<TrustedLogicTickData>>.Allocate();

                for (var i = 0; i < mSyncTasks.Count; i++)
                {
                    var task = mSyncTasks[i];
                    mServerPerfAnalyzer.OnReceiveFromServer(task);
                    col.Add(task);
                }

                // Clearing the buffer means each tick is handed out exactly once.
                mSyncTasks.Clear();

                return col;
            }

            public void PushIncommingData(TrustedLogicTickData data)
            {
                mSyncTasks.Add(data);
            }

            public void Close()
            {
                // Releases the messages of every tick that was never handed out, skipping null
                // arrays and null entries; each message is cast to IReleasable.
                for (var i = 0; i < mSyncTasks.Count; i++)
                {
                    var messages = mSyncTasks[i].Messages;
                    if (messages != null)
                    {
                        for (var j = 0; j < messages.Length; j++)
                        {
                            if (messages[j] != null)
                            {
                                ((IReleasable)messages[j]).Release();
                            }
                        }
                    }
                }
                mSyncTasks.Clear();
            }
        }
        protected interface IChunk
        {
            DeltaTime Length { get; }

            bool HasData { get; }

            bool NoInterpolation { get; }

            void Apply();
        }

        protected interface IChunkInterpolator
        {
            void Append(IChunk chunk, bool isServerPosition);

            void ClearTemporaryChunks();

            TimeSpan TemporaryChainTimeSpan { get; }

            Time Cursor { get; }

            bool IsCurrentChunkPersistent { get; }

            TimeSpan CurrentChunkTimeSpan { get; }

            bool ApplyTemporaryChain(IPredictionTarget target);
        }

        protected enum HumanInputState
        {
            End = 0,

            Idle = 1,

            Moving = 2,

            Action = 3
        }

        /// <summary>
        /// Health, MaxHealth, Shield, Speed and AttackSpeed are read live from the current unit and
        /// return 0 without one. The other stats are copies from the last trusted info message;
        /// they stay set when ClearUnit drops the unit.
        /// </summary>
        protected class UnitInformer : IUnitInformer
        {
            private ID<IEntity> mUnitId;
            private IUnit mUnit;

            public UnitInformer(ID<IEntity> unitId)
            {
                mUnitId = unitId;
            }

            public ID<IEntity> UnitId
            {
                get
                {
                    return mUnitId;
                }
            }

            public IUnit Unit
            {
                get
                {
                    return mUnit;
                }
            }

            public int Health
            {
                get
                {
                    return mUnit == null ? 0 : mUnit.Health;
                }
            }

            public int MaxHealth
            {
                get
                {
                    return mUnit == null ? 0 : mUnit.MaxHealth;
                }
            }

            public int Shield
            {
                get
                {
                    return mUnit == null ? 0 : mUnit.Shield;
                }
            }

            public float Speed
            {
                get
                {
                    return mUnit == null ? 0 : mUnit.Speed;
                }
            }

            public float AttackSpeed
            {
                get
                {
                    return mUnit == null ? 0 : mUnit.AttackSpeed;
                }
            }

            public float HealthRegeneration
            {
                get
                {
                    return mHealthRegeneration;
                }
            }

            public float Armor
            {
                get
                {
                    return mArmor;
                }
            }

            public float MagicResistance
            {
                get
                {
                    return mMagicResistance;
                }
            }

            public float LifeSteal
            {
                get
                {
                    return mLifeSteal;
                }
            }

            public float SpellVamp
            {
                get
                {
                    return mSpellVamp;
                }
            }

            public float Tenacity
            {
                get
                {
                    return mTenacity;
                }
            }

            public float AbilityPower
            {
                get
                {
                    return mAbilityPower;
                }
            }

            public float AttackDamage
            {
                get
                {
                    return mAttackDamage;
                }
            }

            public float MagicPenetration
            {
                get
                {
                    return mMagicPenetration;
                }
            }

            public float ArmorPenetration
            {
                get
                {
                    return mArmorPenetration;
                }
            }

            public float CriticalStrikeChance
            {
                get
                {
                    return mCriticalStrikeChance;
                }
            }

            public float CriticalStrikeDamage
            {
                get
                {
                    return mCriticalStrikeDamage;
                }
            }

            public float CooldownReduction
            {
                get
                {
                    return mCooldownReduction;
                }
            }

            public void ClearUnit()
            {
                mUnit = null;
            }

            public void Update(IUnit unit, LogicMessages.ITrustedUnitInfoMessage info)
            {
                mUnit = unit;

                // A null info, as passed on registration, updates only the unit and keeps the
                // earlier stats, which start at 0.
                if (info != null)
                {
                    mHealthRegeneration = info.HealthRegeneration;
                    mArmor = info.Armor;
                    mMagicResistance = info.MagicResistance;
                    mLifeSteal = info.LifeSteal;
                    mSpellVamp = info.SpellVamp;
                    mTenacity = info.Tenacity;
                    mAbilityPower = info.AbilityPower;
                    mAttackDamage = info.AttackDamage;
                    mMagicPenetration = info.MagicPenetration;
                    mArmorPenetration = info.ArmorPenetration;
                    mCriticalStrikeChance = info.CriticalStrikeChance;
                    mCriticalStrikeDamage = info.CriticalStrikeDamage;
                    mCooldownReduction = info.CooldownReduction;
                }
            }

            private float mHealthRegeneration;

            private float mArmor;

            private float mMagicResistance;

            private float mLifeSteal;

            private float mSpellVamp;

            private float mTenacity;

            private float mAbilityPower;

            private float mAttackDamage;

            private float mMagicPenetration;

            private float mArmorPenetration;

            private float mCriticalStrikeChance;

            private float mCriticalStrikeDamage;

            private float mCooldownReduction;
        }

        /// <summary>
        /// Maps unit ids to info holders. Callers register callbacks, request refreshes by pushing
        /// TryGetTrustedUnitInfo commands, and route each answer into UpdateInformer.
        /// </summary>
        protected class UnitInformerManager
        {
            public Dictionary<ID<IEntity>, UnitParamsInfoHolder> mInformers =
                new Dictionary<ID<IEntity>, UnitParamsInfoHolder>();

            public UnitInformerManager()
            {
            }

            public bool IsRegistrated(ID<IEntity> unitId)
            {
                return mInformers.ContainsKey(unitId);
            }

            private UnitParamsInfoHolder GetInformer(ID<IEntity> unitId)
            {
                UnitParamsInfoHolder informer = null;

                mInformers.TryGetValue(unitId, out informer);

                return informer;
            }

            /// <summary>
            /// Returns false when the unit is not in the world. The first registration for an id
            /// creates its holder.
            /// </summary>
            public bool RegistrateInformer(IWorld world, ID<IEntity> unitId, Action<IUnitInformer> callback)
            {
                var unit = world.FindUnit(unitId);

                if (unit == null)
                {
                    return false;
                }

                var informer = GetInformer(unitId);

                if (informer == null)
                {
                    informer = new UnitParamsInfoHolder(unitId);
                    mInformers.Add(unitId, informer);
                }

                // Appending runs the holder's Update with null info, so every callback already
                // registered for this unit is invoked again, not only the new one.
                informer.UppendCallback(unit, callback);

                return true;
            }

            public void ClearInformer(ID<IEntity> unitId, Action<IUnitInformer> callback, bool needRemove)
            {
                var informer = GetInformer(unitId);

                if (informer != null)
                {
                    informer.RemoveCallback(callback);

                    // The entry is removed only when asked to and when no callbacks are left on
                    // it.
                    if (needRemove && !informer.HasCallbacks)
                    {
                        mInformers.Remove(unitId);
                    }
                }
            }

            public void ClearInformer(ID<IEntity> unitId, bool needRemove)
            {
                var informer = GetInformer(unitId);

                if (informer != null)
                {
                    // Drops all callbacks. An entry kept with needRemove false still counts as
                    // registered, so CallUpdateAllUnitData keeps requesting data for it even
                    // though Update skips it.
                    informer.Clear();

                    if (needRemove)
                    {
                        mInformers.Remove(unitId);
                    }
                }
            }

            public void Clear()
            {
                foreach (var element in mInformers)
                {
                    element.Value.Clear();
                }

                mInformers.Clear();
            }

            public bool UpdateInformer(IWorld world, LogicMessages.ITrustedUnitInfoMessage message)
            {
                // Returns false when no holder exists or the unit has left the world. Returns true
                // even when the holder has no callbacks and nothing was updated.
                var informer = GetInformer(message.UnitId);

                if (informer != null)
                {
                    var unit = world.FindUnit(message.UnitId);

                    if (unit == null)
                    {
                        return false;
                    }

                    informer.Update(unit, message);

                    return true;
                }

                return false;
            }

            /// <summary>
            /// В очередь пихается команда для логика.
            /// </summary>
            public void CallUpdateUnitData(ID<IEntity> unitId, IWorld world, CommandQueue commandQueue)
            {
                // Only registered units get a request; the request carries the world's tick start
                // time.
                if (IsRegistrated(unitId))
                {
                    var time = world.TickStart;
                    commandQueue.Push(Commands.ConstructTryGetTrustedUnitInfoCommand(unitId, time));
                }
            }

            public void CallUpdateAllUnitData(IWorld world, CommandQueue commandQueue)
            {
                // Pushes a request for every entry, including those left with no callbacks.
                foreach (var element in mInformers)
                {
                    var time = world.TickStart;

                    commandQueue.Push(Commands.ConstructTryGetTrustedUnitInfoCommand(element.Key, time));
                }
            }
        }

        /// <summary>
        /// Holds one UnitInformer and a multicast callback for a single unit.
        /// </summary>
        protected class UnitParamsInfoHolder
        {
            private readonly UnitInformer mTrustedUnitInfo;

            public UnitParamsInfoHolder(ID<IEntity> unitId)
            {
                mTrustedUnitInfo = new UnitInformer(unitId);
            }

            protected event Action<IUnitInformer> mOnUpdateInfo;

            public bool HasCallbacks
            {
                get
                {
                    // The event field is null once the last callback is removed, so this reports
                    // whether any callback is attached.
                    return mOnUpdateInfo != null;
                }
            }

            public void Clear()
            {
                mOnUpdateInfo = null;
            }

            public IUnitInformer TrustedInfo
            {
                get
                {
                    return mTrustedUnitInfo;
                }
            }

            public ID<IEntity> UnitId
            {
                get
                {
                    return mTrustedUnitInfo.UnitId;
                }
            }

            public void UppendCallback(IUnit unit, Action<IUnitInformer> callback)
            {
                // Adding the same delegate twice makes it fire twice per update, and
                // RemoveCallback removes one instance at a time.
                mOnUpdateInfo += callback;

                Update(unit, null);
            }

            public void RemoveCallback(Action<IUnitInformer> callback)
            {
                mOnUpdateInfo -= callback;
            }

            public void Update(IUnit unit, LogicMessages.ITrustedUnitInfoMessage message)
            {
                // Without callbacks nothing is copied. Otherwise the unit and stats are set, every
                // callback runs, and the unit is cleared, so the live values read 0 outside the
                // callback while the copied stats remain.
                if (HasCallbacks)
                {
                    mTrustedUnitInfo.Update(unit, message);
                    mOnUpdateInfo(TrustedInfo);
                    mTrustedUnitInfo.ClearUnit();
                }
            }
        }
    }
}
