/*
 * Client-side battle logic that mirrors the shared simulation state into client-only unit and
 * dispatch repositories and exposes it through many world interfaces, all backed by one
 * UntrustedLogic instance. Component refresh events from shared entities pass through
 * UntrustedLogic to the battle event listener. User intents are either recorded in ClientOnlyData
 * or buffered in collectors: hero selection, artefact activation while dead, cheats, pings and
 * chat. PingCollectors turns its buffered pings into commands on each Tick. Server sync messages
 * drive AdjustTime, which confirms ticks and projects the local tick start from server time plus
 * the ticks still unconfirmed.
 */
using System;
using System.Collections.Generic;
using Geom2d;
using Shared;
using Shared.Battle;
using static Shared.Battle.Common;
using Shared.Battle.Components;
using Shared.Battle.LogicMessages;
using Shared.CommonData;

namespace Client.Battle
{
    partial class Untrusted : Shared.Battle.Common
    {
        protected partial class ControllableUnitSet
        {
            /// <summary>
            /// Yields the id of the unit at index mControlledUnit in mUnits; the index -1 means no
            /// unit is controlled and gives ID&lt;IEntity&gt;.Invalid instead.
            /// </summary>
            public ID<IEntity> ControlledUnitId { get { return mControlledUnit != -1 ? mUnits[mControlledUnit].Id : ID<IEntity>.Invalid; } }

            /// <summary>
            /// Compares by reference, not by id, so the listener is told only when the ActiveUnit
            /// object differs from the one passed in; it is then given ActiveUnitId, which may be
            /// Invalid.
            /// </summary>
            private void UpdateControlledUnit(IUnitImpl prevActiveUnit)
            {
                if (! ReferenceEquals(prevActiveUnit, ActiveUnit))
                    mBattleEventListener.ChangeControlledUnit(ActiveUnitId);
            }
        }


        /// <summary>
        /// Holds ping notifications pushed between ticks and turns them into player message
        /// commands when Tick runs.
        /// </summary>
        protected class PingCollectors
        {
            private readonly IUntrustedWorld mWorld;
            /// <summary>
            /// Filled by PushPing and emptied at the end of every Tick, so it only ever holds pings
            /// from the current tick.
            /// </summary>
            private readonly List<PingNotification> mPings = new List<PingNotification>();

            public PingCollectors(IUntrustedWorld world)
            {
                mWorld = world;
            }

            public void PushPing(PingNotification ping)
            {
                mPings.Add(ping);
            }

            /// <summary>
            /// Builds one player message command per buffered ping, in push order, and pushes each
            /// to the given queue. Each command is stamped with the world's TickStart and the
            /// current active unit id, or Invalid when there is no active unit. With no buffered
            /// pings, nothing is pushed.
            /// </summary>
            public void Tick(ICommandQueueWriter<IUntrustedCommand> commands)
            {
                for (int i = 0; i < mPings.Count; ++i)
                {
                    var activeUnit = mWorld.ActiveUnit;
                    ID<IEntity> activeUnitId = activeUnit != null ? activeUnit.Id : ID<IEntity>.Invalid;
                    var messageCommand = Commands.ConstructPlayerMessageCommand(activeUnitId, mWorld.TickStart, mPings[i]);
                    commands.Push(messageCommand);
                }
                // Clearing after the loop makes sure each ping is sent exactly once, even if Tick
                // is called several times in one frame.
                mPings.Clear();
            }
        }


        /// <summary>
        /// Bundles the client-only state: the user's role, client-side repositories and selectors
        /// built over them, pending user intentions, and the collectors and controllable unit set
        /// that share the world.
        /// </summary>
        protected class ClientOnlyData
        {
            public BattleTopology.PlayerRole mUserRole;
            public IUnitRepository mUnits;
            public IDispatchRepository mDispatches;
            public IObjectSelector<IUnit> mBaseSelector;
            public IObjectSelector<IUnitImpl> mSelector;
            public GeometryManager<IUnitImpl> mGeometryManager;
            /// <summary>
            /// -1 means no hero change is pending; SelectActiveHero stores the requested hero id
            /// here and nothing else.
            /// </summary>
            public int mIntentionToChangeActiveHeroId = -1;
            public IBattleEventListener mClientEventListener;
            /// <summary>
            /// Written together with mIntentionToActivateArtefact by TryActivateArtefactWhileDead,
            /// so the two always describe the same request.
            /// </summary>
            public ID<IEntity> mIntentionToActivateArtefactUnitID;
            /// <summary>
            /// -1 means no artefact activation is requested.
            /// </summary>
            public short mIntentionToActivateArtefact = -1;
            public CheatsCollector mCheatsColllector;
            public PingCollectors mPingCollectors;
            public BattleChatCollector mBattleChatCollector;
            public ControllableUnitSet mControllableUnitSet;

            /// <summary>
            /// Builds the unit and dispatch repositories from the shared sources first, because
            /// both selectors and the geometry manager are built over them. The collectors and the
            /// controllable unit set get the same world, and the controllable unit set also gets
            /// the event listener.
            /// </summary>
            public ClientOnlyData(
                BattleTopology.PlayerRole role,
                IUntrustedWorld world,
                IUnitRepositorySource baseUnits,
                IDispatchRepositorySource baseDispatches,
                IBattleEventListener battleEvetnListener)
            {
                mUserRole = role;
                mUnits = EntityDomainImpl.ConstructUnitRepository(world, baseUnits);
                mDispatches = EntityDomainImpl.ConstructDispatchRepository(world, baseDispatches);
                // The base selector works on the repository's Interfaces view of shared units,
                // while mSelector works directly on the IUnitImpl repository.
                mBaseSelector = new ObjectSelector<Shared.Battle.IUnit>(mUnits.Interfaces);
                mSelector = new ObjectSelector<IUnitImpl>(mUnits);
                mGeometryManager = new GeometryManager<IUnitImpl>(mUnits.Interfaces, mDispatches.Interfaces);
                mClientEventListener = battleEvetnListener;
                mCheatsColllector = new Untrusted.CheatsCollector(world);
                mPingCollectors = new Untrusted.PingCollectors(world);
                mBattleChatCollector = new Untrusted.BattleChatCollector(world);
                mControllableUnitSet = new ControllableUnitSet(world, battleEvetnListener);
            }
        }

        protected sealed partial class UntrustedLogic : IUntrustedLogic, IWorld, Shared.Battle.IWorldView, IEntityEventListener, IUntrustedWorldCtl, IUntrustedWorld, IUntrustedLogicHandler, IUnitInformerManager
        {
            private readonly SharedData mSharedData;
            private readonly ClientOnlyData mClientData;
            private readonly IUntrustedSideTransport mTransport;
            private readonly CommandQueue mCommonCommands;
            private readonly CommandQueue mGlobalCommandQueue;
            /// <summary>
            /// The last unit whose active strategy supplied an input handler;
            /// OnActiveStrategyChanged uses it to decide when to clear the listener's handler.
            /// </summary>
            private IUnitImpl mCurrentlyControlledUnit;

            /// <summary>
            /// Stays Invalid until the first AdjustTime call stores the client tick id that the
            /// server confirmed.
            /// </summary>
            private ID<LogicTick> mLastConfirmedTick = ID<LogicTick>.Invalid;

            private readonly Descriptions mDescriptions;
            private readonly IMissionConstants mMissionConstants;
            private readonly IArtefactsSettings mArtefactsSettings;
            private readonly ArtefactsDescriptions mArtefactsDescriptions;
            private readonly ServerPerfAnalyzer mServerAnalyzer;

            private Time mServerTime;
            /// <summary>
            /// Not readonly because the "/cmd predict" cheat replaces it at runtime.
            /// </summary>
            private DeltaTime mMaxPredictionLength;
            private readonly float mMaxPredictionError;
            /// <summary>
            /// Keeps a DeltaTime per tick that the server has not confirmed yet; AdjustTime drops
            /// the confirmed entries and adds up the rest to project the tick start.
            /// </summary>
            private readonly ValueDataTickHistory<DeltaTime> mUnconfirmedTicks = new ValueDataTickHistory<DeltaTime>();

            private readonly RemoteProfiler.Monitor mMonitor1;
            private readonly RemoteProfiler.Monitor mMonitor2;

            private readonly UnitInformerManager mUnitsInfoManager = new UnitInformerManager();


            /// <summary>
            /// Sets up shared data, client-only data and transport, and chooses prediction limits.
            /// It then hooks repository events so that entities added later get this object as
            /// their component listener. Shared-repository events attach or detach component
            /// listeners. Client-repository events manage strategy hooks and notify the listener of
            /// removals.
            /// </summary>
            public UntrustedLogic(BattleTopology.PlayerRole role,
                IBattleEventListener battleEvetnListener,
                SharedData sharedData,
                IUntrustedSideTransport transport,
                DeltaTime predictionLimit,
                float predictionErrorLimit,
                ServerPerfAnalyzer serverAnalyzer,
                Descriptions descriptions,
                ArtefactsDescriptions artefactsDescriptions,
                IMissionConstants missionConstants,
                IArtefactsSettings artefactsSettings)
            {
                mDescriptions = descriptions;
                mArtefactsDescriptions = artefactsDescriptions;

                mSharedData = sharedData;
                // World returns this object, so shared data is given the world before the client
                // data and other fields below are assigned.
                mSharedData.SetWorld(World);

                mMissionConstants = missionConstants;
                mArtefactsSettings = artefactsSettings;

                mClientData = new ClientOnlyData(
                    role,
                    this,
                    mSharedData.mUnits,
                    mSharedData.mDispatches,
                    battleEvetnListener);

                mTransport = transport;
                mTransport.OnReceiveEvent += OnReceiveEvent;

                // A shared transport turns prediction off: both the prediction length and the
                // allowed error become zero, whatever limits were passed in.
                mMaxPredictionLength = transport.IsSharedTransport ? DeltaTime.Zero : predictionLimit;
                mMaxPredictionError = transport.IsSharedTransport ? 0 : predictionErrorLimit;

                mGlobalCommandQueue = new CommandQueue(false);
                mCommonCommands = new CommandQueue(true);

                // A null analyzer is replaced with a new one, so TickProcessed can always be
                // subscribed.
                mServerAnalyzer = serverAnalyzer ?? new ServerPerfAnalyzer();
                mServerAnalyzer.TickProcessed += OnTickProcessEventDbg;

                // The listener is connected before the repository subscriptions below are made.
                mClientData.mClientEventListener.ConnectToBattle(Provider);

                // Shared-data entities get this object as their component listener when added, and
                // a void listener just before removal, so refreshes of removed entities reach
                // nothing.
                mSharedData.mUnits.OnAdded += OnAddUnit;
                mSharedData.mUnits.OnBeforeRemove += OnBeforeRemoveUnit;
                mSharedData.mDispatches.OnAdded += OnAddDispatch;
                mSharedData.mDispatches.OnBeforeRemove += OnBeforeRemoveDispatch;

                // Client-side impl objects get strategy-change hooks on add; on removal the hooks
                // are dropped and the listener is told.
                mClientData.mUnits.OnAdded += OnAddUnitImpl;
                mClientData.mUnits.OnBeforeRemove += OnBeforeRemoveUnitImpl;
                mClientData.mDispatches.OnAdded += OnAddDispatchImpl;
                mClientData.mDispatches.OnBeforeRemove += OnBeforeRemoveDispatchImpl;

                // These two monitors receive the lag and timing events from AdjustTime and
                // OnTickProcessEventDbg, and Destroy disposes them.
                mMonitor1 = RemoteProfiler.Manager.NewMonitor("client-lag");
                mMonitor2 = RemoteProfiler.Manager.NewMonitor("client-times");
            }


            /// <summary>
            /// Raised from the unit ping component refresh with the ping's time, and only when that
            /// component reports a received ping.
            /// </summary>
            public event Action<Time> PingReceived;


            #region p.1 IWorldView
            ID<LogicTick> IWorldView.TickId { get { return mSharedData.mTickId; } }
            Shared.TimeSpan IWorldView.TickSpan { get { return mSharedData.mTickTime; } }
            Time IWorldView.TickStart { get { return mSharedData.mTickTime.Start; } }
            Time IWorldView.TickEnd { get { return mSharedData.mTickTime.End; } }
            /// <summary>
            /// With a shared transport the current tick end stands in for server time; otherwise it
            /// is the time from the latest sync message, which is default until the first
            /// AdjustTime call.
            /// </summary>
            Time IWorldView.ServerTime { get { return mTransport.IsSharedTransport ? mSharedData.mTickTime.End : mServerTime; } }
            Descriptions IWorldView.Descriptions { get { return mDescriptions; } }
            IArtefactsDescriptions IWorldView.ArtefactsDescriptions { get { return mArtefactsDescriptions; } }
            IDashboard IWorldView.Dashboard { get { return mSharedData.mDashboard; } }
            Shared.Battle.IUnit IWorldView.FindUnit(ID<IEntity> id) { return mClientData.mUnits.Find(id); }
            Shared.Battle.IDispatch IWorldView.FindDispatch(ID<IEntity> id) { return mClientData.mDispatches.Find(id); }
            UnitRespawnTimes IWorldView.RespawnTimes { get { return mSharedData.RespawnTimes; } }


            IRandomShared IWorld.Random { get { return mSharedData.mRandom; } }
            BattleTopology IWorld.Topology { get { return mSharedData.mBattleTopology; } }
            IObjectSelector<Shared.Battle.IUnit> IWorld.BaseSelector { get { return mClientData.mBaseSelector; } }
            IStatisticsSummary IWorld.StatSummary { get { return mSharedData.mStatSummary; } }
            IGeometryManager IWorld.GeometryManager { get { return mClientData.mGeometryManager; } }
            IMovement IWorld.Movement { get { return mSharedData.Movement; } }
            /// <summary>
            /// This side never supplies AI resources; it always returns the empty set.
            /// </summary>
            Ai.IResources IWorld.AiResources { get { return Ai.EmptyResources; } }

            #endregion


            #region p.1 IUserCommands

            /// <summary>
            /// Only records the requested hero id in the client data.
            /// </summary>
            void IUntrustedWorldCtl.SelectActiveHero(int heroId)
            {
                mClientData.mIntentionToChangeActiveHeroId = heroId;
            }

            void IUntrustedWorldCtl.TryActivateArtefactWhileDead(ID<IEntity> unitID, short artefactID)
            {
                mClientData.mIntentionToActivateArtefactUnitID = unitID;
                mClientData.mIntentionToActivateArtefact = artefactID;
            }

            /// <summary>
            /// Ignores null strings and any string that does not start with "/cmd ". A "/cmd
            /// predict N" string sets the prediction length to N milliseconds; for example "/cmd
            /// predict 150" gives 150 ms, even when a shared transport set it to zero. Any other
            /// "/cmd " string goes to the cheats collector with its prefix still on it.
            /// </summary>
            void IUntrustedWorldCtl.PushCheat(string cheat)
            {
                if (cheat != null && cheat.StartsWith("/cmd "))
                {
                    // The more specific "predict" prefix must be tested inside the general "/cmd "
                    // check, because every predict cheat also matches the general prefix.
                    if (cheat.StartsWith("/cmd predict "))
                    {
                        try
                        {
                            var ms = cheat.Substring("/cmd predict ".Length);
                            // int.Parse throws on text that is not a number or is out of range;
                            // the assignment comes after the parse, so on failure the old
                            // prediction length is kept and the error is only logged.
                            var dms = int.Parse(ms);
                            mMaxPredictionLength = DeltaTime.FromMiliseconds(dms);
                            Log.i("Prediction set to " + mMaxPredictionLength);
                        }
                        catch (Exception err)
                        {
                            Log.wtf(cheat, err);
                        }
                    }
                    else
                    {
                        mClientData.mCheatsColllector.PushCheat(cheat);
                    }
                }
            }

            void IUntrustedWorldCtl.PushPing(PingNotification ping)
            {
                mClientData.mPingCollectors.PushPing(ping);
            }

            void IUntrustedWorldCtl.PushChatMessage(ChatMessageGroup group, short id)
            {
                mClientData.mBattleChatCollector.PushChatMessage(group, id);
            }
            #endregion


            #region p.1 IUntrustedWorld
            bool IUntrustedWorld.IsSharedTransport { get { return mTransport.IsSharedTransport; } }
            Shared.Battle.IUnit IUntrustedWorld.ActiveUnit { get { return mClientData.mControllableUnitSet.ActiveUnit; } }
            Shared.Battle.IUnit IUntrustedWorld.ControlledUnit { get { return mClientData.mControllableUnitSet.ControlledUnit; } }
            BattleTopology.PlayerRole IUntrustedWorld.Role { get { return mClientData.mUserRole; } }
            IUnitRepository IUntrustedWorld.UnitRepository { get { return mClientData.mUnits; } }
            IDispatchRepository IUntrustedWorld.DispatchRepository { get { return mClientData.mDispatches; } }
            IObjectSelector<IUnitImpl> IUntrustedWorld.Selector { get { return mClientData.mSelector; } }
            BaseCircleObjectSet<IUnitImpl> IUntrustedWorld.GeometrySelectorCore { get { return mClientData.mGeometryManager.GeomSelector; } }
            IUnitImpl IUntrustedWorld.FindUnit(ID<IEntity> unitId) { return mClientData.mUnits.Find(unitId); }
            IDispatchImpl IUntrustedWorld.FindDispatch(ID<IEntity> dispatchId) { return mClientData.mDispatches.Find(dispatchId); }
            ID<LogicTick> IUntrustedWorld.LastConfirmedTickId { get { return mLastConfirmedTick; } }
            DeltaTime IUntrustedWorld.MaxPredictionLength { get { return mMaxPredictionLength; } }
            float IUntrustedWorld.MaxPredictionError { get { return mMaxPredictionError; } }
            IUnitRepositorySource IUntrustedLogicHandler.UnitSharedSource { get { return mSharedData.mUnits; } }
            IDispatchRepositorySource IUntrustedLogicHandler.DispatchSharedSource { get { return mSharedData.mDispatches; } }
            IUntrustedSideTransport IUntrustedLogicHandler.Transport { get { return mTransport; } }
            IBattleEventListener IUntrustedLogicHandler.ClientEventListener { get { return mClientData.mClientEventListener; } }
            #endregion


            /// <summary>
            /// These handler calls only set flags or forward ids to the controllable unit set;
            /// ProcessBattleFinished does not use the winner team id.
            /// </summary>
            void IUntrustedLogicHandler.PauseAllStrategies(bool isPause) { mSharedData.mPauseAllStrategies = isPause; }
            void IUntrustedLogicHandler.UpdateControlledUnitStates(ID<IEntity>[] controllableUnits) { mClientData.mControllableUnitSet.UpdateUnitStates(controllableUnits); }
            void IUntrustedLogicHandler.SetActiveUnit(int id) { mClientData.mControllableUnitSet.UpdateActiveUnit(id); }
            void IUntrustedLogicHandler.SetControlledUnit(int id) { mClientData.mControllableUnitSet.UpdateControlledUnit(id); }
            void IUntrustedLogicHandler.ProcessBattleFinished(int winnerTeamId) { mSharedData.mBattleFinished = true; }


            /// <summary>
            /// Reconciles local time with a server sync message. It logs interpolation lag when
            /// there is an active unit, then marks the client tick as confirmed and drops history
            /// up to it. The remaining unconfirmed tick durations are added to the server's logic
            /// time to give the new tick start. For example, a server logic time of 10.0 s with two
            /// unconfirmed 50 ms ticks gives a tick start of 10.1 s.
            /// </summary>
            void IUntrustedLogicHandler.AdjustTime(Shared.Battle.LogicMessages.SyncTimeMessage sync)
            {
                if (mClientData.mControllableUnitSet.ActiveUnit != null)
                {
                    var currentLag = mClientData.mControllableUnitSet.ActiveUnit.Interpolation.CurrentLag.MilliSeconds;
                    var targetLag = mClientData.mControllableUnitSet.ActiveUnit.Interpolation.TargetLag.MilliSeconds;
                    var nowTime = DateTime.UtcNow;
                    mMonitor1.Event("Interp.LAG", nowTime, currentLag);
                    mMonitor1.Event("Interp.TARGET", nowTime, targetLag);
                }

                mLastConfirmedTick = sync.ClientTickId;

                // Forgetting must come before summing, or ticks the server has already processed
                // would push the projected start too far ahead.
                mUnconfirmedTicks.ForgetTill(sync.ClientTickId);
                DeltaTime serverHistorySum = DeltaTime.Zero;
                foreach (var item in mUnconfirmedTicks.Enumerate())
                    serverHistorySum += item.Value.Data;
                // The count is published after forgetting, so it shows only the ticks still
                // waiting for confirmation.
                Provider.Dashboard.SetParam("Unconf.TICKS", mUnconfirmedTicks.Count);
                // Only the tick start moves; the tick length is carried over unchanged from the
                // current tick time.
                mSharedData.mTickTime = new Shared.TimeSpan(sync.ServerLogicTime + serverHistorySum, mSharedData.mTickTime.Length);
                mServerTime = sync.Time;

                mServerAnalyzer.OnReceiveFromServer(sync);

                // Marks the server's logic time on the dashboard timeline, with the slice ending
                // at the server time just received.
                var timeline = Provider.Dashboard.Event("BattleLogicTimelineEvent");
                timeline.TimeSliceEnd = (float)mServerTime.Seconds;
                timeline.AddEvent((float)sync.ServerLogicTime.Seconds);
            }


            #region p.1 transitive entity events

            /// <summary>
            /// Core component refreshes need nothing on the client and are ignored.
            /// </summary>
            void IEntityEventListener.RefreshComponent(IEntityCoreComponent component) { }
            /// <summary>
            /// Each forwarder casts the component to IComponent of its owner data type to reach the
            /// UntrustedOwner impl the listener expects; a component that lacks that interface
            /// makes the cast throw InvalidCastException.
            /// </summary>
            void IEntityEventListener.RefreshComponent(IAbilitySetComponent component) { mClientData.mClientEventListener.RefreshAbilitySet(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IDispatchProgressComponent component) { mClientData.mClientEventListener.RefreshDispatchProgress(((IComponent<IDispatchData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IRegularPositionComponent component) { mClientData.mClientEventListener.RefreshPosition(((IComponent<IEntityData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IDispatchPositionComponent component) { mClientData.mClientEventListener.RefreshPosition(((IComponent<IDispatchData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IUnitHealthComponent component) { mClientData.mClientEventListener.RefreshHealth(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IUnitSpeedComponent component) { mClientData.mClientEventListener.RefreshSpeed(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IUnitModelComponent component) { mClientData.mClientEventListener.RefreshModel(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IUnitAnimationStateComponent component) { mClientData.mClientEventListener.RefreshAnimationState(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IUnitParamSetComponent component) { mClientData.mClientEventListener.RefreshParamSet(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IUnitClassTypeComponent component) { mClientData.mClientEventListener.RefreshClassType(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            /// <summary>
            /// Aggro components are reported to the listener through RefreshTower.
            /// </summary>
            void IEntityEventListener.RefreshComponent(IAggroComponent component) { mClientData.mClientEventListener.RefreshTower(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IAutoattackAimComponent component) { mClientData.mClientEventListener.RefreshAutoAim(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }
            void IEntityEventListener.RefreshComponent(IUnitEquipmentComponent component) { mClientData.mClientEventListener.RefreshEquipment(((IComponent<IUnitData>)component).Owner.UntrustedOwner, component); }

            /// <summary>
            /// Forwards visual object changes in three steps: new objects are added, listed ones
            /// are removed, and then each active object flagged as changed is updated. A null list
            /// is skipped.
            /// </summary>
            void IEntityEventListener.RefreshComponent(IVisualObjectSetComponent component)
            {
                var unit = ((IComponent<IUnitData>)component).Owner.UntrustedOwner;
                if (component.ObjectsToAdd != null)
                    for (int i = 0; i < component.ObjectsToAdd.Count; ++i)
                        mClientData.mClientEventListener.AddFX(unit, component.ObjectsToAdd[i]);

                if (component.ObjectsToRemove != null)
                    for (int i = 0; i < component.ObjectsToRemove.Count; ++i)
                        mClientData.mClientEventListener.RemoveFX(unit, component.ObjectsToRemove[i]);

                if (component.ActiveObjects != null)
                    for (int i = 0; i < component.ActiveObjects.Count; ++i)
                    {
                        var data = component.ActiveObjects[i];
                        if (data.IsChanged)
                        {
                            mClientData.mClientEventListener.UpdateFX(unit, data);
                            // Clearing the flag after the update means each change is sent to the
                            // listener only once, not on every later refresh.
                            data.ClearChanged();
                        }
                    }
            }

            /// <summary>
            /// The parameter is the Common ping component interface, but its data is read through
            /// the Components interface of the same name, so the cast must succeed. The event is
            /// raised only when the component reports a ping and someone is subscribed.
            /// </summary>
            void IEntityEventListener.RefreshComponent(Shared.Battle.Common.IUnitPingComponent component)
            {
                var ping = (Shared.Battle.Components.IUnitPingComponent)component;
                if (ping.PingReceived && PingReceived != null)
                    PingReceived(ping.Time);
            }
            #endregion


            #region p.1 unit inforamation

            /// <summary>
            /// The informer calls pass this object as the world to the informer manager; update
            /// requests also pass mCommonCommands so they are queued as commands.
            /// </summary>
            void IUnitInformerManager.RegistrateInformer(ID<IEntity> unitId, Action<IUnitInformer> callback) { mUnitsInfoManager.RegistrateInformer(this, unitId, callback); }
            void IUnitInformerManager.ClearInformer(ID<IEntity> unitId, Action<IUnitInformer> callback) { mUnitsInfoManager.ClearInformer(unitId, callback, false); }
            void IUnitInformerManager.ClearInformer(ID<IEntity> unitId) { mUnitsInfoManager.ClearInformer(unitId, false); }
            void IUnitInformerManager.ClearAllInformers() { mUnitsInfoManager.Clear(); }
            void IUnitInformerManager.CallUpdateUnitData(ID<IEntity> unitId) { mUnitsInfoManager.CallUpdateUnitData(unitId, this, mCommonCommands); }
            void IUnitInformerManager.CallUpdateAllUnitData() { mUnitsInfoManager.CallUpdateAllUnitData(this, mCommonCommands); }
            void IUntrustedLogicHandler.UpdateUnitInformerData(ITrustedUnitInfoMessage message) { mUnitsInfoManager.UpdateInformer(this, message); }

            #endregion


            /// <summary>
            /// Both properties return this object seen through a narrower interface; World also
            /// returns Provider.
            /// </summary>
            public IUntrustedWorld Provider { get { return this; } }
            public IUnitInformerManager UnitsInformer { get { return this; } }


            #region debug
            /// <summary>
            /// Adds up network ping, server prepare, server process and client prepare times into
            /// one lag figure; for example 40 + 5 + 10 + 3 ms logs 58 ms as Logic.LAG. Each part is
            /// also logged on the second monitor.
            /// </summary>
            private void OnTickProcessEventDbg(ServerPerfAnalyzer.UnconfirmedTickInfo tickInfo, System.TimeSpan pingWithPhoton, System.TimeSpan serverPrepareTime, System.TimeSpan serverProcessTime, System.TimeSpan clientPrepareTime)
            {
                var nowTime = tickInfo.SendTime;
                var sum = pingWithPhoton.TotalMilliseconds + serverPrepareTime.TotalMilliseconds + serverProcessTime.TotalMilliseconds + clientPrepareTime.TotalMilliseconds;
                mMonitor1.Event("Logic.LAG", nowTime, sum);
                mMonitor2.Event("ping", nowTime, pingWithPhoton.TotalMilliseconds);
                mMonitor2.Event("server-prepare", nowTime, serverPrepareTime.TotalMilliseconds);
                mMonitor2.Event("server-tick", nowTime, serverProcessTime.TotalMilliseconds);
                mMonitor2.Event("client-prepare", nowTime, clientPrepareTime.TotalMilliseconds);
            }
            #endregion


            /// <summary>
            /// Drops ping subscribers and informers, empties dispatches and then units, closes the
            /// transport, and disposes both monitors.
            /// </summary>
            public override void Destroy()
            {
                PingReceived = null;
                mUnitsInfoManager.Clear();
                mClientData.mDispatches.ClearAll();
                mClientData.mUnits.ClearAll();
                mTransport.Close();
                mMonitor1.Dispose();
                mMonitor2.Dispose();
            }

            public override IWorldView World { get { return Provider; } }


            private void OnAddUnit(IUnitData unit) { unit.SetComponentEventListener(this); }
            private void OnAddDispatch(IDispatchData dispatch) { dispatch.SetComponentEventListener(this); }
            private void OnBeforeRemoveUnit(IUnitData unit) { unit.SetComponentEventListener(VoidEntityEventListener.Instance); }
            private void OnBeforeRemoveDispatch(IDispatchData dispatch) { dispatch.SetComponentEventListener(VoidEntityEventListener.Instance); }
            /// <summary>
            /// This subscription is undone in OnBeforeRemoveUnitImpl, so removed units no longer
            /// change the input handler.
            /// </summary>
            private void OnAddUnitImpl(IUnitImpl unit) { unit.Strategies.ActiveStrategyChanged += OnActiveStrategyChanged; }
            private void OnAddDispatchImpl(IDispatchImpl dispatch) { }

            /// <summary>
            /// Unhooks strategy changes and tells the listener to remove each active visual effect,
            /// then tells it to remove the unit itself, so its effects are gone before the unit is.
            /// </summary>
            private void OnBeforeRemoveUnitImpl(IUnitImpl unit)
            {
                unit.Strategies.ActiveStrategyChanged -= OnActiveStrategyChanged;

                foreach (var item in ((IBaseUnitImpl)unit).VisualObjectsComponent.ActiveObjects)
                    mClientData.mClientEventListener.RemoveFX(unit, item.Id);

                mClientData.mClientEventListener.RemoveUnit(unit.Id);
            }

            private void OnBeforeRemoveDispatchImpl(IDispatchImpl dispatch) { mClientData.mClientEventListener.RemoveDispatch(dispatch.Id); }

            /// <summary>
            /// A strategy with an input handler makes this unit the controlled one and publishes
            /// its handler. If the strategy has no handler and this unit was the controlled one,
            /// the listener gets null so input stops. Changes on any other unit without a handler
            /// are ignored.
            /// </summary>
            private void OnActiveStrategyChanged(IUnitImpl unit)
            {
                if (unit.Strategies.InputHandler != null)
                {
                    mCurrentlyControlledUnit = unit;
                    mClientData.mClientEventListener.UpdateUserInputHandler(unit.Strategies.InputHandler);
                }
                else if (ReferenceEquals(mCurrentlyControlledUnit, unit))
                {
                    mClientData.mClientEventListener.UpdateUserInputHandler(null);
                }
            }
        }
    }
}
