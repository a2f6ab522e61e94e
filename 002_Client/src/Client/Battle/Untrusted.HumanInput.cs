/*
 * Turns a human player's move, ability and attack input into untrusted commands for one controlled
 * unit, and exposes interpolated positions for rendering entities. The position providers read an
 * entity's position at interpolator-chosen fractions of the current chunk; the prediction variant
 * takes some of those reads from a prediction accumulator instead. HumanInput builds a MicroAI
 * state machine in Attaching and discards it in Detaching. Input methods (Move, AbilityAction,
 * AttackAction) only set MicroAI fields and store pending cast callbacks. ProcessStep then runs
 * MicroAI on every step, pushes AFK, move and cast commands, retries or expires those callbacks,
 * and throttles the autoattack check.
 */
using System;
using System.Linq;

using Client.Core;
using Geom2d;

using Shared;
using Shared.Battle;
using Shared.CommonData;
using TimeSpan = Shared.TimeSpan;

namespace Client.Battle
{
    /// <summary>
    /// Displays Battle simulation to Render.
    /// Takes diffenent types of input fro user.
    /// Runs chunked simulation.
    /// </summary>
    public partial class Untrusted : Shared.Battle.Common
    {
        #region EntityDomain

        /// <summary>
        /// An entity domain knows how Shared.Battle.Entuty should be represented on View.
        /// </summary>
        protected partial class EntityDomainImpl : EntityDomain
        {
            protected partial class InterpolatedPositionProviderWithPrediction : InterpolatedPositionProvider, IInterpolatedPosition
            {
                /// <summary>
                /// Takes the future pose from the prediction accumulator, where the base class
                /// reads the position component at normalized time 1.0.
                /// </summary>
                void IInterpolatedPosition.GetFuturePosition(out Geom2d.Vector position, out Geom2d.Rotation direction)
                {
                    mPredictionAccumulator.GetFuturePosition(out position, out direction);
                }

                /// <summary>
                /// Passes the interpolator's current normalized time to the accumulator, so the
                /// uncorrected pose follows the same view cursor as the base class's interpolated
                /// reads.
                /// </summary>
                void IInterpolatedPosition.GetUncorrectedPosition(out Vector position, out Rotation direction)
                {
                    mPredictionAccumulator.GetUncorrectedPosition(mInterpolator.NormalizedTime, out position, out direction);
                }

                /// <summary>
                /// Asks the accumulator for the last approved pose, where the base class reads the
                /// position component at normalized time 1.0.
                /// </summary>
                void IInterpolatedPosition.GetLastDecodedApprovedPosition(out Vector position, out Rotation direction)
                {
                    mPredictionAccumulator.GetLastDecodedApprovedPosition(out position, out direction);
                }
            }

            /// <summary>
            /// Reads an entity's pose from its position component at a normalized time within the
            /// current chunk. Future and last-approved reads use 1.0, the chunk's end. Nice and
            /// uncorrected reads use the interpolator's NormalizedTime, so without prediction those
            /// two always return the same pose.
            /// </summary>
            protected class InterpolatedPositionProvider : IInterpolatedPosition
            {
                protected readonly IEntityTimeComponent mTime;
                protected readonly IPositionProvider mPositionComponent;
                protected readonly IInterpolatorComponent mInterpolator;

                /// <param name="time">Which time returns</param>
                /// <param name="positionProvider">Anything with time</param>
                /// <param name="interpolator">To controll position</param>
                public InterpolatedPositionProvider(IEntityTimeComponent time, IPositionProvider positionProvider, IInterpolatorComponent interpolator)
                {
                    mTime = time;
                    mPositionComponent = positionProvider;
                    mInterpolator = interpolator;
                }

                #region IInterpolatedPosition Members
                /// <summary>
                /// This plain provider reports no prediction, so its future and last-approved poses
                /// both come from the chunk end.
                /// </summary>
                bool IInterpolatedPosition.HasPrediction { get { return false; } }

                void IInterpolatedPosition.GetFuturePosition(out Geom2d.Vector position, out Geom2d.Rotation direction)
                {
                    mPositionComponent.GetPosition(1.0f, out position, out direction);
                }

                void IInterpolatedPosition.GetNicePosition(out Geom2d.Vector position, out Geom2d.Rotation direction)
                {
                    mPositionComponent.GetPosition(mInterpolator.NormalizedTime, out position, out direction);
                }

                void IInterpolatedPosition.GetUncorrectedPosition(out Vector position, out Rotation direction)
                {
                    mPositionComponent.GetPosition(mInterpolator.NormalizedTime, out position, out direction);
                }

                void IInterpolatedPosition.GetLastDecodedApprovedPosition(out Vector position, out Rotation direction)
                {
                    mPositionComponent.GetPosition(1.0f, out position, out direction);
                }

                /// <summary>
                /// Average velocity over the chunk, in distance per second: chunk path divided by
                /// chunk length.
                /// </summary>
                Geom2d.Vector IInterpolatedPosition.InterpolatedSpeed
                {
                    get
                    {
                        float chunkLengthSeconds = (float)mInterpolator.ChunkLength.Seconds;
                        // Guards against division by a zero or near-zero chunk length, returning
                        // zero speed instead. For example, a ChunkPath of (3,4) over a 0.5 s chunk
                        // gives (6,8), while a 0.000005 s chunk gives (0,0).
                        if (chunkLengthSeconds < 0.00001f)
                            return new Geom2d.Vector(0.0f, 0.0f);

                        Geom2d.Vector ret = mPositionComponent.ChunkPath / chunkLengthSeconds;

                        return ret;
                    }
                }

                /// <summary>
                /// Lag is how far the view cursor trails the entity's time. An entity time of 1000
                /// ms with the cursor at 900 ms gives 100 ms.
                /// </summary>
                DeltaTime IInterpolatedPosition.CurrentLag { get { return mTime.Time - mInterpolator.Cursor; } }
                DeltaTime IInterpolatedPosition.TargetLag { get { return mInterpolator.TargetLag; } }

                /// <summary>
                /// The view shows the entity at the interpolator's cursor, the same time that
                /// CurrentLag is measured against.
                /// </summary>
                Time IInterpolatedPosition.ViewTime { get { return mInterpolator.Cursor; } }

                #endregion
            }
        }
        #endregion

        protected partial class HumanInput : Untrusted.Strategy, IUserInputHandler
        {
            /// <summary>
            /// Team index that CheckAutoattackPassability skips, together with the unit's own team,
            /// when testing whether the unit is visible.
            /// </summary>
            private const int EnvironmentTeamId = 3;

            /// <summary>
            /// World used for tick times, server time, unit lookup and topology. It is fixed at
            /// construction; ProcessStep also receives a world argument, which is used for movement
            /// collision fixes and tick end or span.
            /// </summary>
            private IWorld _world;

            /// <summary>
            /// Created in Attaching and set to null in Detaching; every input method and
            /// ProcessStep dereference it.
            /// </summary>
            private MicroAI _microAI;

            private bool _isAutoattackEnable;

            /// <summary>
            /// One entry per JoystickButtonType value, indexed by the enum cast to int. An entry
            /// stays null until UpdateTargetSelector or RefreshSlot sees a slot with AbilityId
            /// above 0, and ExecuteAbilityAction treats null as "no ability on this button".
            /// </summary>
            private TargetSelector[] _targetSelectors;
            /// <summary>
            /// Per button, the time a replaced slot unlocks. Time.Zero means no refresh is pending.
            /// ProcessStep refreshes the slot once TickStart passes the stored time.
            /// </summary>
            private Time[] _abilitySlotReplaceTime;

            /// <summary>
            /// Updated only by the user-facing Move, AbilityAction and AttackAction. The automatic
            /// retries in ProcessStep do not count as activity.
            /// </summary>
            private DateTime _lastActivityTime;

            /// <summary>
            /// Entity the unit last cast at while autoattack was enabled. It is cleared when the
            /// attack target goes away or dies, and it switches the autoattack search class from
            /// Structure to Base when it is a tower.
            /// </summary>
            private ID<IEntity> _autoAttackUnitID = ID<IEntity>.Invalid;

            /// <summary>
            /// Pending non-summon ability cast. ProcessStep re-issues it each step until the slot's
            /// readiness moves into the future or its lifetime ends.
            /// </summary>
            private CastCallbackStructure _currentCastCallback;
            /// <summary>
            /// Pending summon-power cast, handled like _currentCastCallback but with its own slot
            /// check and timeout.
            /// </summary>
            private CastCallbackStructure _summonPowerCastCallback;
            /// <summary>
            /// Autoattack request set by StartAutoAttaking and consumed by ProcessStep while
            /// autoattack is enabled.
            /// </summary>
            private CastCallbackStructure _lastAttackCastCallback;
            /// <summary>
            /// Held attack-button press. ProcessStep replays it every step until a Cancel press
            /// clears it.
            /// </summary>
            private CastCallbackStructure _pressedAttackCastCallback;

            private ITargetListener _targetListener;

            private UserInputConfig _config;

            /// <summary>
            /// TickStart of the last autoattack check; together with checkTimeDelay it throttles
            /// CheckAutoattackPassability.
            /// </summary>
            Time _lastAutoattackCheckTime = Time.Zero;

            /// <summary>
            /// Minimum spacing, in milliseconds, between two autoattack checks.
            /// </summary>
            int checkTimeDelay = 300;

            /// <summary>
            /// Set by AfkStateChange and cleared when ProcessStep pushes the AFK command, so each
            /// change is sent once.
            /// </summary>
            private bool isAfkStateChanged;
            private AfkState AfkState;

            #region IHumanInputHandler Members

            public DateTime LastActivityTime { get { return _lastActivityTime; } }

            /// <summary>
            /// Only records the state. Several calls between two steps send just the last state,
            /// and nothing is sent until a step runs with a controlled unit.
            /// </summary>
            public void AfkStateChange(AfkState afkState)
            {
                isAfkStateChanged = true;
                AfkState = afkState;
            }

            /// <summary>
            /// Only the target-selector array is created here; _abilitySlotReplaceTime and _microAI
            /// are created in Attaching.
            /// </summary>
            public HumanInput(BattleTopology.PlayerRole owner, IWorld world)
                : base(owner)
            {
                _world = world;
                _targetSelectors = new TargetSelector[(int)JoystickButtonType.COUNT];
                _lastActivityTime = DateTime.Now;
            }

            /// <summary>
            /// When true, ProcessStep bends each move along collisions before pushing it.
            /// </summary>
            public bool AvoidCollisions
            {
                get;
                set;
            }
            public override string ToString()
            {
                return "HumanInput[Id:" + (mControlledUnit != null ? mControlledUnit.Id.ToString() : "none") + "]";
            }

            /// <summary>
            /// After the base update, slots are detached and reattached so each button's target
            /// selector is re-read from the current slots and each slot holds one handler.
            /// </summary>
            public override void UpdateAbilitySet()
            {
                base.UpdateAbilitySet();

                if (mControlledUnit != null)
                {
                    DetachSlots();
                    AttachSlots();
                }
            }

            /// <summary>
            /// DetachSlots runs before base.AttachTo, so it unsubscribes from the slots of the unit
            /// currently held in mControlledUnit.
            /// </summary>
            public override void AttachTo(IUnit unit)
            {
                if (null == unit)
                {
                    DetachSlots();
                }
                base.AttachTo(unit);
            }

            /// <summary>
            /// Rebuilds all per-unit input state. It clears pending casts, creates a MicroAI that
            /// finds enemy targets, and registers four states with End as the start state. It then
            /// forwards target events to the listener, allocates the slot-replace times and
            /// subscribes to the unit's slots.
            /// </summary>
            protected override void Attaching(IUnit unit)
            {
                _currentCastCallback = CastCallbackStructure.Null;
                _summonPowerCastCallback = CastCallbackStructure.Null;
                _lastAttackCastCallback = CastCallbackStructure.Null;
                _pressedAttackCastCallback = CastCallbackStructure.Null;

                _microAI = new MicroAI();

                _microAI.Init(unit, new TargetFinder(mControlledUnit, UnitSide.Enemy), new DefaultPriorityFilter());
                _microAI.Config = _config;

                _microAI.AddState(HumanInputState.End, new HumanInputEndState(_microAI));
                _microAI.AddState(HumanInputState.Idle, new HumanInputIdleState(_microAI));
                _microAI.AddState(HumanInputState.Moving, new HumanInputMovingState(_microAI));
                _microAI.AddState(HumanInputState.Action, new HumanInputActionState(_microAI));
                _microAI.SetStartState(HumanInputState.End);
                _microAI.Activate(false, true);
                _microAI.World = _world;

                _microAI.MicroAITarget.StrongTargetChanged += StrongTargetChanged;
                _microAI.MicroAITarget.TargetToAttackChanged += TargetToAttackChanged;

                // _abilitySlotReplaceTime has one entry per button, so ProcessStep can index it by
                // every value from ATTACK up to COUNT.
                int enumCount = (int)JoystickButtonType.COUNT;
                _abilitySlotReplaceTime = new Time[enumCount];

                AttachSlots();
            }

            /// <summary>
            /// Walks the buttons from ATTACK through SUMMON_PW inclusive, which relies on those
            /// values being contiguous in the enum. It skips buttons with no slot, missing slot
            /// info or a negative AbilityId.
            /// </summary>
            private void DetachSlots()
            {
                for (JoystickButtonType actionType = JoystickButtonType.ATTACK; actionType <= JoystickButtonType.SUMMON_PW; ++actionType)
                {
                    int slotTypeId;
                    var slotType = GetSlot(actionType, out slotTypeId);
                    if (slotType == AbilitySlotType.None)
                        continue;

                    var slot = mControlledUnit.AbilitySet.GetSlotInfo(slotType, slotTypeId);
                    if (null == slot)
                        continue;
                    if (slot.AbilityId < 0)
                        continue;

                    slot.OnActiveAbilityChanged -= UpdateAbilitySlotInfo;
                }
            }
            /// <summary>
            /// Uses the same filter as DetachSlots. A slot with AbilityId 0 passes the filter and
            /// gets a handler, but UpdateTargetSelector stores a selector only for ids above 0.
            /// </summary>
            private void AttachSlots()
            {
                for (JoystickButtonType actionType = JoystickButtonType.ATTACK; actionType <= JoystickButtonType.SUMMON_PW; ++actionType)
                {
                    int slotTypeId;
                    var slotType = GetSlot(actionType, out slotTypeId);
                    if (slotType == AbilitySlotType.None)
                        continue;

                    var slot = mControlledUnit.AbilitySet.GetSlotInfo(slotType, slotTypeId);
                    if (null == slot)
                        continue;
                    if (slot.AbilityId < 0)
                        continue;

                    UpdateTargetSelector(actionType, slot);
                    // Removing before adding keeps one handler per slot, even when AttachSlots
                    // runs twice without a DetachSlots in between.
                    slot.OnActiveAbilityChanged -= UpdateAbilitySlotInfo;
                    slot.OnActiveAbilityChanged += UpdateAbilitySlotInfo;
                }
            }

            /// <summary>
            /// Tells the listener both targets are gone before dropping MicroAI. After this,
            /// _microAI stays null until the next Attaching.
            /// </summary>
            protected override void Detaching()
            {
                base.Detaching();
                StrongTargetChanged(null);
                TargetToAttackChanged(null);
                _microAI = null;

                //detaching should tackle of clearing 
                _currentCastCallback = CastCallbackStructure.Null;
                _summonPowerCastCallback = CastCallbackStructure.Null;
                _lastAttackCastCallback = CastCallbackStructure.Null;
                _pressedAttackCastCallback = CastCallbackStructure.Null;
            }

            /// <summary>
            /// Runs once per simulation step. MicroAI executes first, then delayed slot refreshes
            /// run. With a controlled unit, the step then sends AFK state and movement, casts the
            /// action MicroAI finished aiming, and resolves or retries pending casts and attacks.
            /// It ends with the autoattack check and the joystick update. Each pending callback is
            /// read after the code above it may have cleared it.
            /// </summary>
            public override void ProcessStep(IWorld world, ICommandQueueWriter<IUntrustedCommand> commandSet)
            {
                //HumanInput logic, may not generate commands
                _microAI.Execute(world);

                // Refreshes a slot on the first step whose TickStart is strictly later than its
                // stored unlock time, then resets the entry so the refresh happens once.
                for (JoystickButtonType actionType = JoystickButtonType.ATTACK; actionType < JoystickButtonType.COUNT; ++actionType)
                {
                    Time delayTime = _abilitySlotReplaceTime[(int)actionType];
                    if (delayTime != Time.Zero && delayTime < _world.TickStart)
                    {
                        _abilitySlotReplaceTime[(int)actionType] = Time.Zero;
                        RefreshSlot(actionType);
                    }
                }

                if (mControlledUnit != null)
                {
                    if (isAfkStateChanged)
                    {
                        isAfkStateChanged = false;
                        commandSet.Push(Commands.ConstructSendAfkStateCommand(mControlledUnit.Id, _world.TickStart, AfkState));
                    }

                    // Movement is only considered while the unit reports a non-empty idle period.
                    // That period is also the duration of the move command.
                    TimeSpan period = mControlledUnit.CurrentIdlePeriod;
                    if (!period.IsEmpty)
                    {
                        bool canMove = mControlledUnit.UnitParams.CanSelfMove || mControlledUnit.UnitParams.CanSelfRotate;
                        canMove = canMove || (_world.ServerTime >= mControlledUnit.UnitParams.SelfMoveReadiness); // Lost abilities reaload fix

                        if (canMove)
                        {
                            // The move comes from MicroAI, or from the joystick when it is pushed
                            // hard enough; see CalculateMoveDelta.
                            Vector moveDelta = CalculateMoveDelta(mControlledUnit, _microAI);

                            // Skips moves shorter than a tenth of what the unit could cover in the
                            // idle period. For example, speed 5 and a 0.2 s period give a 0.1
                            // threshold, so a 0.08 delta pushes nothing.
                            if (moveDelta.Magnitude() > ((mControlledUnit.Speed * period.Length.Seconds) * 0.1f))
                            {
                                Rotation rotationDelta = Rotation.Identity;

                                if (AvoidCollisions)
                                {
                                    Vector prevMoveDelta = moveDelta;

                                    // The corrected delta replaces the requested one.
                                    // rotationDelta records the rotation from the corrected
                                    // direction back to the requested one, and stays Identity when
                                    // avoidance is off.
                                    moveDelta = world.Movement.FixDirectionAlongCollisions(mControlledUnit.Role.TeamId, mControlledUnit.Size, mControlledUnit.Position, prevMoveDelta);
                                    rotationDelta = Rotation.FromToRotation(moveDelta, prevMoveDelta);
                                }

                                commandSet.Push(Commands.ConstructMoveToCommand(mControlledUnit.Id, period, moveDelta, rotationDelta, false));
                            }
                        }
                    }

                    // A ready action is cast once MicroAI has ended its work (End: the action
                    // aimed, no target still to reach) with a real target.
                    // After pushing the cast, the action flag and the target are cleared, so the
                    // same cast is not pushed again on the next step.
                    if (_microAI.IsActionAvailable && CalculateActionAbility(_microAI.ActiveActionType) &&
                        _microAI.CurrentStateType == HumanInputState.End &&
                        _microAI.UniversalTarget.Type != UniversalTarget.UniversalTargetType.None)
                    {
                        int slotTypeId;
                        AbilitySlotType slotType1 = GetSlot(_microAI.ActiveActionType, out slotTypeId);
                        if (slotType1 != AbilitySlotType.None)
                        {
                            IAbilitySlotInfo aiSlot = mControlledUnit.AbilitySet.GetSlotInfo(slotType1, slotTypeId);

                            if (IsUniversalTargetValid(_microAI.UniversalTarget, aiSlot))
                            {
                                // With autoattack enabled, an entity target other than the unit
                                // itself becomes the remembered autoattack target.
                                if (_isAutoattackEnable && _microAI.UniversalTarget.HasEntity)
                                {
                                    if (!_microAI.UniversalTarget.TargetAsEntity.Equals(mControlledUnit.Id))
                                    {
                                        _autoAttackUnitID = _microAI.UniversalTarget.TargetAsEntity;
                                    }
                                }

                                commandSet.Push(Commands.ConstructTryCastAbilityCommand(mControlledUnit.Id, _world.TickStart, slotType1, slotTypeId, _microAI.UniversalTarget, aiSlot.AbilityId));

                                _microAI.IsActionAvailable = false;
                                _microAI.UniversalTarget = UniversalTarget.None;
                            }
                        }
                    }

                    // A pending ability cast is reported through CastSended once the active
                    // button's slot readiness is later than server time. The callback is then
                    // cleared, so it reports once.
                    if (!_currentCastCallback.isNull())
                    {
                        int slotTypeId;
                        AbilitySlotType slotType1 = GetSlot(_microAI.ActiveActionType, out slotTypeId);
                        if (slotType1 != AbilitySlotType.None)
                        {
                            IAbilitySlotInfo aiSlot = mControlledUnit.AbilitySet.GetSlotInfo(slotType1, slotTypeId);

                            float diff = (float)(aiSlot.Readiness - _world.ServerTime).Seconds;

                            if (diff > 0)
                            {
                                // Reports only when the pending cast belongs to the button MicroAI
                                // is currently working on.
                                if (!(_currentCastCallback.isNull()) && _currentCastCallback.ActionType.Equals(_microAI.ActiveActionType))
                                {
                                    _currentCastCallback.CastSended(_microAI.CurrentAbilitySelector);
                                    _currentCastCallback = CastCallbackStructure.Null;
                                }
                            }
                        }
                    }

                    // The summon-power callback fires once the summon-power slot's readiness has
                    // moved into the future, as with the ability callback above.
                    if (!_summonPowerCastCallback.isNull())
                    {
                        int spSlotTypeId;
                        AbilitySlotType spSlotType = GetSlot(JoystickButtonType.SUMMON_PW, out spSlotTypeId);
                        IAbilitySlotInfo spSlot = spSlotType != AbilitySlotType.None ? mControlledUnit.AbilitySet.GetSlotInfo(spSlotType, spSlotTypeId) : null;
                        if (spSlot != null && (float)(spSlot.Readiness - _world.ServerTime).Seconds > 0)
                        {
                            _summonPowerCastCallback.CastSended(_microAI.CurrentAbilitySelector);
                            _summonPowerCastCallback = CastCallbackStructure.Null;
                        }
                    }

                    // A still-valid pending cast is re-issued through AutoAbilityAction each step,
                    // which leaves _lastActivityTime untouched. Once its lifetime has passed at
                    // TickEnd, it is logged and dropped.
                    if (!_currentCastCallback.isNull())
                    {
                        if (_currentCastCallback.IsValid(world.TickEnd))
                        {
                            if (CalculateActionAbility(_currentCastCallback.ActionType))
                            {
                                AutoAbilityAction(_currentCastCallback.JoysticArgs, _currentCastCallback.CastSendCallback);
                            }
                        }
                        else
                        {
                            Log.i("Ability timeout name: {0}, time {1} time now {2}", _currentCastCallback.JoysticArgs.ButtonType, _currentCastCallback.FirstCastTime, _world.TickEnd);
                            _currentCastCallback = CastCallbackStructure.Null;
                        }
                    }

                    // A held attack press is replayed every step with its stored Continue state
                    // until a Cancel press clears it.
                    if (!_pressedAttackCastCallback.isNull() && CalculateActionAbility(_pressedAttackCastCallback.ActionType))
                    {
                        AttackAction(_pressedAttackCastCallback.AttackArgs);
                    }

                    if (_isAutoattackEnable && !_lastAttackCastCallback.isNull()
                        && CalculateActionAbility(_lastAttackCastCallback.ActionType))
                    {
                        // True when no user press existed before this call. ExecuteAttackAction
                        // creates a pressed-attack callback whenever none exists, so that one is
                        // cleared again here, while a press the user is still holding survives.
                        bool wasPressedAttack = _pressedAttackCastCallback.isNull();
                        AutoAttackAction(_lastAttackCastCallback.AttackArgs);
                        _lastAttackCastCallback = CastCallbackStructure.Null;
                        if (wasPressedAttack)
                            _pressedAttackCastCallback = CastCallbackStructure.Null;
                    }

                    // This runs after the summon-power check above, so it only acts while the
                    // summon-power cast has not yet been seen to go through.
                    if (!_summonPowerCastCallback.isNull())
                    {
                        if (_summonPowerCastCallback.IsValid(world.TickEnd))
                            AbilityAction(_summonPowerCastCallback.JoysticArgs, _summonPowerCastCallback.CastSendCallback);
                        else
                        {
                            Log.i("SP timeout name: {0}", _summonPowerCastCallback.JoysticArgs.ButtonType);
                            _summonPowerCastCallback = CastCallbackStructure.Null;
                        }
                    }


                    // The throttled target search runs only while MicroAI is in autoattack mode.
                    // Any request it stores is consumed on the following step, because the
                    // autoattack block above has already run.
                    if (_microAI.IsAutoattaking)
                    {
                        CheckAutoattackPassability();
                    }

                    // Advances the joystick by the step length in seconds.
                    _microAI.Joystick.Update(world.TickSpan.Length.Seconds);
                }
            }

            /// <summary>
            /// Drops every pending cast and the joystick input, and tells the listener there are no
            /// targets. Unlike Detaching, it keeps MicroAI.
            /// </summary>
            public override void OnDie()
            {
                //detaching should tackle of clearing 
                _currentCastCallback = CastCallbackStructure.Null;
                _summonPowerCastCallback = CastCallbackStructure.Null;
                _lastAttackCastCallback = CastCallbackStructure.Null;
                _pressedAttackCastCallback = CastCallbackStructure.Null;

                _microAI.Joystick.Reset();
                StrongTargetChanged(null);
                TargetToAttackChanged(null);
            }

            /// <summary>
            /// Only targets of type Target are checked, against the slot selector's range, side,
            /// priorities and targetable rules. Other types, or a null slot, count as valid.
            /// </summary>
            private bool IsUniversalTargetValid(UniversalTarget target, IAbilitySlotInfo slotInfo)
            {
                bool isValid = true;

                if (target.Type == UniversalTarget.UniversalTargetType.Target)
                    if (slotInfo != null)
                        isValid = _microAI.IsTargetValid(_world.FindUnit(target.TargetAsEntity), mControlledUnit, slotInfo.TargetSelector.UnitData.Range, slotInfo.TargetSelector.UnitData.Side, slotInfo.TargetSelector.UnitData.Priorities, slotInfo.TargetSelector.UnitData.Targetable, _world);

                return isValid;
            }

            /// <summary>
            /// Handler for a slot's active-ability change. It refreshes the button's selector. When
            /// the active slot now reports a different SlotTypeId, it schedules a refresh at the
            /// synonym slot's unlock time. For example, an unlock at 5000 ms seen at TickStart 4000
            /// ms is stored, and ProcessStep refreshes the slot on the first step after 5000 ms.
            /// </summary>
            private void UpdateAbilitySlotInfo(AbilitySlotType slotType, int slotTypeId)
            {
                if (null == mControlledUnit)
                {
                    return;
                }

                if (null == mControlledUnit.AbilitySet)
                {
                    Log.e("mControlledUnit.AbilitySet is null");
                    return;
                }

                var actionType = GetButtonType(slotType, slotTypeId);
                if (actionType == JoystickButtonType.NONE)
                    return;

                var slotInfo = mControlledUnit.AbilitySet.GetSlotInfo(slotType, slotTypeId);

                UpdateTargetSelector(actionType, slotInfo);

                if (slotInfo.SlotTypeId != slotTypeId)
                {
                    Time unlockTime;
                    mControlledUnit.AbilitySet.GetSynonimSlot(slotType, slotTypeId, out unlockTime);
                    if (_world.TickStart < unlockTime)
                    {
                        _abilitySlotReplaceTime[(int)actionType] = unlockTime;
                    }
                }
            }

            /// <summary>
            /// Stores a new selector for the button. If that button's action is the one MicroAI is
            /// running, the action is aborted: MicroAI is deactivated, the aimed target cleared and
            /// that button's pending cast dropped, so no cast fires with an outdated selector.
            /// </summary>
            private void UpdateTargetSelector(JoystickButtonType actionType, IAbilitySlotInfo slotInfo)
            {
                if (slotInfo != null && slotInfo.AbilityId > 0 && actionType != JoystickButtonType.NONE)
                {
                    _targetSelectors[(int)actionType] = new TargetSelector(slotInfo.TargetSelector);
                    if (_microAI.ActiveActionType == actionType)  //abortCurrentAction
                    {
                        _microAI.Activate(false, true);
                        _microAI.IsActionAvailable = false;
                        _microAI.UniversalTarget = UniversalTarget.None;

                        if (!(_currentCastCallback.isNull()) && _currentCastCallback.ActionType.Equals(_microAI.ActiveActionType))
                            _currentCastCallback = CastCallbackStructure.Null;
                    }
                }
            }

            /// <summary>
            /// Re-reads a button's selector once its delayed unlock time has passed. Unlike
            /// UpdateTargetSelector, it leaves any running action alone.
            /// </summary>
            private void RefreshSlot(JoystickButtonType actionType)
            {
                if (null == mControlledUnit)
                {
                    Log.e("mControlledUnit is null!");
                    return;
                }

                if (null == mControlledUnit.AbilitySet)
                {
                    Log.e("mControlledUnit.AbilitySet is null!");
                    return;
                }

                if (actionType == JoystickButtonType.NONE)
                    return;

                int slotTypeId;
                AbilitySlotType slotType = GetSlot(actionType, out slotTypeId);
                if (slotType == AbilitySlotType.None)
                    return;

                IAbilitySlotInfo slotInfo = mControlledUnit.AbilitySet.GetSlotInfo(slotType, slotTypeId);

                if (slotInfo != null && slotInfo.AbilityId > 0)
                {
                    _targetSelectors[(int)actionType] = new TargetSelector(slotInfo.TargetSelector);
                }
            }

            /// <summary>
            /// Returns true for every button, so each check that calls it passes.
            /// </summary>
            private bool CalculateActionAbility(JoystickButtonType actionType)
            {
                return true;
            }

            /// <summary>
            /// A joystick power above 0.1 overrides MicroAI's own move delta with direction ×
            /// idle-period seconds × unit speed. For example, direction (1,0), 0.1 s and speed 6
            /// give (0.6,0).
            /// </summary>
            private Vector CalculateMoveDelta(IUnit unit, MicroAI context)
            {
                Vector moveDelta = context.MoveDelta;

                if (context.Joystick.MovePower > 0.1f)
                {
                    moveDelta = context.Joystick.MoveDirection * (float)((unit.CurrentIdlePeriod.Length.Seconds * mControlledUnit.Speed));
                }

                return moveDelta;
            }

            /// <summary>
            /// Ignored for units that can neither move nor rotate, apart from clearing the
            /// joystick. In the Moving state, a non-zero push drops the ready action and calls
            /// Activate(false,false). If that returns false, pending ability and autoattack casts
            /// are dropped; if true, the joystick input just set is cleared.
            /// </summary>
            public void Move(Vector moveDirection, float movePower)
            {
                _lastActivityTime = DateTime.Now;

                if (mControlledUnit.UnitParams.CanSelfMove || mControlledUnit.UnitParams.CanSelfRotate)
                {
                    _microAI.Joystick.Set(moveDirection, movePower);
                    if ((_microAI.Joystick.MovePower > 0.00001) && (_microAI.CurrentStateType == HumanInputState.Moving))
                    {
                        _microAI.IsActionAvailable = false;
                        if (!_microAI.Activate(false, false))
                        {
                            _currentCastCallback = CastCallbackStructure.Null;
                            _lastAttackCastCallback = CastCallbackStructure.Null;
                        }
                        else
                        {
                            _microAI.Joystick.Reset();
                        }
                    }
                }
                else
                {
                    _microAI.Joystick.Reset();
                }
            }


            /// <summary>
            /// User-facing entry; the only difference from AutoAbilityAction is that it counts as
            /// player activity.
            /// </summary>
            public AbilityActionResult AbilityAction(JoystickButtonEventArgs arg, System.Action<JoystickButtonType, ITargetSelector> castSend)
            {
                _lastActivityTime = DateTime.Now;

                return ExecuteAbilityAction(arg, castSend);
            }

            public AbilityActionResult AutoAbilityAction(JoystickButtonEventArgs arg, System.Action<JoystickButtonType, ITargetSelector> castSend)
            {
                return ExecuteAbilityAction(arg, castSend);
            }

            /// <summary>
            /// Handles an ability button event. Cancel, or a button without a selector, deactivates
            /// MicroAI and returns None. Continue only aims the selector for preview and changes no
            /// MicroAI state. Any other event makes the button MicroAI's active action, aims it,
            /// and activates MicroAI. If MicroAI would attack, the event is kept as a pending cast
            /// so ProcessStep can retry it until it goes through or expires.
            /// </summary>
            private AbilityActionResult ExecuteAbilityAction(JoystickButtonEventArgs arg, System.Action<JoystickButtonType, ITargetSelector> castSend)
            {
                if (arg.Event == JoystickButtonEventArgs.EventType.CancelPressed)
                {
                    _microAI.Activate(false, true);
                    return AbilityActionResult.None;
                }

                bool isActionAvailable = false;
                JoystickButtonType actionType = arg.ButtonType;
                Vector actionDirection = arg.Direction;
                float actionPower = arg.Power;

                TargetSelector targetSelector = _targetSelectors[(int)actionType];
                if (targetSelector == null)
                {
                    _microAI.Activate(false, true);
                    return AbilityActionResult.None;
                }

                if (arg.Event == JoystickButtonEventArgs.EventType.Continue)
                {
                    targetSelector.AimFromJoystickData(_world, mControlledUnit, actionPower, actionDirection);
                    return new AbilityActionResult(isActionAvailable, true, targetSelector, null);
                }

                _microAI.ActiveActionType = actionType;
                _microAI.ActionDirection = actionDirection;
                _microAI.ActionPower = actionPower;
                _microAI.CurrentAbilitySelector = targetSelector;

                _microAI.MicroAITarget.TryResetWeakTarget(_world.TickStart);

                // With no joystick direction, the cast faces the owner's current direction. If the
                // power is also zero, the selector's AutoCastRange is used as the aiming distance.
                if (_microAI.ActionDirection == Vector.Zero) //set owner direction to direction of ability cast if there is no direction from joystick
                {
                    _microAI.ActionDirection = _microAI.Owner.Direction.Direction;

                    if (_microAI.ActionPower == 0.0f)
                        _microAI.ActionPower = _microAI.CurrentAbilitySelector.Data.UnitData.AutoCastRange;
                }

                UniversalTarget universalTarget = _microAI.CurrentAbilitySelector.AimFromJoystickData(_world, mControlledUnit, _microAI.ActionPower, _microAI.ActionDirection);
                isActionAvailable = CalculateActionAbility(_microAI.ActiveActionType);
                _microAI.IsActionAvailable = isActionAvailable;

                // A ShortTap with an available action activates MicroAI with its first argument
                // true and leaves UniversalTarget and WouldAttack unchanged. Every other event
                // stores the aimed target, and WouldAttack is set from whether that target is
                // None.
                bool roActivateDelayedAction = arg.Event == JoystickButtonEventArgs.EventType.ShortTap && _microAI.IsActionAvailable;
                _microAI.Activate(roActivateDelayedAction, false);

                if (!roActivateDelayedAction)
                {
                    _microAI.UniversalTarget = universalTarget;
                    bool wouldAttack = _microAI.UniversalTarget.Type != UniversalTarget.UniversalTargetType.None;
                    _microAI.WouldAttack = wouldAttack;
                }

                if (_microAI.WouldAttack)
                {
                    // Summon power keeps its own pending slot, so it can be pending at the same
                    // time as another ability cast.
                    if (_microAI.ActiveActionType == JoystickButtonType.SUMMON_PW)
                        _summonPowerCastCallback = new CastCallbackStructure(arg, _microAI.ActiveActionType, castSend, _world.TickEnd, _config.AbilityCastLifeTimeMiliseconds);
                    else
                        _currentCastCallback = new CastCallbackStructure(arg, _microAI.ActiveActionType, castSend, _world.TickEnd, _config.AbilityCastLifeTimeMiliseconds);
                }

                return new AbilityActionResult(isActionAvailable, _microAI.WouldAttack, _microAI.CurrentAbilitySelector, _microAI.MicroAITarget.Target);
            }


            /// <summary>
            /// User-facing attack entry; it records activity.
            /// </summary>
            public AbilityActionResult AttackAction(DefaultAttackButtonEventArgs args)
            {
                _lastActivityTime = DateTime.Now;

                // disable autoattack to avoid settings of voluntar moveTarget
                bool wasAutoattaking = _microAI.IsAutoattaking;
                _microAI.IsAutoattaking = false;

                // attack
                AbilityActionResult abilityActionResult = ExecuteAttackAction(args);

                //restore last value of _microAI
                _microAI.IsAutoattaking = wasAutoattaking;

                return abilityActionResult;
            }

            private AbilityActionResult AutoAttackAction(DefaultAttackButtonEventArgs args)
            {
                return ExecuteAttackAction(args);
            }

            /// <summary>
            /// Handles an attack button event. While an ability cast is pending, attack input is
            /// ignored and returns None. Any non-Cancel state makes ATTACK the active action and
            /// activates MicroAI. A Press also resets the weak target. If no press is being held, a
            /// Continue-state press is stored for ProcessStep to replay. Cancel clears the held
            /// press.
            /// </summary>
            private AbilityActionResult ExecuteAttackAction(DefaultAttackButtonEventArgs args)
            {
                if (!(_currentCastCallback.isNull()))
                {
                    return AbilityActionResult.None;
                }

                if (args.State != DefaultAttackButtonEventArgs.AttackButtonState.Cancel)
                {
                    _microAI.ActiveActionType = JoystickButtonType.ATTACK;
                    _microAI.CurrentAbilitySelector = _targetSelectors[(int)_microAI.ActiveActionType];
                    _microAI.IsActionAvailable = CalculateActionAbility(_microAI.ActiveActionType);

                    if (_microAI.IsActionAvailable && args.State == DefaultAttackButtonEventArgs.AttackButtonState.Press)
                    {
                        _microAI.MicroAITarget.TryResetWeakTarget(_world.TickStart);
                    }

                    if (_pressedAttackCastCallback.isNull())
                    {
                        _pressedAttackCastCallback = new CastCallbackStructure(new DefaultAttackButtonEventArgs(DefaultAttackButtonEventArgs.AttackButtonState.Continue), _world.TickEnd, _config.AbilityCastLifeTimeMiliseconds);
                    }

                    _microAI.Activate(_microAI.IsActionAvailable, true);

                    return new AbilityActionResult(_microAI.IsActionAvailable, _microAI.WouldAttack, _microAI.CurrentAbilitySelector, _microAI.MicroAITarget.Target);
                }

                _pressedAttackCastCallback = CastCallbackStructure.Null;

                return AbilityActionResult.None;
            }

            public void SetStrongTarget(IUnit target)
            {
                _microAI.MicroAITarget.StrongTarget = target;
            }

            public void SetTargetListener(ITargetListener targetListener)
            {
                _targetListener = targetListener;
            }

            /// <summary>
            /// Attaching also copies the stored config into a new MicroAI, so setting it before or
            /// after attachment both reach MicroAI.
            /// </summary>
            public void SetUserInputHandlerConfig(UserInputConfig config)
            {
                _config = config;

                if (_microAI != null)
                    _microAI.Config = _config;
            }

            #endregion


            /// <summary>
            /// Turning autoattack off also clears the remembered target, MicroAI's autoattack mode
            /// and any pending autoattack request.
            /// </summary>
            public void EnableAutoattack(bool value)
            {
                _isAutoattackEnable = value;

                if (!value)
                {
                    ResetAutoattack();
                }
            }

            /// <summary>
            /// Starting resets the check timer, so the first search runs no sooner than
            /// checkTimeDelay later. For example, starting at 1000 ms gives a first search at the
            /// first step whose TickStart is 1300 ms or more.
            /// </summary>
            public void StartAutoattacking(bool value)
            {
                _microAI.IsAutoattaking = value;

                if (!value)
                    ResetAutoattack();
                else
                    _lastAutoattackCheckTime = _world.TickStart;
            }

            #region MicroAI callbacks
            private void StrongTargetChanged(IUnit target)
            {
                if (_targetListener != null)
                {
                    _targetListener.StrongTargetChanged(target);
                }
            }

            /// <summary>
            /// Forgets the autoattack target when the attack target is cleared, or when the target
            /// that died is the remembered one.
            /// </summary>
            private void TargetToAttackChanged(IUnit target)
            {
                if (_targetListener != null)
                {
                    _targetListener.TargetToAttackChanged(target);
                }

                if ((target != null && !target.IsAlive && _autoAttackUnitID.Equals(target.Id)) || target == null)
                {
                    _autoAttackUnitID = ID<IEntity>.Invalid;
                }
            }
            #endregion

            #region Auto attack

            private void ResetAutoattack()
            {
                _autoAttackUnitID = ID<IEntity>.Invalid;

                _microAI.IsAutoattaking = false;

                if (!_lastAttackCastCallback.isNull())
                    _lastAttackCastCallback = CastCallbackStructure.Null;
            }

            /// <summary>
            /// At most once per checkTimeDelay, and only if the unit is visible to at least one
            /// team other than its own and EnvironmentTeamId, it searches around the unit within
            /// MicroAI's find range. The search uses the basic slot's side, for Structure class, or
            /// for Base when the remembered autoattack target is a tower. Finding any target stores
            /// an autoattack request.
            /// </summary>
            private void CheckAutoattackPassability()
            {
                // The comparison uses >= so a check runs exactly 300 ms after the previous one,
                // not only later.
                if (_world.TickStart.CompareTo(_lastAutoattackCheckTime + DeltaTime.FromMiliseconds(checkTimeDelay)) >= 0)
                {
                    _lastAutoattackCheckTime = _world.TickStart;

                    if (mControlledUnit != null)
                    {
                        bool visible = false;
                        for (int i = 0; i < _world.Topology.TeamsCount; ++i)
                        {
                            if (i != mControlledUnit.Role.TeamId && i != EnvironmentTeamId)
                            {
                                visible = visible || mControlledUnit.UnitParams.IsVisible(new BattleTopology.PlayerRole(i));
                            }
                        }

                        if (visible)
                        {
                            IAbilitySlotInfo aiSlot = mControlledUnit.AbilitySet.GetSlotInfo(AbilitySlotType.Basic);

                            float findRange = _microAI.TargetFindRange(mControlledUnit, aiSlot, (_microAI.MicroAITarget.StrongTarget != null), _microAI.IsAutoattaking);
                            UnitClassValue unitClass = new UnitClassValue(UnitClassType.Structure);

                            if (_autoAttackUnitID.IsValid)
                            {
                                IUnit unitWithAttackID = _world.FindUnit(_autoAttackUnitID);

                                if (unitWithAttackID != null)
                                {
                                    if (unitWithAttackID.ClassType.Matches(UnitClassType.Tower))
                                    {
                                        unitClass = new UnitClassValue(UnitClassType.Base);
                                    }
                                }
                            }

                            var targets = _microAI.Finder.GetAllTargets(_world, mControlledUnit.Position, findRange, aiSlot.TargetSelector.UnitData.Side, unitClass);

                            if (targets.Count > 0)
                            {
                                StartAutoAttaking();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Stores a Continue-state attack request, which ProcessStep replays through
            /// AutoAttackAction while autoattack is enabled.
            /// </summary>
            private void StartAutoAttaking()
            {
                _lastAttackCastCallback = new CastCallbackStructure(new DefaultAttackButtonEventArgs(DefaultAttackButtonEventArgs.AttackButtonState.Continue), _world.TickEnd, _config.AbilityCastLifeTimeMiliseconds);
            }

            #endregion
        }
    }
}
