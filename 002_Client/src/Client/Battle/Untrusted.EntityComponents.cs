/*
 * Client-side battle entities use these components to turn server updates into interpolated motion
 * and, for the local hero, predicted motion. Each update arrives as a full, empty or void payload,
 * is wrapped in a chunk by ServerMessageApplierComponent, and is appended to a ChunkInterpolator.
 * Each frame, PrepareInterpolation moves that interpolator's cursor forward. UnitImpl turns on
 * prediction only for a hero of the world's own role on a non-shared transport. In that case a
 * PredictionAccumulator feeds the position provider and is reset whenever the interpolator drops
 * its temporary chain. Components come from ObjectWeekPool through Construct then Init, are
 * released in Destroy, and undo their event subscriptions in DeInit.
 */
using System;
using System.Diagnostics;
using Geom2d;
using Shared;
using Shared.Battle;
using static Shared.Battle.Common;
using Shared.Battle.LogicMessages;
using Shared.Pool;
using TimeSpan = Shared.TimeSpan;

namespace Client.Battle
{
    public partial class Untrusted
        : Shared.Battle.Common
    {
        #region EntityDomainImpl

        protected partial class EntityDomainImpl
            : EntityDomain
        {
            #region PredictionComponent

            protected sealed partial class PredictionComponent
                : BaseComponent<UnitData>, IPredictionTarget
            {
                #region CommandQueueSniffer

                private partial class CommandQueueSniffer
                    : ICommandQueueWriter<IUntrustedCommand>
                {
                    /// <summary>
                    /// Points the sniffer at a new destination writer and clears the move-command
                    /// flag. It returns itself so the caller can pass the sniffer wherever dst
                    /// would have gone.
                    /// </summary>
                    public ICommandQueueWriter<IUntrustedCommand> Prepare(ICommandQueueWriter<IUntrustedCommand> dst)
                    {
                        mDst = dst;
                        mFoundMoveCmd = false;
                        return this;
                    }

                    /// <summary>
                    /// Gives the flag's value as it stands since the last Prepare.
                    /// </summary>
                    public bool MoveCommandIsPresent
                    {
                        get { return mFoundMoveCmd; }
                    }
                }

                #endregion
            }

            #endregion

            #region ServerMessageApplierComponent

            /// <summary>
            /// Subscribes to the component manager's OnReceiveData and wraps every payload in a
            /// chunk appended to the interpolator. The payload's effect is deferred until something
            /// calls Apply on the chunk.
            /// </summary>
            protected sealed class ServerMessageApplierComponent
                : BaseComponent<EntityData>
            {
                #region Chunk

                /// <summary>
                /// Common base for the three chunk kinds. Length is the stretch of time the chunk
                /// covers and is fixed at construction.
                /// </summary>
                private abstract class Chunk
                    : IChunk
                {
                    protected Chunk(DeltaTime length)
                    {
                        Length = length;
                    }

                    /// <summary>
                    /// The private setter is only used by the constructor, so a chunk's length
                    /// never changes afterwards.
                    /// </summary>
                    public DeltaTime Length { get; private set; }

                    public abstract bool HasData { get; }

                    public abstract bool NoInterpolation { get; }

                    public abstract void Apply();
                }

                #endregion

                #region FullChunk

                /// <summary>
                /// Carries serialized component data and is the only chunk kind that holds on to
                /// the received buffer.
                /// </summary>
                private class FullChunk
                    : Chunk
                {
                    /// <summary>
                    /// This is the buffer that ReceiveData passed in after calling AddRef on it.
                    /// </summary>
                    private readonly ByteArray mData;
                    private readonly IChangeableComponentManagerEx mComponentManager;

                    public FullChunk(DeltaTime length, ByteArray data, IChangeableComponentManagerEx componentManager)
                        : base(length)
                    {
                        mData = data;
                        mComponentManager = componentManager;
                    }

                    public override bool HasData
                    {
                        get { return true; }
                    }

                    public override bool NoInterpolation
                    {
                        get { return false; }
                    }

                    /// <summary>
                    /// The order matters. Deserializing marks components as changed, processing
                    /// then handles those changes, and clearing keeps them from being handled again
                    /// with the next chunk.
                    /// </summary>
                    public override void Apply()
                    {
                        mComponentManager.DeserializeChunk(mData);
                        mComponentManager.ProcessChangedComponents();
                        mComponentManager.ClearChangedComponents();
                    }

                    public override string ToString()
                    {
                        return "FullChunk" + Length;
                    }
                }

                #endregion

                #region EmptyChunk

                /// <summary>
                /// Has no component data, yet still reports HasData as true. It is the only kind
                /// that reports NoInterpolation as true, and applying it only finalizes the
                /// position component's current chunk.
                /// </summary>
                private class EmptyChunk
                    : Chunk
                {
                    private readonly IPositionComponent mPosition;

                    public EmptyChunk(DeltaTime length, IPositionComponent position)
                        : base(length)
                    {
                        mPosition = position;
                    }

                    public override bool HasData
                    {
                        get { return true; }
                    }

                    /// <summary>
                    /// True means consumers should not interpolate across this chunk.
                    /// </summary>
                    public override bool NoInterpolation
                    {
                        get { return true; }
                    }

                    /// <summary>
                    /// Touches only the position component; no other component state is read or
                    /// changed.
                    /// </summary>
                    public override void Apply()
                    {
                        mPosition.FinalizeChunk();
                    }

                    public override string ToString()
                    {
                        return "EmptyChunk" + Length;
                    }
                }

                #endregion

                #region VoidChunk

                /// <summary>
                /// A time-only placeholder that applies nothing. HasData is true only for the
                /// newest VoidChunk created with the same Controller.
                /// </summary>
                private class VoidChunk
                    : Chunk
                {
                    #region Controller

                    /// <summary>
                    /// A counter shared by all void chunks of one applier. Every VoidChunk
                    /// constructor bumps it, so it always holds the id of the newest one.
                    /// </summary>
                    public class Controller
                    {
                        public int ActiveChunkId { get; private set; }

                        /// <summary>
                        /// Pre-increments and returns the new value, so the first chunk gets id 1.
                        /// Example: chunk A takes 1 and chunk B then takes 2. After that
                        /// ActiveChunkId is 2, so A.HasData is false and B.HasData is true.
                        /// </summary>
                        public int AckChunkId()
                        {
                            return ++ActiveChunkId;
                        }
                    }

                    #endregion

                    private readonly int mChunkId;
                    private readonly Controller mController;

                    public VoidChunk(DeltaTime length, Controller controller)
                        : base(length)
                    {
                        // Because the id is taken here, building any later VoidChunk with the same
                        // controller switches this chunk's HasData to false.
                        mChunkId = controller.AckChunkId();
                        mController = controller;
                    }

                    public override bool HasData
                    {
                        // Compared on every read, so the answer can change after the chunk has
                        // already been queued.
                        get { return mController.ActiveChunkId == mChunkId; }
                    }

                    public override bool NoInterpolation
                    {
                        get { return false; }
                    }

                    /// <summary>
                    /// Intentionally empty. The chunk only occupies Length on the timeline.
                    /// </summary>
                    public override void Apply()
                    {
                    }

                    public override string ToString()
                    {
                        return "VoidChunk(" + HasData + ")" + Length;
                    }
                }

                #endregion

                private IChunkInterpolator mChunkInterpolator;
                private IChangeableComponentManagerEx mComponentManager;
                private IPositionComponent mPositionComponent;

                /// <summary>
                /// Created once per instance and not reset in DeInit, so ids keep rising across
                /// pool reuse. That is harmless because HasData only checks equality with the
                /// newest id.
                /// </summary>
                private readonly VoidChunk.Controller mController = new VoidChunk.Controller();

                public ServerMessageApplierComponent()
                {   
                }

                /// <summary>
                /// Instances are taken from ObjectWeekPool, so Init must do all per-use setup and
                /// DeInit must undo it.
                /// </summary>
                public static ServerMessageApplierComponent Construct(EntityData owner, 
                    IChunkInterpolator interpolator, IChangeableComponentManagerEx componentManager, IPositionComponent position)
                {
                    var instance = ObjectWeekPool<ServerMessageApplierComponent>.Allocate();
                    instance.Init(owner, interpolator, componentManager, position);
                    return instance;
                }

                /// <summary>
                /// The interpolator, component manager and position component given here are the
                /// same objects that the chunks built in ReceiveData will use.
                /// </summary>
                private void Init(EntityData owner, IChunkInterpolator interpolator, IChangeableComponentManagerEx componentManager, IPositionComponent position)
                {
                    base.Init(owner);
                    mChunkInterpolator = interpolator;
                    mComponentManager = componentManager;
                    mPositionComponent = position;
                    // The handler is attached here and detached again in DeInit.
                    mComponentManager.OnReceiveData += ReceiveData;
                }

                /// <summary>
                /// The handler is removed before mComponentManager is nulled. Reversing these two
                /// lines would make the unsubscribe dereference null.
                /// </summary>
                protected override void DeInit()
                {
                    mComponentManager.OnReceiveData -= ReceiveData;
                    mChunkInterpolator = null;
                    mComponentManager = null;
                    mPositionComponent = null;
                    base.DeInit();
                }

                /// <summary>
                /// Picks the chunk kind from the update mode. Whatever the kind, the chunk goes to
                /// the same interpolator.
                /// </summary>
                private void ReceiveData(EntityUpdateMessage.UpdateMode updateMode, DeltaTime chunkLength, ByteArray data)
                {
                    IChunk chunk = null;
                    switch (updateMode)
                    {
                        case EntityUpdateMessage.UpdateMode.Full:
                            // Only the full chunk keeps the payload, so this is the only branch
                            // that calls AddRef before storing it.
                            chunk = new FullChunk(chunkLength, data.AddRef(), mComponentManager);
                            break;
                        case EntityUpdateMessage.UpdateMode.Empty:
                            chunk = new EmptyChunk(chunkLength, mPositionComponent);
                            break;
                        case EntityUpdateMessage.UpdateMode.Void:
                            mComponentManager.ProcessChangedComponents(); // hack about commands. if the chunk is empty, the commands will never be processed
                            mComponentManager.ClearChangedComponents();
                            // Creating this chunk makes every earlier void chunk from this applier
                            // report HasData as false.
                            chunk = new VoidChunk(chunkLength, mController);
                            break;
                    }
                    // Every chunk from this handler is marked as a server position. Units and
                    // dispatches build their own interpolator, so this feeds only the owner's
                    // interpolator.
                    mChunkInterpolator.Append(chunk, isServerPosition: true);
                }
            }

            #endregion

            #region UntrustedEntityTimeComponent

            /// <summary>
            /// Tracks how far local time has run ahead of the core entity time. The latest step is
            /// held separately from the total of the earlier steps.
            /// </summary>
            protected sealed class UntrustedEntityTimeComponent
                : BaseComponent<EntityData>, IUntrustedEntityTimeComponent
            {
                private EntityTimeComponent mCore;
                private DeltaTime mTimeAdvance;
                /// <summary>
                /// mTimeAdvance is the sum of all steps before the current one. mCurrentAdvance is
                /// the latest step alone.
                /// </summary>
                private DeltaTime mCurrentAdvance;

                public UntrustedEntityTimeComponent()
                {   
                }

                public static UntrustedEntityTimeComponent Construct(EntityTimeComponent core)
                {
                    var instance = ObjectWeekPool<UntrustedEntityTimeComponent>.Allocate();
                    instance.Init(core);
                    return instance;
                }

                private void Init(EntityTimeComponent core)
                {
                    base.Init(core.Owner);
                    mCore = core;
                }


                /// <summary>
                /// Zeroing both advances means a pooled instance starts with no carried-over lead.
                /// </summary>
                protected override void DeInit()
                {
                    mCurrentAdvance = DeltaTime.Zero;
                    mTimeAdvance = DeltaTime.Zero;
                    mCore = null;
                    base.DeInit();
                }


                /// <summary>
                /// The previous step is folded into the total before the new step replaces it.
                /// Example: Advance(10) then Advance(20) gives a total of 10 and a current of 20. A
                /// further Advance(5) gives a total of 30 and a current of 5.
                /// </summary>
                public void Advance(DeltaTime dTime)
                {
                    mTimeAdvance += mCurrentAdvance;
                    mCurrentAdvance = dTime;
                }

                /// <summary>
                /// Drops all lead, so the idle period starts back at core time with zero length.
                /// UnitImpl calls this when the temporary chain is dropped.
                /// </summary>
                public void ResetAdvance()
                {
                    mTimeAdvance = DeltaTime.Zero;
                    mCurrentAdvance = DeltaTime.Zero;
                }

                /// <summary>
                /// Built from core time plus the folded total, with the latest step as the second
                /// argument. With the example above, that is core time plus 30, and 5.
                /// </summary>
                public TimeSpan CurrentIdlePeriod
                {
                    get { return new TimeSpan(mCore.Time + mTimeAdvance, mCurrentAdvance); }
                }
            }

            #endregion

            #region UntrustedStrategyComponent

            /// <summary>
            /// Decides whether a unit is driven by local human input and runs that strategy each
            /// tick.
            /// </summary>
            protected sealed class UntrustedStrategyComponent
                : BaseStrategyComponent<Untrusted.Strategy>,
                IUntrustedStrategyComponent
            {
                private IUnitImpl mOwner;
                private IUntrustedWorld mWorld;

                private HumanInput mHumanInput;


                public UntrustedStrategyComponent()
                {   
                }

                public static UntrustedStrategyComponent Construct(UnitImpl owner, UnitControlComponent unitController, IUntrustedWorld world)
                {
                    var instance = ObjectWeekPool<UntrustedStrategyComponent>.Allocate();
                    instance.Init(owner, unitController, world);
                    return instance;
                }

                /// <summary>
                /// Registers OnControllerUpdated with the unit controller and subscribes to
                /// ability-set changes. DeInit removes the ability-set subscription.
                /// </summary>
                private void Init(UnitImpl owner, UnitControlComponent unitController, IUntrustedWorld world)
                {
                    base.Init(owner.Data, owner);
                    unitController.SetOnChangeCallback(OnControllerUpdated);
                    mOwner = owner;
                    mWorld = world;
                    mOwner.AbilitiesComponent.OnAbilitySetChanged += this.OnAbilitySetChanged;
                }

                protected override void DeInit()
                {
                    mOwner.AbilitiesComponent.OnAbilitySetChanged -= this.OnAbilitySetChanged;
                    mOwner = null;
                    mWorld = null;
                    mHumanInput = null;
                    ActiveStrategyChanged = null;
                    base.DeInit();
                }

                /// <summary>
                /// Drops both the cached HumanInput and the active strategy. A later controller
                /// update would then build a fresh HumanInput.
                /// </summary>
                public void Free()
                {
                    mHumanInput = null;
                    Strategy = null;
                }

                /// <summary>
                /// Created lazily and then reused. Switching control away and back restores the
                /// same instance, which keeps the strategy reference stable.
                /// </summary>
                private HumanInput InitHumanInput()
                {
                    if (mHumanInput == null)
                    {
                    	mHumanInput = new HumanInput(mWorld.Role, mWorld);
                    }

                    return mHumanInput;
                }

                /// <summary>
                /// The strategy is HumanInput only when the controller is Local and the owner's
                /// role equals the world's role. Any other case yields null, which clears the
                /// strategy.
                /// </summary>
                private void OnControllerUpdated(IUnitControlComponent unitController)
                {
                    Untrusted.Strategy strategy = null;
                    if (unitController.ControlledBy == WorldType.Local && mOwner.Role == mWorld.Role)
                    {
                        strategy = InitHumanInput();
                    }
                    // The event fires only when the reference actually changes. Repeated updates
                    // under the same local control return the same cached HumanInput and raise
                    // nothing.
                    if (strategy != Strategy)
                    {
                        Strategy = strategy;
                        if (ActiveStrategyChanged != null)
                        {
                            ActiveStrategyChanged(mOwner);
                        }
                    }
                }

                /// <summary>
                /// OnNewTick runs even while paused. ProcessStep and the true result happen only
                /// when unpaused, so both "no strategy" and "paused" return false.
                /// </summary>
                public bool Tick(bool paused, ICommandQueueWriter<IUntrustedCommand> cmdSet)
                {
                    if (Strategy != null)
                    {
                        Strategy.OnNewTick(mWorld);
                        if(!paused)
                        {
                            Strategy.ProcessStep(mWorld, cmdSet);
                            return true;
                        }
                    }
                    return false;
                }

                /// <summary>
                /// Null when there is no strategy or when the strategy does not implement
                /// IUserInputHandler.
                /// </summary>
                public IUserInputHandler InputHandler
                {
                    get { return Strategy as IUserInputHandler; }
                }

                public event Action<IUnitImpl> ActiveStrategyChanged;

                public bool HasStrategy
                {
                    get { return Strategy != null; }
                }
            }

            #endregion

            #region DispatchImpl

            /// <summary>
            /// Client-side dispatch entity. It uses a trivial interpolator on a shared transport
            /// and a buffered one otherwise, and it can hold back registration with the event
            /// listener for a construction delay.
            /// </summary>
            protected sealed class DispatchImpl
                : EntityDomain.DispatchWrapper,
                Shared.Battle.IDispatch,
                IDispatchImpl
            {
                private readonly ChunkInterpolator mChunkInterpolator;

                private readonly InterpolatorComponent mInterpolatorComponent;
                private readonly ServerMessageApplierComponent mMessageApplier;
                private readonly InterpolatedPositionProvider mInterpolatedPositionProvider;

                private IBattleEventListener mBattleEventListener;
		        private DeltaTime mPreConstructTime;

                public DispatchImpl(DispatchData baseDispatch, IUntrustedWorld world)
                    : base(baseDispatch)
                {
                    // The back-reference is set before any component is built from Data.
                    baseDispatch.UntrustedOwner = this;

                    // The interpolator choice depends only on the transport, unlike units, which
                    // also consider role and class.
                    Interpolators.IInterpolator interpolator = world.IsSharedTransport 
                        ? Interpolators.ConstructTrivialInterpolator()
                        : Interpolators.ConstructBufferedInterpolator(world.Dashboard);

                    // Starts the chunk timeline at the world's server time, whereas units start
                    // from their own TimeComponent time.
                    mChunkInterpolator = new ChunkInterpolator(interpolator, world.ServerTime);

                    // Both components receive the same ChunkInterpolator, so the chunks the
                    // applier appends are the ones the interpolator component was built on.
                    mInterpolatorComponent = InterpolatorComponent.Construct(Data, mChunkInterpolator);
                    mMessageApplier = ServerMessageApplierComponent.Construct(Data, mChunkInterpolator,
                        Data.ChangeableComponents, PositionComponent);

                    mInterpolatedPositionProvider = new InterpolatedPositionProvider(Data.TimeComponent, Data.PositionComponent, mInterpolatorComponent);

                    OnCreated();
                }

                /// <summary>
                /// A delay of more than 25 ms stores the listener and the countdown, and
                /// registration happens later in PrepareInterpolation. A delay of exactly 25 ms or
                /// less registers immediately and clears the stored listener.
                /// </summary>
                void IDispatchImpl.Prepare(IBattleEventListener eventListener, DeltaTime constructionDelay)
		        {
		            // Example: with a delay of 100 ms and 40 ms frames, the countdown goes 60, 20,
		            // then -20. The dispatch is added on the third frame.
		            if (constructionDelay > DeltaTime.FromMiliseconds(25))
		            {
					     mBattleEventListener = eventListener;
					     mPreConstructTime = constructionDelay;
		            } 
                    else
                    {
                        mBattleEventListener = null;
					     eventListener.AddDispatch(this);
                    }
		        }

                /// <summary>
                /// While registration is pending, the cursor is not advanced, so interpolation
                /// stands still until the dispatch is added.
                /// </summary>
                void IDispatchImpl.PrepareInterpolation(DeltaTime dTime)
		        {
					if (mBattleEventListener != null)
					{
						mPreConstructTime -= dTime;
						// The comparison is strict, so a countdown that lands on exactly zero
						// waits one more frame.
						if (mPreConstructTime < DeltaTime.Zero)
						{
							mBattleEventListener.AddDispatch(this);
							mBattleEventListener = null;
						}
					}
					// This is checked after the countdown, so the cursor already advances on the
					// frame the dispatch is registered.
					if (mBattleEventListener == null)
					{
						mChunkInterpolator.AdvanceCursor(dTime);
					}
				}

                public override WorldType InWorld
                {
                    get { return WorldType.Local; }
                }

                /// <summary>
                /// Releases the applier first, whose DeInit unhooks it from ChangeableComponents,
                /// then the interpolator component.
                /// </summary>
                public override void Destroy()
                {
                    mMessageApplier.Release();
                    mInterpolatorComponent.Release();
                }

                public override IInterpolatedPosition Interpolation
                {
                    get { return mInterpolatedPositionProvider; }
                }

                public override float Progress
                {
                    get { return Data.ProgressComponent.GetProgress(mInterpolatorComponent.NormalizedTime); }
                }

                /// <summary>
                /// Progress change per chunk divided by chunk length in seconds gives progress per
                /// second. Example: a delta of 0.1 over a 0.2 s chunk gives 0.5 per second.
                /// </summary>
                public override float ProgressSpeed
                {
                    get { return Data.ProgressComponent.ProgressDelta / (float)mInterpolatorComponent.ChunkLength.Seconds; }
                }

                public override bool IsReadyToDestroy
                {
                    get { return Data.CoreComponent.IsReadyForDestroy; }
                }
            }

            #endregion

            #region UnitRepository

            /// <summary>
            /// Adds IUnit-typed enumeration, events and construction on top of the generic
            /// repository. Each base UnitData is wrapped in a UnitImpl bound to the world.
            /// </summary>
            protected class UnitRepository
                : EntityRepository<Shared.Battle.IUnit, IUnitData, UnitData, IUnitImpl>,
                Shared.Battle.Common.IEntityRepository,
                IUnitRepository,
                IEntityEnumerator<IUnitImpl>,
                IEntityEnumerator<Shared.Battle.IUnit>
            {
                private readonly IUntrustedWorld mWorld;

                public UnitRepository(IUntrustedWorld world, EntityRepositorySource<IUnitData, UnitData> baseRepository)
                    : base(baseRepository)
                {
                    mWorld = world;
                }

                /// <summary>
                /// A new ListEnumerable over mEntities is made on every read.
                /// </summary>
                ListEnumerable<IUnit> IEntityEnumerator<IUnit>.All       
                { 
                    get { return new ListEnumerable<IUnit>(mEntities); }
                }

                IUnit IEntityEnumerator<IUnit>.Find(ID<Shared.Battle.IEntity> id)
                {
                    return Find(id);
                }

                public IUnitImpl Construct(ID<Shared.Battle.IEntity> id)
                {
                    return DoConstruct(id);
                }

                protected override UnitData ConstructBaseEntity(ID<Shared.Battle.IEntity> id)
		        {
					return null;
		        }

		        /// <summary>
		        /// Every unit built here receives this repository's world, which decides its
		        /// interpolator and prediction setup.
		        /// </summary>
		        protected override IUnitImpl ConstructEntityImpl(UnitData baseEntity)
                {
                    return new UnitImpl(baseEntity, mWorld);
                }


                public IEntityEnumerator<IUnit> Interfaces
                {
                    get { return this; }
                }

                /// <summary>
                /// The interface events forward straight to the base events, so subscribing through
                /// either one reaches the same handlers.
                /// </summary>
                event Action<IUnitImpl> IUnitRepository.OnAdded
                {
                    add { base.OnAdded += value; }
                    remove { base.OnAdded -= value; }
                }

                event Action<IUnitImpl> IUnitRepository.OnBeforeRemove
                {
                    add { base.OnBeforeRemove += value; }
                    remove { base.OnBeforeRemove -= value; }
                }
            }

            #endregion

            #region DispatchRepository

            /// <summary>
            /// Same structure as UnitRepository, but for dispatches, which it wraps in
            /// DispatchImpl.
            /// </summary>
            protected class DispatchRepository
                : EntityRepository<Shared.Battle.IDispatch, IDispatchData, DispatchData, IDispatchImpl>,
                Shared.Battle.Common.IEntityRepository,
                IDispatchRepository,
                IEntityEnumerator<IDispatchImpl>,
                IEntityEnumerator<Shared.Battle.IDispatch>
            {
                private readonly IUntrustedWorld mWorld;

                public DispatchRepository(IUntrustedWorld world, EntityRepositorySource<IDispatchData, DispatchData> baseRepository)
                    : base(baseRepository)
                {
                    mWorld = world;
                }

                ListEnumerable<IDispatch> IEntityEnumerator<IDispatch>.All
                {
                    get { return new ListEnumerable<IDispatch>(mEntities); }
                }

                IDispatch IEntityEnumerator<IDispatch>.Find(ID<Shared.Battle.IEntity> id)
                {
                    return Find(id);
                }

                public IDispatchImpl Construct(ID<Shared.Battle.IEntity> id)
                {
                    return DoConstruct(id);
                }

                protected override DispatchData ConstructBaseEntity(ID<Shared.Battle.IEntity> id)
                {
                    return null;
                }

                /// <summary>
                /// DispatchImpl's constructor sets the back-reference on the base data and builds
                /// its components.
                /// </summary>
                protected override IDispatchImpl ConstructEntityImpl(DispatchData baseEntity)
                {
                    return new DispatchImpl(baseEntity, mWorld);
                }


                public IEntityEnumerator<IDispatch> Interfaces
                {
                    get { return this; }
                }

                event Action<IDispatchImpl> IDispatchRepository.OnAdded
                {
                    add { base.OnAdded += value; }
                    remove { base.OnAdded -= value; }
                }

                event Action<IDispatchImpl> IDispatchRepository.OnBeforeRemove
                {
                    add { base.OnBeforeRemove += value; }
                    remove { base.OnBeforeRemove -= value; }
                }
            }

            #endregion

            #region UnitImpl

            /// <summary>
            /// Client-side unit. It chooses an interpolator and whether prediction is enabled,
            /// builds its pooled components in dependency order, and with prediction hooks events
            /// that keep animation, movement cache and prediction consistent with server moves.
            /// </summary>
            protected sealed class UnitImpl
                : EntityDomain.UnitWrapper,
                IUnitImpl
            {
                private readonly ChunkInterpolator mChunkInterpolator;

                private readonly UntrustedEntityTimeComponent mUntrustedTimeComponent;
                private readonly InterpolatorComponent mInterpolatorComponent;
                private readonly ServerMessageApplierComponent mMessageApplier;
                private readonly UntrustedStrategyComponent mStrategies;

                private readonly PredictionComponent mPrediction;
                private readonly PredictionAccumulator mPredictionAccumulator;

                private readonly IInterpolatedPosition mInterpolatedPositionProvider;

                private readonly IUntrustedWorld mWorld;

                private bool? mHasMovement;

                public UnitImpl(UnitData baseUnit, IUntrustedWorld world)
                    : base(baseUnit)
                {
                    baseUnit.UntrustedOwner = this;

                    // The size argument is ignored; the collision body refreshes from the whole
                    // model component.
                    Data.ModelComponent.SizeChanged += size => Data.CollisionBody.RefreshUnitModel(Data.ModelComponent);

                    // Prediction needs all three of these: a non-shared transport, the unit's role
                    // equal to the world's role, and a class that matches Hero.
                    var predictionEnabled = false;
                    var initialMove = Data.TimeComponent.Time;
                    Interpolators.IInterpolator interpolator;
	                if (world.IsSharedTransport)
	                {
	                	interpolator = Interpolators.ConstructTrivialInterpolator();
	                }
	                else
	                {
						if (world.Role == Data.Role)
						{
							if (ClassType.Matches(UnitClassType.Hero))
							{
								predictionEnabled = true;
							}
						}
	                	interpolator = Interpolators.ConstructBufferedInterpolator(world.Dashboard);
	                }

                    // The chunk timeline starts at the unit's current entity time.
                    mChunkInterpolator = new ChunkInterpolator(interpolator, initialMove, world);

                    // The time component and strategies are built before the prediction component
                    // because the prediction component is constructed with them.
                    mUntrustedTimeComponent = UntrustedEntityTimeComponent.Construct(Data.TimeComponent);
                    mInterpolatorComponent = InterpolatorComponent.Construct(Data, mChunkInterpolator);
                    mMessageApplier = ServerMessageApplierComponent.Construct(Data, mChunkInterpolator,
                        Data.ChangeableComponents, PositionComponent);
                    mStrategies = UntrustedStrategyComponent.Construct(this, Data.ControlComponent, world);

                    // With prediction, the accumulator is passed to the position provider in place
                    // of the position component. The else branch uses the plain position
                    // component.
                    if (predictionEnabled)
                    {
                        mPredictionAccumulator = new PredictionAccumulator(Data.PositionComponent,
                            mChunkInterpolator, Data.UnitParams, world.MaxPredictionError, world.Dashboard);

                        mPrediction = PredictionComponent.ConstrucWithPrediction(Data, mStrategies, mUntrustedTimeComponent, mChunkInterpolator, mPredictionAccumulator, world);
                        mInterpolatedPositionProvider = new InterpolatedPositionProviderWithPrediction(Data.TimeComponent, 
                            mPredictionAccumulator, mInterpolatorComponent); 
                    }
                    else
                    {
                        mPrediction = PredictionComponent.ConstructWithoutPrediction(Data, mStrategies, mUntrustedTimeComponent, world);
                        mInterpolatedPositionProvider = new InterpolatedPositionProvider(Data.TimeComponent, Data.PositionComponent, mInterpolatorComponent);
                    }

                    // Assigned before the handlers below are attached; the PositionChanged handler
                    // reads mWorld when it runs.
                    mWorld = world;
                    Data.HealthComponent.OnDieRevive += OnDieRevive;

                    if (mPredictionAccumulator != null)
                    {
                        // Dropping the temporary chain discards both the time lead and the
                        // accumulated prediction together, so the two stay in step.
                        mChunkInterpolator.DropTemporaryChainEffect +=
                            () =>
                            {
                                mUntrustedTimeComponent.ResetAdvance();
                                mPredictionAccumulator.ResetPrediction();
                            };
                        var animationStateComponent = Data.AnimationStateComponent;
                        var speedComponent = Data.SpeedComponent;
                        // mHasMovement stays null until the first PrepareInterpolation. Until then
                        // this handler leaves the animation state alone.
                        Data.AnimationStateComponent.OnBeforeProcessChangeFlag +=
                            () =>
                            {
                                if (mHasMovement != null)
                                {
                                    if (mHasMovement.Value)
                                    {
                                        animationStateComponent.TrySetRun(speedComponent.SpeedUp);
                                    }
                                    else
                                    {
                                        animationStateComponent.TrySetIdle();
                                    }
                                }
                            };
                        // Each position change is copied into the movement cache, when the body
                        // has a valid id, and reported to the accumulator with the current chunk
                        // path and external move percentage.
                        Data.PositionComponent.PositionChanged +=
							pos =>
                            {
                                // An invalid cache id skips only the cache update; the accumulator
                                // is still informed.
                                var cacheId = Data.CollisionBody.CollisionCacheId;
                                if(cacheId.IsValid)
                                {
                                    mWorld.Movement.SetPosition(cacheId, pos);
                                }
                                var pc = Data.PositionComponent;
                                mPredictionAccumulator.InformAboutPersistentMove(pc.ChunkPath, pc.ExternalMovePercentage);
                            };
                    }

                    this.OnCreated();
                }

                public override WorldType InWorld
                {
                    get { return WorldType.Local; }
                }

                /// <summary>
                /// Position and Direction each query the provider separately. GetPositionDirection
                /// gets both values in one call.
                /// </summary>
                public override Vector Position
                {
                    get
                    {
                        Vector pos;
                        Rotation dir;
                        mInterpolatedPositionProvider.GetUncorrectedPosition(out pos, out dir);
                        return pos;
                    }
                }

                public override Rotation Direction
                {
                    get
                    {
                        Vector pos;
                        Rotation dir;
                        mInterpolatedPositionProvider.GetUncorrectedPosition(out pos, out dir);
                        return dir;
                    }
                }

                /// <summary>
                /// Returns the uncorrected pair.
                /// </summary>
                public override void GetPositionDirection(out Vector position, out Rotation direction)
                {
                    mInterpolatedPositionProvider.GetUncorrectedPosition(out position, out direction);
                }

                /// <summary>
                /// Prediction is released first because it was constructed with the strategies and
                /// the time component, which are released after it.
                /// </summary>
                public override void Destroy()
                {
                    mPrediction.Release();
                    mStrategies.Release();
                    mMessageApplier.Release();
                    mInterpolatorComponent.Release();
                    mUntrustedTimeComponent.Release();
                }

                /// <summary>
                /// On revive, the accumulated prediction error is also cleared when prediction is
                /// enabled. On death, only the strategies are notified.
                /// </summary>
                private void OnDieRevive(bool isAlive)
                {
                    if (mStrategies != null)
                    {
                        if (isAlive)
                        {
                            mStrategies.OnRevive();

                            if (mPredictionAccumulator != null)
                            {
                                mPredictionAccumulator.ResetPredictionError();
                            }
                        }
                        else
                        {
                            mStrategies.OnDie();
                        }
                    }
                }

                public override TimeSpan CurrentIdlePeriod
                {
                    get { return mUntrustedTimeComponent.CurrentIdlePeriod; }
                }

                public override IInterpolatedPosition Interpolation
                {
                    get { return mInterpolatedPositionProvider; }
                }

                /// <summary>
                /// Advances the timeline, then samples HasMovement for the animation handler hooked
                /// in the constructor.
                /// </summary>
                public void PrepareInterpolation(DeltaTime dTime)
                {
                    mChunkInterpolator.AdvanceCursor(dTime);

                    if (mPredictionAccumulator != null)
                    {
                        mHasMovement = mPredictionAccumulator.HasMovement;
                    }

                    // Dashboard averages are recorded only for the world's active unit.
                    if (mWorld.ActiveUnit == this)
                    {
                        mWorld.Dashboard.AvgParam("PredictionLen", mChunkInterpolator.TemporaryChainTimeSpan.Length.MilliSeconds);
                        mWorld.Dashboard.AvgParam("Interp.LAG", mInterpolatedPositionProvider.CurrentLag.MilliSeconds);
                    }
                }

                public IUntrustedStrategyComponent Strategies
                {
                    get { return mStrategies; }
                }

                /// <summary>
                /// Strategy processing goes through the prediction component, which was built with
                /// the strategy component, so commands reach cmdAccumulator by that route.
                /// </summary>
                public void ProcessStrategy(bool paused, ICommandQueueWriter<IUntrustedCommand> cmdAccumulator)
                {
                    mPrediction.Process(paused, cmdAccumulator);
                }

                public override bool IsReadyToDestroy
                {
                    get { return Data.CoreComponent.IsReadyForDestroy; }
                }

                /// <summary>
                /// Strategies are freed before the base destroy logic runs.
                /// </summary>
                protected override void OnDestroying()
                {
                    mStrategies.Free();
                    base.OnDestroying();
                }
            }

            #endregion


            #region InterpolatedPositionProviderWithPrediction

            protected partial class InterpolatedPositionProviderWithPrediction
                : InterpolatedPositionProvider, IInterpolatedPosition
            {
                /// <summary>
                /// Hands the accumulator to the base in place of the position component, so
                /// positions come from the predicted state.
                /// </summary>
                private readonly IPrecitionAccumulator mPredictionAccumulator;

                public InterpolatedPositionProviderWithPrediction(IEntityTimeComponent time, IPrecitionAccumulator predictionAccumulator, 
                    IInterpolatorComponent interpolator)
                    : base(time, predictionAccumulator, interpolator)
                {
                    mPredictionAccumulator = predictionAccumulator;
                }

                /// <summary>
                /// Reached only through the interface. It is always true for this provider type.
                /// </summary>
                bool IInterpolatedPosition.HasPrediction
                {
                    get { return true; }
                }
            }

            #endregion
        }

        #endregion
    }
}
