/*
 * Client-side battle plumbing for the untrusted (predicting) player. It maps joystick buttons to
 * ability slots and back, builds the synchronised battle nest, and registers client subclasses for
 * shared messages and blueprints with the model factory. It also wraps player inputs as untrusted
 * commands and keeps per-tick history with pooled storage. Each tick, the unit's prediction
 * component either predicts movement locally, feeding chunks to an interpolator and adding
 * correction moves, or forwards the strategy's commands unchanged. In both paths the commands end
 * up in the caller's accumulator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared;
using Network;
using Shared.CommonData;
using Client.Network;
using static Log;
using Shared.Protocol;
using Shared.BinarySerializer;
using Shared.Battle;
using Geom2d;

namespace Client.Battle
{
    public partial class Untrusted : Shared.Battle.Common
    {
        /// <summary>
        /// Maps an ability slot to its joystick button. COMMON slots 0 to 3 are cast straight to
        /// the button enum, so slot 2 becomes (JoystickButtonType)2. UNIQUE slot 0 is the summon
        /// button and slot 1 is the special button. Any other type or id, such as COMMON 4 or
        /// UNIQUE 2, falls through to NONE.
        /// </summary>
        public static JoystickButtonType GetButtonType(AbilitySlotType slotType, int slotId)
        {
            if (slotType == AbilitySlotType.COMMON)
            {
                if (slotId >= 0
                    && slotId <= 3)
                {
                    return (JoystickButtonType)slotId;
                }
            }
            else if (slotType == AbilitySlotType.UNIQUE)
            {
                switch (slotId)
                {
                    case 0:
                        return JoystickButtonType.SUMMON_PW;
                    case 1:
                        return JoystickButtonType.SPECIAL;
                }
            }

            return JoystickButtonType.NONE;
        }

        /// <summary>
        /// Inverse of GetButtonType. The slot index comes back through the out parameter, which
        /// stays -1 only for NONE.
        /// </summary>
        public static AbilitySlotType GetSlot(JoystickButtonType buttonType, out int slotTypeId)
        {
            slotTypeId = -1;

            switch (buttonType)
            {
                case JoystickButtonType.NONE:
                    return AbilitySlotType.NONE;

                case JoystickButtonType.SUMMON_PW:
                    slotTypeId = 0;
                    return AbilitySlotType.UNIQUE;

                case JoystickButtonType.SPECIAL:
                    slotTypeId = 1;
                    return AbilitySlotType.UNIQUE;

                // Every button not listed above is treated as a common slot whose index is the
                // button's numeric value, mirroring the direct cast in GetButtonType.
                default:
                    slotTypeId = (int)buttonType;
                    return AbilitySlotType.COMMON;
            }
        }


        /// <summary>
        /// Thin factory that hides the concrete SyncBattleNest type behind BattleNest. Note that
        /// the arguments are passed with info first and playerID second, the reverse of this
        /// method's parameter order.
        /// </summary>
        public static BattleNest CreateSyncBattleNest(
            IDLong<IClient> playerID,
            ServerInfo info,
            IBattleEventListener battleEventListener,
            Shared.Battle.ILogicInfoPresenterProxy lipProxy,
            Shared.DeltaTime predictionLimit,
            float predictionErrorLimit,
            int disconnectTimeout,
            int connectTimeout)
        {
            return new SyncBattleNest(
                info,
                playerID,
                battleEventListener,
                lipProxy,
                predictionLimit,
                predictionErrorLimit,
                disconnectTimeout,
                connectTimeout);
        }

        /// <summary>
        /// Each call pairs a shared message or blueprint type with its client subclass in
        /// ModelFactory. The factory can then produce the client versions, so this has to run
        /// before such models are created. Some pairs differ in name, such as EntityUpdateMessage
        /// to UntrustedEntityUpdateMessage.
        /// </summary>
        public static void ExtendProtoModels()
        {
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.SyncTimeMessage, Untrusted.SyncTimeMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.StatisticsMessage, Untrusted.StatisticsMessage>());

            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.HPChange, Untrusted.Blueprints.HPChange>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.TryCastResult, Untrusted.Blueprints.TryCastResult>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.SpawnUnit, Untrusted.Blueprints.SpawnUnit>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.KillUnit, Untrusted.Blueprints.KillUnit>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.TowerPing, Untrusted.Blueprints.TowerPing>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.StartSpawnMinions, Untrusted.Blueprints.StartSpawnMinions>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.MoveCameraToPoint, Untrusted.Blueprints.MoveCameraToPoint>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.ReturnCameraToPlayer, Untrusted.Blueprints.ReturnCameraToPlayer>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.EndBattle, Untrusted.Blueprints.EndBattle>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.PlayerPing, Untrusted.Blueprints.PlayerPing>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.PositionPing, Untrusted.Blueprints.PositionPing>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.PlayerChatMessage, Untrusted.Blueprints.PlayerChatMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.DebugBlueprints.DebugUniversalBlueprint, Untrusted.DebugBlueprints.DebugUniversalBlueprint>());

            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.UnitCreateMessage, Untrusted.UnitCreateMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.UnitOnCreateMessage, Untrusted.UnitOnCreateMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.DispatchCreateMessage, Untrusted.DispatchCreateMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.DispatchOnCreateMessage, Untrusted.DispatchOnCreateMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.UnitRespawnTimesMessage, Untrusted.UnitRespawnTimesMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.EntityUpdateMessage, Untrusted.UntrustedEntityUpdateMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.RefreshAIPolicyMessage, Untrusted.RefreshAIPolicyMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.ChangeControllableUnitSetMessage, Untrusted.ChangeControllableUnitSetMessage>());
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.SetAreaPassabilityMessage, Untrusted.SetAreaPassabilityMessage>());

            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.DisconnectMessage, Untrusted.DisconnectMessage>());

            ModelFactory.Extend(new ModelWrapper<Shared.Battle.LogicMessages.TrustedUnitInfoMessage, Untrusted.TrustedUnitInfoMessage>());

            // The shared CheatResponce blueprint is paired with the client's
            // CheatResponceBluePrint class.
            ModelFactory.Extend(new ModelWrapper<Shared.Battle.Blueprints.CheatResponce, Untrusted.Blueprints.CheatResponceBluePrint>());
        }


        /// <summary>
        /// Queue of untrusted commands that also serves as a reader of plain ICommand. This lets
        /// code that only knows the general command interface read it by index without a separate
        /// copy.
        /// </summary>
        protected class CommandQueue :
            Shared.Battle.Common.CommandQueue<IUntrustedCommand>,
            ICommandQueueReader<ICommand>
        {
            ICommand ICommandQueueReader<ICommand>.this[int id]
            {
                get
                {
                    // Returns the same stored untrusted command, viewed through its base
                    // interface.
                    return base[id];
                }
            }

            /// <summary>
            /// adjustTime is passed through to the shared queue. PredictionComponent creates its
            /// queue with true.
            /// </summary>
            public CommandQueue(bool adjustTime)
                : base(adjustTime)
            {
            }
        }


        protected class Commands : Shared.Battle.Common.Commands
        {
            /// <summary>
            /// Base for every client command wrapper. It marks the command as untrusted and gives a
            /// default Apply that changes nothing on the prediction target but still reports
            /// success.
            /// </summary>
            private abstract class CommandWrapper<T> :
                Shared.Battle.Common.Commands.CommandDataWrapper<T>,
                IUntrustedCommand
                where T : Shared.Battle.Common.Commands.CommandData, new()
            {
                protected CommandWrapper(T src)
                    : base(src)
                {
                }


                public override bool IsTrusted
                {
                    get { return false; }
                }

                /// <summary>
                /// Only the move command overrides this. Every other wrapper is sent as is and has
                /// no local predicted effect.
                /// </summary>
                public virtual bool Apply(IPredictionTarget target)
                {
                    return true;
                }
            }

            private class MoveToCommand : CommandWrapper<MoveToCommandData>
            {
                public MoveToCommand(MoveToCommandData data)
                    : base(data)
                {
                }


                /// <summary>
                /// Replays the move on the prediction target. Note that the data's IsHidden flag is
                /// passed as the target's predictionFix argument, so commands built with
                /// predictionFix true skip collision resolution there.
                /// </summary>
                public override bool Apply(IPredictionTarget target)
                {
                    target.MoveByPredction(Data.Delta, Data.DeltaDirection, Data.IsHidden);
                    return true;
                }
            }

            private class SendAfkStateCommand : CommandWrapper<SendAfkStateCommandData>
            {
                public SendAfkStateCommand(SendAfkStateCommandData src)
                    : base(src)
                {
                }
            }

            private class TryCastAbilityCommand : CommandWrapper<TryCastAbilityCommandData>
            {
                public TryCastAbilityCommand(TryCastAbilityCommandData data)
                    : base(data)
                {
                }
            }

            private class TryCancelAbilityCommand : CommandWrapper<TryCancelAbilityCommandData>
            {
                public TryCancelAbilityCommand(TryCancelAbilityCommandData data)
                    : base(data)
                {
                }
            }

            private class TryGetTrustedUnitInfoCommand : CommandWrapper<TryGetTrustedUnitInfoCommandData>
            {
                public TryGetTrustedUnitInfoCommand(TryGetTrustedUnitInfoCommandData data)
                    : base(data)
                {
                }
            }

            private class CheatCommand : CommandWrapper<CheatCommandData>
            {
                public CheatCommand(CheatCommandData data)
                    : base(data)
                {
                }
            }

            private class TryActivateArtefactCommand : CommandWrapper<TryActivateArtefactCommandData>
            {
                public TryActivateArtefactCommand(TryActivateArtefactCommandData data)
                    : base(data)
                {
                }
            }

            private class SetActiveHeroCommand : CommandWrapper<SetActiveHeroCommandData>
            {
                public SetActiveHeroCommand(SetActiveHeroCommandData data)
                    : base(data)
                {
                }
            }

            private class PlayerMessageCommand : CommandWrapper<PlayerMessageCommandData>
            {
                public PlayerMessageCommand(PlayerMessageCommandData data)
                    : base(data)
                {
                }
            }

            /// <summary>
            /// The predictionFix argument marks a correction move, like those
            /// PredictionComponent.Process builds to pull the prediction back toward the server
            /// state.
            /// </summary>
            public static IUntrustedCommand ConstructMoveToCommand(ID<Shared.Battle.IEntity> target, Shared.TimeSpan timeSpan, Vector delta, Rotation deltaDir, bool predictionFix = false)
            {
                MoveToCommandData data = new MoveToCommandData(target, timeSpan, delta, deltaDir, predictionFix);
                return new MoveToCommand(data);
            }

            public static IUntrustedCommand ConstructTryCastAbilityCommand(ID<Shared.Battle.IEntity> caster, Time time, AbilitySlotType slotType, int slotTypeId, UniversalTarget abilityTarget, int abilityId)
            {
                TryCastAbilityCommandData data = new TryCastAbilityCommandData(caster, time, slotType, slotTypeId, abilityTarget, abilityId);
                return new TryCastAbilityCommand(data);
            }

            public static IUntrustedCommand ConstructTryCancelAbilityCommand(ID<Shared.Battle.IEntity> caster, Time time, AbilitySlotType slotType, int slotTypeId)
            {
                TryCancelAbilityCommandData data = new TryCancelAbilityCommandData(caster, time, slotType, slotTypeId);
                return new TryCancelAbilityCommand(data);
            }

            public static IUntrustedCommand ConstructTryGetTrustedUnitInfoCommand(ID<Shared.Battle.IEntity> target, Time time)
            {
                TryGetTrustedUnitInfoCommandData data = new TryGetTrustedUnitInfoCommandData(target, time);
                return new TryGetTrustedUnitInfoCommand(data);
            }

            public static IUntrustedCommand ConstructCheatCommand(ID<Shared.Battle.IEntity> target, Time time, Shared.Battle.BattleTopology.PlayerRole role, ID<Shared.Battle.IEntity> casterId, string command, int sequenceId)
            {
                CheatCommandData data = new CheatCommandData(target, time, role, casterId, command, sequenceId);
                return new CheatCommand(data);
            }

            public static IUntrustedCommand ConstructTryActivateArtefactCommand(ID<Shared.Battle.IEntity> target, Time time, short artefactDescId)
            {
                TryActivateArtefactCommandData data = new TryActivateArtefactCommandData(target, time, artefactDescId);
                return new TryActivateArtefactCommand(data);
            }

            public static IUntrustedCommand ConstructSendAfkStateCommand(ID<Shared.Battle.IEntity> target, Time time, AfkState afkState)
            {
                SendAfkStateCommandData data = new SendAfkStateCommandData(target, time, afkState);
                return new SendAfkStateCommand(data);
            }

            public static IUntrustedCommand ConstructSetActiveHeroCommand(ID<Shared.Battle.IEntity> target, Time time, int idx, BattleTopology.PlayerRole playerRole)
            {
                SetActiveHeroCommandData data = new SetActiveHeroCommandData(target, time, idx, playerRole);
                return new SetActiveHeroCommand(data);
            }

            public static IUntrustedCommand ConstructPlayerMessageCommand(Shared.ID<Shared.Battle.IEntity> target, Shared.Time time, ChatMessageGroup group, short id)
            {
                // Chat messages carry a zero-length time span starting at the given time, so they
                // refer to a single instant rather than a period.
                PlayerMessageCommandData data = new PlayerMessageCommandData(target, new Shared.TimeSpan(time, Shared.DeltaTime.Zero), group, id);
                return new PlayerMessageCommand(data);
            }

            /// <summary>
            /// Ping variant of the player message. It uses the same zero-length span but carries a
            /// notification instead of a group and id.
            /// </summary>
            public static IUntrustedCommand ConstructPlayerMessageCommand(Shared.ID<Shared.Battle.IEntity> caster, Shared.Time time, PingNotification notify)
            {
                PlayerMessageCommandData data = new PlayerMessageCommandData(caster, new Shared.TimeSpan(time, Shared.DeltaTime.Zero), notify);
                return new PlayerMessageCommand(data);
            }
        }


        /// <summary>
        /// Ordered list of data objects tagged with the logic tick they belong to, with a free list
        /// so objects are reused rather than reallocated every tick. Subclasses decide how to
        /// create an object and how to reset it before it is pooled.
        /// </summary>
        protected abstract class DataTickHistory<TData>
            where TData : class
        {
            /// <summary>
            /// Entries in the order Append was called. ForgetTill depends only on the tick ids, not
            /// on that order.
            /// </summary>
            private readonly List<KeyValuePair<ID<LogicTick>, TData>> mHistory = new List<KeyValuePair<ID<LogicTick>, TData>>();
            /// <summary>
            /// Reset objects waiting to be handed out again by Append.
            /// </summary>
            private readonly List<TData> mPool = new List<TData>();


            protected DataTickHistory()
            {
            }


            protected abstract TData New();
            protected abstract void PrepareForStorage(TData data);


            /// <summary>
            /// Takes the most recently pooled object if there is one, otherwise creates a new one.
            /// The object is recorded against tickId and returned so the caller can fill it. Reused
            /// objects hold only what PrepareForStorage left in them.
            /// </summary>
            public TData Append(ID<LogicTick> tickId)
            {
                TData data;
                if (mPool.Count > 0)
                {
                    data = mPool[mPool.Count - 1];
                    mPool.RemoveAt(mPool.Count - 1);
                }
                else
                    data = New();

                mHistory.Add(new KeyValuePair<ID<LogicTick>, TData>(tickId, data));
                return data;
            }

            /// <summary>
            /// Drops every entry whose tick is at or before tickId, wherever it sits in the list.
            /// With entries for ticks 3, 5 and 7, ForgetTill(5) keeps only 7. Going from the end
            /// backwards keeps the indices of unvisited entries valid while items are removed.
            /// </summary>
            public void ForgetTill(ID<LogicTick> tickId)
            {
                for (int i = mHistory.Count - 1; i >= 0; i--)
                {
                    if (mHistory[i].Key <= tickId)
                    {
                        var data = mHistory[i].Value;
                        mHistory.RemoveAt(i);
                        // Reset before pooling so a reused object carries no state from its old
                        // tick.
                        PrepareForStorage(data);
                        mPool.Add(data);
                    }
                }
            }

            public int Count { get { return mHistory.Count; } }
            /// <summary>
            /// Walks the live history list rather than a snapshot, so Append or ForgetTill during
            /// enumeration changes what is seen.
            /// </summary>
            public ListEnumerable<KeyValuePair<ID<LogicTick>, TData>> Enumerate()
            {
                return new ListEnumerable<KeyValuePair<ID<LogicTick>, TData>>(mHistory);
            }
        }


        /// <summary>
        /// History for plain values. Each tick's value sits in a reusable DataHolder, so even value
        /// types go through the pool.
        /// </summary>
        protected class ValueDataTickHistory<TData> :
            DataTickHistory<ValueDataTickHistory<TData>.DataHolder>
        {
            /// <summary>
            /// The private interface keeps the reset path through SetData available to this class
            /// alone.
            /// </summary>
            private interface IDataHolder
            {
                void SetData(TData data);
            }
            public class DataHolder : IDataHolder
            {
                public DataHolder()
                {
                }
                void IDataHolder.SetData(TData data)
                {
                    Data = data;
                }
                public TData Data { get; set; }
            }


            public ValueDataTickHistory()
            {
            }


            protected override DataHolder New()
            {
                return new DataHolder();
            }

            /// <summary>
            /// Clears the holder to the default value so pooled holders do not keep old data or
            /// references alive.
            /// </summary>
            protected override void PrepareForStorage(DataHolder data)
            {
                ((IDataHolder)data).SetData(default(TData));
            }
        }


        protected partial class EntityDomainImpl : EntityDomain
        {
            protected sealed partial class PredictionComponent
                : BaseComponent<UnitData>,
                IPredictionTarget
            {
                private partial class CommandQueueSniffer : ICommandQueueWriter<IUntrustedCommand>
                {
                    /// <summary>
                    /// Real queue that receives every command after it has been inspected.
                    /// </summary>
                    private ICommandQueueWriter<IUntrustedCommand> mDst;
                    /// <summary>
                    /// Set once a MOVE_TO command passes through. Process reads it to decide
                    /// whether a correction move is needed this tick.
                    /// </summary>
                    private bool mFoundMoveCmd;

                    /// <summary>
                    /// Records whether the strategy issued a move this tick, then forwards the
                    /// command unchanged.
                    /// </summary>
                    void ICommandQueueWriter<IUntrustedCommand>.Push(IUntrustedCommand cmd)
                    {
                        if (cmd.Type == Commands.CommandType.MOVE_TO)
                            mFoundMoveCmd = true;

                        mDst.Push(cmd);
                    }
                }


                /// <summary>
                /// True only when constructed with an interpolator and accumulator. Prediction can
                /// never be switched on without this.
                /// </summary>
                private bool mPredictionIsPossible;
                private UntrustedStrategyComponent mStrategyComponent;
                private IUntrustedEntityTimeComponent mTimeComponent;
                private IUntrustedWorld mWorld;

                /// <summary>
                /// Whether ticks currently run through the predictor. OnStrategyChanged toggles it.
                /// </summary>
                private bool mPredictionEnabled;
                private IChunkInterpolator mChunkInterpolator;
                private PredictionAccumulator mPredictionAccumulator;
                private Predictor mPredictor;
                /// <summary>
                /// Sniffer and fallback queue are created once per component and reused across
                /// pooled lifetimes. DeInit clears the queue.
                /// </summary>
                private readonly CommandQueueSniffer mCommandQueueSniffer = new CommandQueueSniffer();
                private readonly CommandQueue mCommands = new CommandQueue(true);


                public PredictionComponent()
                {
                }


                /// <summary>
                /// Opens a new chunk in the accumulator and moves this unit's time forward by the
                /// chunk length.
                /// </summary>
                void IPredictionTarget.BeginPredictionChunk(DeltaTime chunkLength)
                {
                    mPredictionAccumulator.BeginChunk();

                    mTimeComponent.Advance(chunkLength);
                }

                /// <summary>
                /// Adds one predicted move to the accumulator if the unit may move at the
                /// interpolator cursor's time. Correction moves are applied as given. Normal moves
                /// are checked against the world, so the predicted offset never enters obstacles.
                /// </summary>
                void IPredictionTarget.MoveByPredction(Vector delta, Rotation deltaDirection, bool predictionFix)
                {
                    if (Owner.UnitParams.CanMoveByTime(mChunkInterpolator.Cursor))
                    {
                        Vector deltaReal;
                        if (predictionFix)
                        {
                            deltaReal = delta;
                        }
                        else
                        {
                            // Where the unit is predicted to be now: the authoritative position
                            // plus the offset already predicted.
                            Vector initCurPos = Owner.PositionComponent.Position + mPredictionAccumulator.PredictedOffset;
                            bool noCollisions;
                            // Asks the world where the collision body ends up when pushed toward
                            // the target. The actual displacement can be shorter than delta or
                            // deflected from it.
                            var movedInitCurPos = mWorld.Movement.Move(
                                Owner.CollisionBody.CollisionCacheId,
                                initCurPos + delta,
                                out noCollisions);
                            deltaReal = movedInitCurPos - initCurPos;

                            // Combines the requested facing offset with the direction of the
                            // requested delta. Near-zero deltas are ignored, since they have no
                            // usable direction.
                            Rotation newDeviation = deltaDirection;
                            if (delta.Magnitude() > 0.00001f)
                                newDeviation += new Rotation(delta);

                            // When the world blocked the move entirely, nothing moves and the
                            // whole rotation is kept as facing. Otherwise the facing is stored
                            // relative to the direction actually travelled, so sliding along a
                            // wall keeps the intended facing.
                            if (deltaReal.Magnitude() < 0.00001f)
                            {
                                deltaReal = Vector.Zero;
                                deltaDirection = newDeviation;
                            }
                            else
                            {
                                deltaDirection = newDeviation - new Rotation(deltaReal);
                            }
                        }

                        mPredictionAccumulator.PredictMove(deltaReal, deltaDirection, predictionFix);
                    }
                }

                void IPredictionTarget.EndPredictionChunk()
                {
                    mPredictionAccumulator.EndChunk();
                }


                /// <summary>
                /// Takes an instance from the pool and sets it up with prediction off for good.
                /// mPredictionIsPossible stays false, so OnStrategyChanged never enables the
                /// predictor.
                /// </summary>
                public static PredictionComponent ConstructWithoutPrediction(
                    UnitData owner,
                    UntrustedStrategyComponent strategyComponent,
                    IUntrustedEntityTimeComponent timeComponent,
                    IUntrustedWorld world)
                {
                    PredictionComponent ret = Shared.Pool.ObjectWeekPool<PredictionComponent>.Allocate();
                    ret.InitWithoutPrediction(owner,
                                              strategyComponent,
                                              timeComponent,
                                              world);
                    return ret;
                }

                /// <summary>
                /// Same setup as ConstructWithoutPrediction, then adds the interpolator and
                /// accumulator and marks prediction as possible. Whether it runs still depends on
                /// the strategy's input handler.
                /// </summary>
                public static PredictionComponent ConstrucWithPrediction(
                    UnitData owner,
                    UntrustedStrategyComponent strategyComponent,
                    IUntrustedEntityTimeComponent timeComponent,
                    IChunkInterpolator chunkInterpolator,
                    PredictionAccumulator predictionAccumulator,
                    IUntrustedWorld world)
                {
                    PredictionComponent ret = Shared.Pool.ObjectWeekPool<PredictionComponent>.Allocate();
                    ret.InitWithoutPrediction(owner,
                                              strategyComponent,
                                              timeComponent,
                                              world);
                    ret.InitWithPrediction(chunkInterpolator, predictionAccumulator);
                    return ret;
                }

                private void InitWithoutPrediction(
                    UnitData owner,
                    UntrustedStrategyComponent strategyComponent,
                    IUntrustedEntityTimeComponent timeComponent,
                    IUntrustedWorld world)
                {
                    // Binds the component to its owner before any other state is set.
                    Init(owner);

                    mPredictionIsPossible = false;
                    mStrategyComponent = strategyComponent;
                    mTimeComponent = timeComponent;
                    mWorld = world;

                    // Strategy changes are tracked only when the world is not on shared transport.
                    // Without the subscription, prediction is never enabled.
                    if (!mWorld.IsSharedTransport)
                        mStrategyComponent.ActiveStrategyChanged += OnStrategyChanged;
                }

                private void InitWithPrediction(
                    IChunkInterpolator chunkInterpolator,
                    PredictionAccumulator predictionAccumulator)
                {
                    mPredictionIsPossible = true;
                    mChunkInterpolator = chunkInterpolator;
                    mPredictionAccumulator = predictionAccumulator;
                }


                /// <summary>
                /// Returns the component to a blank state for reuse from the pool. Removing the
                /// strategy handler is harmless if it was never added, as with shared transport.
                /// The predictor is dropped so a fresh one is created on next use.
                /// </summary>
                protected override void DeInit()
                {
                    mPredictionIsPossible = false;
                    mStrategyComponent.ActiveStrategyChanged -= OnStrategyChanged;
                    mStrategyComponent = null;
                    mTimeComponent = null;
                    mWorld = null;
                    mPredictionEnabled = false;
                    mChunkInterpolator = null;
                    mPredictionAccumulator = null;
                    mPredictor = null;
                    mCommands.Clear();

                    base.DeInit();
                }


                /// <summary>
                /// Runs when the unit's active strategy changes. The assert expects each change to
                /// flip the state: an input handler appears while prediction is off, or disappears
                /// while it is on.
                /// </summary>
                private void OnStrategyChanged(IUnitImpl self)
                {
                    DBG.Diagnostics.Assert((mStrategyComponent.InputHandler != null) ^ mPredictionEnabled);
                    if (mStrategyComponent.InputHandler != null)
                    {
                        if (!mPredictionEnabled && mPredictionIsPossible)
                        {
                            // The predictor is created lazily on first enable and then kept, so
                            // switching off and on again reuses it.
                            if (mPredictor == null)
                                mPredictor = new Predictor(this, mWorld);
                            mPredictionEnabled = true;
                        }
                    }
                    else
                    {
                        if (mPredictionEnabled)
                        {
                            // Stop the predictor and throw away temporary interpolator chunks so
                            // stale predicted motion is not played after control is lost.
                            mPredictor.Stop();
                            mChunkInterpolator.ClearTemporaryChunks();
                            mPredictionEnabled = false;
                        }
                    }
                }

                /// <summary>
                /// Runs one logic tick for the unit and adds its commands to cmdAccumulator. With
                /// prediction, the strategy writes through the sniffer into the predictor, which
                /// produces an interpolation chunk. Without it, the strategy writes into a plain
                /// queue anchored at the tick start.
                /// </summary>
                public void Process(bool paused, ICommandQueueWriter<IUntrustedCommand> cmdAccumulator)
                {
                    if (mPredictionEnabled)
                    {
                        // Time moves ahead one tick before the predictor's chunk is opened for the
                        // current idle period.
                        mTimeComponent.Advance(mWorld.TickSpan.Length);

                        mPredictor.BeginChunk(mTimeComponent.CurrentIdlePeriod);

                        // Tick's result gates the correction step. The sniffer wrapping the
                        // predictor records whether a move was issued.
                        if (mStrategyComponent.Tick(paused, mCommandQueueSniffer.Prepare(mPredictor)))
                        {
                            // A correction is built only when the player issued no move and the
                            // current chunk is not persistent, so it never competes with real
                            // input.
                            if (!mCommandQueueSniffer.MoveCommandIsPresent && !mChunkInterpolator.IsCurrentChunkPersistent)
                            {
                                Vector predictionFixDelta;
                                Rotation deviation;
                                {
                                    IPrecitionAccumulator pAccRO = mPredictionAccumulator;
                                    Vector pFutureAccDelta;
                                    pAccRO.GetFuturePosition(
                                        out pFutureAccDelta,
                                        out deviation);
                                    Vector pCurrentAccDelta;
                                    pAccRO.GetUncorrectedPosition(1.0f, out pCurrentAccDelta, out deviation);
                                    // Correction = accumulated prediction error minus the movement
                                    // still pending. The pending movement is the difference
                                    // between the future position and the uncorrected position at
                                    // normalized time 1.0. For example, an error of (3,0) with
                                    // (1,0) still pending gives (2,0).
                                    predictionFixDelta = mPredictionAccumulator.CurrentPredictionError - (pFutureAccDelta - pCurrentAccDelta);
                                }

                                float predictionFixDeltaMagnitude = predictionFixDelta.Magnitude();

                                // Corrections of 0.2 or less are skipped, so tiny errors do not
                                // cause jitter.
                                const float EPS = 0.2f;

                                if (predictionFixDeltaMagnitude > EPS)
                                {
                                    var timeSpan = mTimeComponent.CurrentIdlePeriod;
                                    // Farthest the unit could travel at its speed during the idle
                                    // period.
                                    float maxDistance = (float)timeSpan.Length.Seconds * Owner.Speed;

                                    // Caps the correction to reachable distance without changing
                                    // its direction. With a 2-unit correction, a 0.1 s period and
                                    // speed 5, maxDistance is 0.5, the coefficient is 0.25 and the
                                    // offset is 0.5 long. Errors already within reach are used
                                    // whole.
                                    float shrinkCoeff = Math.Min(1.0f, maxDistance / predictionFixDeltaMagnitude);
                                    Vector shrinkOffset = predictionFixDelta * shrinkCoeff;

                                    // Marked as a prediction fix with no added rotation, so
                                    // MoveByPredction applies the offset directly without
                                    // collision checks.
                                    IUntrustedCommand fixCommand = Commands.ConstructMoveToCommand(
                                        Owner.Id,
                                        timeSpan,
                                        shrinkOffset,
                                        Rotation.Identity,
                                        true);

                                    mPredictor.Push(fixCommand);
                                }
                            }
                        }
                        // Every command in the predictor, including any correction, goes to the
                        // accumulator before the chunk is closed and appended to the interpolator.
                        mPredictor.CopyTo(cmdAccumulator);

                        var chunk = mPredictor.FinishChunk();
                        mChunkInterpolator.Append(chunk, false);
                    }
                    else
                    {
                        // Without prediction, the unit's time is reset and advanced by one tick,
                        // and commands are stamped relative to the tick start.
                        mTimeComponent.ResetAdvance();
                        mTimeComponent.Advance(mWorld.TickSpan.Length);
                        mCommands.Anchor.Offset = mWorld.TickStart;
                        mStrategyComponent.Tick(paused, mCommands);
                        mCommands.CopyTo(cmdAccumulator);
                        // Clearing after copying keeps the reused queue empty for the next tick.
                        mCommands.Clear();
                    }
                }
            }

            /// <summary>
            /// Read-only timing view of a ChunkInterpolator, exposing its cursor, current chunk
            /// length, normalized time and target lag to the entity.
            /// </summary>
            protected sealed class InterpolatorComponent : BaseComponent<EntityData>, IInterpolatorComponent
            {
                private ChunkInterpolator mChunkInterpolator;

                public InterpolatorComponent()
                {
                }

                /// <summary>
                /// Pooled like the prediction component. DeInit drops the interpolator reference
                /// before the instance goes back.
                /// </summary>
                public static InterpolatorComponent Construct(EntityData owner, ChunkInterpolator interpolator)
                {
                    InterpolatorComponent ret = Shared.Pool.ObjectWeekPool<InterpolatorComponent>.Allocate();
                    ret.Init(owner, interpolator);
                    return ret;
                }

                private void Init(EntityData owner, ChunkInterpolator interpolator)
                {
                    Init(owner);
                    mChunkInterpolator = interpolator;
                }

                protected override void DeInit()
                {
                    mChunkInterpolator = null;

                    base.DeInit();
                }


                public Time Cursor
                {
                    get { return mChunkInterpolator.Cursor; }
                }

                public DeltaTime ChunkLength
                {
                    get { return mChunkInterpolator.CurrentChunkTimeSpan.Length; }
                }

                public float NormalizedTime
                {
                    get { return mChunkInterpolator.NormalizedTime; }
                }

                /// <summary>
                /// The interpolator's target buffer is treated as milliseconds and converted to
                /// DeltaTime.
                /// </summary>
                public DeltaTime TargetLag
                {
                    get { return DeltaTime.FromMiliseconds(mChunkInterpolator.Interpolator.TargetBuffer); }
                }
            }


            public EntityDomainImpl()
            {
            }


            /// <summary>
            /// The `as` cast yields null when baseUnits is not an
            /// EntityDomain.UnitRepositorySource, and that null is passed on to the repository.
            /// </summary>
            public static IUnitRepository ConstructUnitRepository(
                IUntrustedWorld world,
                IUnitRepositorySource baseUnits)
            {
                EntityDomain.UnitRepositorySource redefinedBaseUnits = baseUnits as EntityDomain.UnitRepositorySource;

                return new UnitRepository(world, redefinedBaseUnits);
            }

            /// <summary>
            /// Same pattern as ConstructUnitRepository: a source of any other type reaches the
            /// DispatchRepository as null.
            /// </summary>
            public static IDispatchRepository ConstructDispatchRepository(
                IUntrustedWorld world,
                IDispatchRepositorySource baseDispatches)
            {
                EntityDomain.DispatchRepositorySource redefinedBaseDispatches = baseDispatches as EntityDomain.DispatchRepositorySource;

                return new DispatchRepository(world, redefinedBaseDispatches);
            }
        }
    }
}
