/*
 * Drives a player unit's short automatic targeting and approach, and feeds simulation chunks to an
 * interpolator. HumanInput keeps pending cast requests that expire after a lifetime. MicroAI is a
 * state machine: Idle picks a target, then switches to Moving (step toward it each tick) or Action
 * (aim the active ability), and both lead to End, which disables it. MicroAITarget keeps strong,
 * weak and temporary targets, and TargetSelector wraps the aiming logic whose results it exposes.
 * ChunkInterpolator queues persistent and temporary chunks and applies them as the interpolator's
 * view time advances.
 */
using System;
using Shared;
using System.Linq;
using System.Collections.Generic;
using Shared.Battle;
using Geom2d;
using Shared.CommonData;
using TimeSpan = Shared.TimeSpan;

namespace Client.Battle
{
	public partial class Untrusted : Shared.Battle.Common
	{
        protected partial class HumanInput : Strategy, IUserInputHandler
        {
            /// <summary>
            /// One pending cast: either joystick arguments with a send callback, or default-attack
            /// arguments. It also holds the time of the first cast and how long, in milliseconds,
            /// the request stays usable.
            /// </summary>
            private struct CastCallbackStructure
            {
                /// <summary>
                /// A default instance with both argument fields null, so isNull() returns true for
                /// it.
                /// </summary>
                static public CastCallbackStructure Null
                {
                    get
                    {
                        return new CastCallbackStructure();
                    }
                }

                /// <summary>
                /// Joystick variant: AttackArgs stays null and the button type is kept so
                /// CastSended can report it to the callback.
                /// </summary>
                public CastCallbackStructure(JoystickButtonEventArgs args, JoystickButtonType actionType, System.Action<JoystickButtonType, ITargetSelector> castSendCallback, Time firstCastTime,
                    int abilityCastLifeTimeMiliseconds)
                {
                    CastSendCallback = castSendCallback; 
                    AttackArgs = null;
                    JoysticArgs = args;
                    ActionType = actionType;
                    FirstCastTime = firstCastTime; 
                    AbilityCastLifeTimeMiliseconds = abilityCastLifeTimeMiliseconds;
                }

                /// <summary>
                /// Attack variant: it has no callback, so CastSended does nothing, and ActionType
                /// is always ATTACK.
                /// </summary>
                public CastCallbackStructure(DefaultAttackButtonEventArgs args, Time firstCastTime, int abilityCastLifeTimeMiliseconds)
                {
                    CastSendCallback = null;
                    JoysticArgs = null;
                    AttackArgs = args;
                    ActionType = JoystickButtonType.ATTACK;
                    FirstCastTime = firstCastTime;
                    AbilityCastLifeTimeMiliseconds = abilityCastLifeTimeMiliseconds;
                }

                /// <summary>
                /// Passes the stored ActionType with the selector the cast was sent with; a null
                /// callback is skipped.
                /// </summary>
                public void CastSended(ITargetSelector targetSelector)
                {
                    if (CastSendCallback != null)
                        CastSendCallback(ActionType, targetSelector);
                }

                public readonly Action<JoystickButtonType, ITargetSelector> CastSendCallback;
                public readonly JoystickButtonEventArgs JoysticArgs;
                public readonly DefaultAttackButtonEventArgs AttackArgs;
                public readonly JoystickButtonType ActionType;
                public readonly Time FirstCastTime;
                public readonly int AbilityCastLifeTimeMiliseconds;
                /// <summary>
                /// True only when neither argument set is present, which is the state produced by
                /// Null.
                /// </summary>
                public bool isNull()
                {
                    return JoysticArgs == null && AttackArgs == null;
                }

                /// <summary>
                /// The end of the window is inclusive: FirstCastTime 1000 ms with lifetime 250 ms
                /// is valid up to and including 1250 ms.
                /// </summary>
                public bool IsValid(Time currentTime)
                {
                    var timeLimit = FirstCastTime + DeltaTime.FromMiliseconds(AbilityCastLifeTimeMiliseconds);

					return currentTime <= timeLimit;
                }
            }

            /// <summary>
            /// Drops all four pending casts at once by replacing each with the null structure.
            /// </summary>
            public void Reset()
            {
                _currentCastCallback = CastCallbackStructure.Null;
                _summonPowerCastCallback = CastCallbackStructure.Null;
                _lastAttackCastCallback = CastCallbackStructure.Null;
                _pressedAttackCastCallback = CastCallbackStructure.Null;
            }
        }

        /// <summary>
        /// Terminal state: on re-entry it zeroes MoveDelta so no step computed by Moving is carried
        /// over.
        /// </summary>
        protected class HumanInputEndState : BaseState<MicroAI, HumanInputState>
        {
            public HumanInputEndState(MicroAI context)
                : base(context)
            {

            }

            public override void ReInit()
            {
                _context.MoveDelta = Vector.Zero;
            }
        }

        /// <summary>
        /// Entry state that chooses a target for the active slot and hands over to Moving or
        /// Action.
        /// </summary>
        protected class HumanInputIdleState : BaseState<MicroAI, HumanInputState>
        {
            public HumanInputIdleState(MicroAI context)
                : base(context)
            {

            }

            public override void Enter()
            {
                var slotInfo = _context.GetActiveActionSlotInfo();

                // A slot whose selector or unit data is missing is logged and left unhandled: no
                // state switch happens, so the machine stays Idle.
                if (slotInfo != null)
                {
                    if (slotInfo.TargetSelector == null || slotInfo.TargetSelector.UnitData == null)
                    {
                        Log.e("Error(harmless?). TargetSelector is null due to icorrect ability slot ID. Most probably provided slot id is not valid for current unit");
                        return;
                    }
                } 

                // Set before the search; the Action state may clear it again.
                _context.WouldAttack = true;
                if (slotInfo != null)
                {
                    // For example, a slot 0 auto-attack searches only within its effect range,
                    // while a live strong target widens the search to StrongTargetFindRange.
                    float range = _context.TargetFindRange(_context.Owner, slotInfo, _context.MicroAITarget.StrongTarget != null, _context.IsAutoattaking);
                    // A strong target is kept as-is when it still passes every check within that
                    // range.
                    bool isStrongTargetValid = _context.IsTargetValid(_context.MicroAITarget.StrongTarget, _context.Owner, range, slotInfo.TargetSelector.UnitData.Side, slotInfo.TargetSelector.UnitData.Priorities, slotInfo.TargetSelector.UnitData.Targetable,  _context.World);
                    IUnit target = _context.MicroAITarget.StrongTarget;
                    if (!isStrongTargetValid)
                    {
                        // Otherwise every unit of the slot's side and class mask within range
                        // becomes a candidate.
                        List<IUnit> targets = _context.Finder.GetAllTargets(_context.World, _context.Owner.Position, range, slotInfo.TargetSelector.UnitData.Side, slotInfo.TargetSelector.UnitData.ClassMask);
                        bool isTargetValid = _context.IsTargetValid(_context.MicroAITarget.WeakTarget, _context.Owner, range, slotInfo.TargetSelector.UnitData.Side, slotInfo.TargetSelector.UnitData.Priorities, slotInfo.TargetSelector.UnitData.Targetable, _context.World);
                        // The weak target goes to GetBestTarget only when it is still valid and
                        // its reset delay has not passed; in every other case null goes in that
                        // argument.
                        if (!isTargetValid || _context.MicroAITarget.IsWeakTargetCanBeChanged)
                        {
                            target = _context.Filter.GetBestTarget(_context.World, _context.Finder, targets, _context.Owner.Position, slotInfo.TargetSelector.UnitData.Range, null, slotInfo.TargetSelector.UnitData.Priorities.ToArray());
                        }
                        else
                        {
                            target = _context.Filter.GetBestTarget(_context.World, _context.Finder, targets, _context.Owner.Position, slotInfo.TargetSelector.UnitData.Range, _context.MicroAITarget.WeakTarget, slotInfo.TargetSelector.UnitData.Priorities.ToArray());
                        }
                    }

                    // Also overwrites the weak target and restarts its reset delay, even when the
                    // strong target was kept.
                    _context.MicroAITarget.SetTarget(target, _context.World.TickStart);

                    if (_context.MicroAITarget.Target != null)
                    {
                        // Distance is measured to the target's body and compared with the effect
                        // range, not the search range, so a target found far away leads to Moving.
                        float distance = _context.World.GeometryManager.DistanceToUnitBody(_context.Owner, _context.MicroAITarget.Target);
                        if (distance > _context.EffectRangeForData(slotInfo))
                        {
                            StateMachine.SwitchState(HumanInputState.Moving);
                        }
                        else
                        {
                            StateMachine.SwitchState(HumanInputState.Action);
                        }
                    }
                    else
                    {
                        // With no target, Action decides what to do with an invalid target.
                        StateMachine.SwitchState(HumanInputState.Action);
                    }
                }
            }
        }

        /// <summary>
        /// Aims the active ability at the chosen target or along the facing direction, then always
        /// switches to End.
        /// </summary>
        protected class HumanInputActionState : BaseState<MicroAI, HumanInputState>
        {
            public HumanInputActionState(MicroAI context)
                : base(context)
            {

            }

            public override void Enter()
            {
                var slotInfo = _context.GetActiveActionSlotInfo();
                // Uses the effect range, so a target that is found but not yet within reach counts
                // as invalid here.
                bool isTargetValid = _context.IsTargetValid(_context.MicroAITarget.Target, _context.Owner, _context.EffectRangeForData(slotInfo), slotInfo.TargetSelector.UnitData.Side, slotInfo.TargetSelector.UnitData.Priorities, slotInfo.TargetSelector.UnitData.Targetable, _context.World);
                if (isTargetValid)
                {
                    _context.UniversalTarget = _context.CurrentAbilitySelector.AimToUnit(_context.World, _context.Owner, _context.MicroAITarget.Target);
                    if (_context.UniversalTarget.HasEntity && _context.UniversalTarget.TargetAsEntity.Equals(_context.Owner.Id) && _context.ActiveActionType == JoystickButtonType.ATTACK)
                    {
                        _context.UniversalTarget = _context.CurrentAbilitySelector.AimToUnit(_context.World, _context.Owner, _context.MicroAITarget.Target);
                    }
                }
                else
                {
                    // A targetable ability has nothing to aim at without a valid unit, so the
                    // action is marked unavailable.
                    if (slotInfo.TargetSelector.UnitData.Targetable)
                    {
                        if (_context.ActiveActionType != JoystickButtonType.ATTACK)
                            _context.WouldAttack = false; //В случае с ATTACK атаку столбу все же отправляем, потому что неизвестно где первое появление клиента в бою и кого он хочет атаковать
                        _context.IsActionAvailable = false;
                    }
                    else
                    {
                        // An untargetable ability is aimed ahead along the facing.
                        // AimFromJoystickData multiplies power by the attack range: AutoCastRange
                        // 0.5 with AttackRange 6 aims 3 units ahead.
                        Vector direction = _context.Owner.Direction.Direction;
                        float power = slotInfo.TargetSelector.UnitData.AutoCastRange;
                        _context.UniversalTarget = _context.CurrentAbilitySelector.AimFromJoystickData(_context.World, _context.Owner, power, direction);
                    }
                    
                }
                // Reaching End disables the AI and raises OnWorkEnded through MicroAI.SwitchState.
                StateMachine.SwitchState(HumanInputState.End);
            }
        }

        /// <summary>
        /// The only state here that implements IMicroAIState, so MicroAI.Execute runs it on every
        /// tick while it is current.
        /// </summary>
        protected class HumanInputMovingState : BaseState<MicroAI, HumanInputState>, MicroAI.IMicroAIState
        {
            public HumanInputMovingState(MicroAI context)
                : base(context)
            {

            }

            /// <summary>
            /// Runs once per tick. It writes one tick's movement into MoveDelta, or switches to
            /// Action when the target is in reach or lost.
            /// </summary>
            public void Execute(IWorld world)
			{
                TimeSpan idlePeriod = _context.Owner.CurrentIdlePeriod;

                var slotInfo = _context.GetActiveActionSlotInfo();
                // Unlike TargetFindRange, this has no auto-attack case: it uses the strong-target
                // range if one is set, else the selector range.
                float range = _context.MicroAITarget.StrongTarget != null ? _context.Config.StrongTargetFindRange : slotInfo.TargetSelector.UnitData.Range;
                bool isTargetValid = _context.IsTargetValid(_context.MicroAITarget.Target, _context.Owner, range, slotInfo.TargetSelector.UnitData.Side, slotInfo.TargetSelector.UnitData.Priorities, slotInfo.TargetSelector.UnitData.Targetable, _context.World);

                if (isTargetValid)
                {
                    float distance = world.GeometryManager.DistanceToUnitBody(_context.Owner, _context.MicroAITarget.Target);
                    if (distance > _context.EffectRangeForData(slotInfo))
                    {
                        Vector moveDirection = _context.MicroAITarget.Target.Position - _context.Owner.Position;
                        // Example: distance 10 at speed 5 takes 2 s. With a 0.5 s idle period the
                        // step is the unit direction times 5 times 0.5, that is 2.5 units. If the
                        // target is reachable within the period, the full centre-to-centre offset
                        // is used instead.
                        DeltaTime timeToTarget = DeltaTime.FromSeconds(distance / _context.Owner.Speed);

                        Vector moveDelta = Vector.Zero;
                        if (timeToTarget < idlePeriod.Length)
                        {
                            moveDelta = moveDirection;
                        }
                        else
                        {
                            moveDelta = moveDirection.Normalized() * _context.Owner.Speed * (float)idlePeriod.Length.Seconds;
                        }

                        _context.MoveDelta = moveDelta;
                    }
                    else
                    {
                        // Within effect range the unit stops moving and acts.
                        StateMachine.SwitchState(HumanInputState.Action);
                    }
                }
                else
                {
                    // A target that died, left range or became untargetable also ends the approach
                    // through Action.
                    StateMachine.SwitchState(HumanInputState.Action);
                }
            }
        }

        /// <summary>
        /// Holds three targets. The strong target is set from outside and validated each tick. The
        /// weak target is the last chosen one and has a reset delay. The temporary target is the
        /// one used by the current run and is cleared when End is reached.
        /// </summary>
        protected class MicroAITarget
		{

			/// <summary>
			/// Recomputed by TryResetWeakTarget and consulted by the Idle state when choosing a
			/// target.
			/// </summary>
			public bool IsWeakTargetCanBeChanged = true;

			/// <summary>
			/// Default no-op handlers let Invoke be called without a null check.
			/// </summary>
			public Action<IUnit> StrongTargetChanged = (a) => {};
			public Action<IUnit> TargetToAttackChanged = (a) => {};

			public IUnit StrongTarget
			{
				get
				{
					return _strongTarget;
				}
				set
				{
					// Listeners are notified only on an actual change, so assigning the same unit
					// again is silent.
					if (_strongTarget != value)
					{
						_strongTarget = value;
						StrongTargetChanged.Invoke(_strongTarget);
					}
				}
			}

			public IUnit WeakTarget
			{
				get
				{
					return _weakTarget;
				}
			}

			/// <summary>
			/// Does nothing when there is no weak target. Otherwise it reports null to
			/// TargetToAttackChanged even though the temporary target is untouched, and records the
			/// reset time.
			/// </summary>
			public void ResetWeakTarget(Time time)
			{
				if (_weakTarget != null)
				{
					_weakTarget = null;
					TargetToAttackChanged.Invoke(null);
					_lastTargetResetTime = time;
				}
			}

			public UserInputConfig Config
			{
				get;
				set;
			}

			public IUnit Target
			{
				get
				{
					return _tempTarget;
				}
			}

			/// <summary>
			/// The weak target and timestamp are always overwritten. The temporary target and its
			/// change event update only when the unit differs.
			/// </summary>
			public void SetTarget(IUnit target, Time time)
			{
				_weakTarget = target;
				_lastTargetResetTime = time;
				if (_tempTarget != target)
				{
					_tempTarget = target;
					TargetToAttackChanged.Invoke(target);
				}
			}

			/// <summary>
			/// Clears silently, without raising TargetToAttackChanged.
			/// </summary>
			public void ResetTempTarget()
			{
				_tempTarget = null;
			}

			/// <summary>
			/// Both targets are limited by StrongTargetFindRange. A null target fails validation,
			/// but clearing it again raises no event because both setters ignore no-op changes.
			/// </summary>
			public void ValidateTargets(IUnit caster, IWorld world)
			{
				if (!ValidateTarget(_strongTarget, caster, world))
				{
					StrongTarget = null;
				}
				if (!ValidateTarget(_weakTarget, caster, world))
				{
					ResetWeakTarget(world.TickStart);
				}
			}

			private bool ValidateTarget(IUnit target, IUnit caster, IWorld world)
			{
				if (target != null)
				{
					float distance = world.GeometryManager.DistanceToUnitBody(caster, target);
					// Needs Config to be assigned; the range check reads it on every call.
					if (distance > Config.StrongTargetFindRange || !target.CanBeTargetFor(caster.Role) || !target.IsAlive)
					{
						return false;
					}
				}
				else
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Example: last reset at 2000 ms with a 500 ms delay gives false until 2500 ms and
			/// true from then on.
			/// </summary>
			public void TryResetWeakTarget(Time currentTime)
			{
				IsWeakTargetCanBeChanged = currentTime.CompareTo(_lastTargetResetTime + DeltaTime.FromMiliseconds(Config.WeakTargetResetDelayMiliseconds)) >= 0;
			}

			private IUnit _weakTarget;
			private IUnit _strongTarget;
			private IUnit _tempTarget;

			/// <summary>
			/// Starts at Time.Infinity rather than at a real tick time.
			/// </summary>
			private Time _lastTargetResetTime = Time.Infinity;
		}

		/// <summary>
		/// Joystick input that clears itself once fadeTime has accumulated through Update calls
		/// since the last Set.
		/// </summary>
		protected class JoystickWithFade
		{

			public JoystickWithFade(double fadeTime)
			{
				mFadeTime = fadeTime;
			}

			public float MovePower
			{
				get
				{
					return mMovePower;
				}
			}

			/// <summary>
			/// Direction scaled by power; this is zero after a reset.
			/// </summary>
			public Vector MoveDirection
			{
				get
				{
					return mMoveDirection * mMovePower;
				}
			}

			/// <summary>
			/// mTime of -1 marks the clock as stopped, so Update stops counting.
			/// </summary>
			public void Reset()
			{
				Set(Vector.Zero, 0.0f);
				mTime = -1.0;
			}

			/// <summary>
			/// Each Set restarts the fade clock from zero.
			/// </summary>
			public void Set(Vector direction, float power)
			{
				mMovePower = power;
				mMoveDirection = direction;
				mTime = 0.0;
			}

			/// <summary>
			/// Example: with fade 0.1, a Set followed by Update(0.06) twice reaches 0.12 and
			/// resets. A stopped clock stays at -1, below any positive fade time.
			/// </summary>
			public void Update(double dTime)
			{
				if (mTime >= 0.0)
				{
					mTime += dTime;
				}

				if (mTime >= mFadeTime)
				{
					mTime = -1.0f;
					Reset();
				}
			}

			private readonly double mFadeTime;
			private Vector mMoveDirection = Vector.Zero;
			private float mMovePower;
			private double mTime;
		}

		/// <summary>
		/// State machine over HumanInputState that holds the targeting context the states read and
		/// write. Activate turns it on and off, and Execute runs it once per tick.
		/// </summary>
		protected class MicroAI : FiniteStateMachine<HumanInputState>
		{
			public MicroAI()
			{
				// Fade time is in the same units as the dTime passed to JoystickWithFade.Update.
				Joystick = new JoystickWithFade(0.1f);
			}

			public JoystickWithFade Joystick
			{
				get;
				private set;
			}

			public TargetFinder Finder
			{
				get;
				private set;
			}

			public IUnit Owner
			{
				get;
				private set;
			}

			public PriorityFilter Filter
			{
				get;
				private set;
			}

			/// <summary>
			/// The setter forwards the config to MicroAITarget only when it exists. Init replaces
			/// MicroAITarget with one that has no config, so Config must be assigned after Init.
			/// </summary>
			public UserInputConfig Config
			{
				get
				{
					return _config;
				}
				set
				{
					_config = value;
					if (MicroAITarget != null)
					{
						MicroAITarget.Config = _config;
					}
				}
			}

			public System.Action OnWorkEnded = () => {};

			/// <summary>
			/// Resets per-owner state and creates a fresh MicroAITarget. World is not set here, yet
			/// Activate reads it, so it must be assigned before activation.
			/// </summary>
			public void Init(IUnit owner, TargetFinder finder, PriorityFilter filter)
			{
				Owner = owner;
				Filter = filter;
				Finder = finder;
				MoveDelta = Vector.Zero;
				ActiveActionType = JoystickButtonType.ATTACK;
				IsActionAvailable = false;
				MicroAITarget = new MicroAITarget();
			}

			/// <summary>
			/// A null target fails. Otherwise the target must be alive, targetable by the caster's
			/// role, in range, of the right side and of a class matching at least one priority. An
			/// empty priority list rejects every target.
			/// </summary>
			public bool IsTargetValid(IUnit currentTarget, IUnit caster, float attackRange, UnitSide unitSideInAbility, IEnumerable<UnitClassValue> priorities, bool isTargetableAbility, IWorld world)
			{
				bool result = currentTarget != null;
				if (result == true)
				{
					result = result && currentTarget.IsAlive;
					result = result && currentTarget.CanBeTargetFor(caster.Role);
					result = result && CanEffectTarget(caster, attackRange, currentTarget, world);
					result = result && IsTargetSideCompare(unitSideInAbility, Finder.GetUnitSide(currentTarget, world));
					bool classMatches = false;
					foreach (UnitClassValue classValue in priorities)
					{
						if (classValue.Matches(currentTarget.ClassType, false))
						{
							classMatches = true;
							break;
						}
					}
                    result = result && classMatches;
                }
				
				return result;
			}
			/// <summary>
			/// The caster counts as in range of itself whatever the radius; a null target fails.
			/// </summary>
			public bool CanEffectTarget(IUnit caster, float radius, IUnit target, IWorld world)
			{
				bool result = false;
				if (target != null)
				{
					if(caster.Id != target.Id)
					{
						float distance = world.GeometryManager.DistanceToUnitBody(caster, target);
						result = distance <= radius;
					}
					else
					{
						result = true;
                    } 
				}
				
				return result;
			}

			/// <summary>
			/// A Neutral ability side accepts targets of any side.
			/// </summary>
			public bool IsTargetSideCompare(UnitSide unitSideInAbility, UnitSide targetSide)
			{
				bool result = false;
				if (unitSideInAbility == UnitSide.Neutral)
				{
					result = true;
				}
				else
				{
					result = unitSideInAbility == targetSide;
				}

				return result;
			}

			/// <summary>
			/// The slot 0 auto-attack case takes precedence over a strong target, keeping the
			/// search within effect range.
			/// </summary>
			public float TargetFindRange(IUnit caster, IAbilitySlotInfo info, bool hasStrongTarget, bool isAutoattack)
			{
				float range = info.TargetSelector.UnitData.Range;

                if (info.SlotTypeId == 0 && isAutoattack)
                {
                    range = EffectRangeForData(info);
                }
                else if (hasStrongTarget)
				{
					range = Config.StrongTargetFindRange;
				}

				return range;
			}

			/// <summary>
			/// A zero AttackRange falls back to the area radius: AttackRange 0 with
			/// AreaOfTargetRadius 3 gives 3.
			/// </summary>
			public float EffectRangeForData(IAbilitySlotInfo info)
			{
				var effectRange = info.TargetSelector.GeomData.AttackRange == 0 ? info.TargetSelector.GeomData.AreaOfTargetRadius : info.TargetSelector.GeomData.AttackRange;
                return effectRange;
			}

			public IAbilitySlotInfo GetActiveActionSlotInfo()
			{
				return GetActiveActionSlotInfo(ActiveActionType);
			}

			/// <summary>
			/// When GetSlot yields AbilitySlotType.None the result is null, and callers must handle
			/// that.
			/// </summary>
			public IAbilitySlotInfo GetActiveActionSlotInfo(JoystickButtonType activeActionType)
			{
				IAbilitySlotInfo slotInfo = null;
				int slotId = -1;
                AbilitySlotType type = GetSlot(activeActionType, out slotId);

				if(type != AbilitySlotType.None)
				{
					slotInfo = Owner.AbilitySet.GetSlotInfo(type, slotId);
				}

				return slotInfo;
			}

			/// <summary>
			/// Milliseconds after activation during which a non-forced deactivation is refused.
			/// </summary>
			private const int UninterruptedTime = 300;

			/// <summary>
			/// Refreshed on every state switch; it is null for states without Execute, which then
			/// do nothing per tick.
			/// </summary>
			private MicroAI.IMicroAIState _currentMicroAIState;

			private Time _lastStartTime;

			private bool _enable;

		    public bool IsAutoattaking = false;

			public bool WouldAttack = true;

			public Geom2d.Vector MoveDelta;
			public MicroAITarget MicroAITarget;
			/// <summary>
			/// Aim result written by the Action state.
			/// </summary>
			public UniversalTarget UniversalTarget;
			public JoystickButtonType ActiveActionType;
			/// <summary>
			/// False after Init; the Action state clears it when a targetable ability has no valid
			/// target.
			/// </summary>
			public bool IsActionAvailable;
			public Vector ActionDirection;
			public float ActionPower;
			public TargetSelector CurrentAbilitySelector;
			private UserInputConfig _config;
			public IWorld World;

			public bool Enable
			{
				get
				{
					return _enable;
				}
			}

			/// <summary>
			/// Enabling stamps the start time and enters Idle. Disabling without force is refused
			/// within 300 ms of the start: started at 1000 ms, a request at 1200 ms returns true,
			/// while one at 1300 ms succeeds. The return value is the resulting enabled state.
			/// </summary>
			public bool Activate(bool value, bool force = false)
			{
				if (_enable != value)
				{
					if (value)
					{
						_lastStartTime = World.TickStart;

						_enable = value;

						SwitchState(HumanInputState.Idle);
					}
					else
					{
						if (!force && World.TickStart.CompareTo(_lastStartTime + DeltaTime.FromMiliseconds(UninterruptedTime)) < 0)
						{
							return _enable;
						}

						_enable = value;

						SwitchState(HumanInputState.End);
					}
				}

				return _enable;
			}

			/// <summary>
			/// Reaching End disables the AI, notifies OnWorkEnded and clears the temp target. The
			/// cached IMicroAIState is null for states that have no Execute.
			/// </summary>
			public override void SwitchState(HumanInputState nextStateType, bool force = false)
			{
				base.SwitchState(nextStateType, force);
				if (CurrentStateType == HumanInputState.End)
				{
					_enable = false;
					OnWorkEnded();
					MicroAITarget.ResetTempTarget();
				}
				// Cast after the base switch, so the cache reflects whichever state is current
				// once the switch completes.
				_currentMicroAIState = _currentState as MicroAI.IMicroAIState;
			}

			/// <summary>
			/// Targets are validated first so that dead or distant ones are dropped before the
			/// current state uses them; Finder is refreshed after the state has run.
			/// </summary>
			public void Execute(IWorld world)
			{
				MicroAITarget.ValidateTargets(Owner, world);

				if (_currentMicroAIState != null)
				{
					_currentMicroAIState.Execute(world);
				}
				Finder.Refresh(world);
			}

			/// <summary>
			/// Implemented by states that need per-tick work rather than only Enter.
			/// </summary>
			public interface IMicroAIState
			{
				void Execute(IWorld world);
			}
		}

        /// <summary>
        /// Aims one ability through a logic object built from its data. The params are passed by
        /// reference on each aim, so LocalPosition, Direction, Position and GetTarget report the
        /// latest aim.
        /// </summary>
        protected class TargetSelector : ITargetSelector
        {
            private readonly ITargetSelectorData mTargetSelectorResData;
            private readonly TargetSelectorLogic mTargetSelectorLogic;
            private TargetSelectorParams mTargetSelectorParams;

            public TargetSelector(ITargetSelectorData targetSelectorResData)
            {
                mTargetSelectorResData = targetSelectorResData;
                mTargetSelectorLogic = TargetSelectorLogic.Construct(targetSelectorResData);
                mTargetSelectorParams = new TargetSelectorParams();
            }

            public UniversalTarget AimFromJoystickData(IWorld world, IUnit controlledUnit, float power, Vector direction)
            {
                // The offset is power times attack range along direction, so power 1 aims exactly
                // at the attack range.
                return mTargetSelectorLogic.AimTo(world, controlledUnit, power * mTargetSelectorResData.GeomData.AttackRange * direction,
                    ref mTargetSelectorParams);
            }

            public UniversalTarget AimToUnit(IWorld world, IUnit controlledUnit, IUnit targetUnit)
            {
                return mTargetSelectorLogic.AimTo(world, controlledUnit, targetUnit, ref mTargetSelectorParams);
            }

            public Vector LocalPosition
            {
                get
                {
                    return mTargetSelectorParams.LocalPosition;
                }
            }

            public Vector Direction
            {
                get
                {
                    return mTargetSelectorParams.Direction;
                }
            }

            public ITargetSelectorData Data
            {
                get
                {
                    return mTargetSelectorResData;
                }
            }

            public UniversalTarget GetTarget()
            {
                return mTargetSelectorParams.Target;
            }

            /// <summary>
            /// Returns an empty array rather than null when nothing is selected.
            /// </summary>
            public IEnumerable<IUnit> SelectedUnits()
            {
                return mTargetSelectorParams.SelectedUnits ?? new IUnit[0];
            }

            public Vector Position
            {
                get
                {
                    return mTargetSelectorParams.Position;
                }
            }
        }

        protected partial class ChunkInterpolator : IChunkInterpolator
        {
            /// <summary>
            /// Raised when persistent data arrives while a temporary chunk is the applied one, so
            /// temporary effects can be discarded.
            /// </summary>
            public event Action DropTemporaryChainEffect;

            /// <summary>
            /// One millisecond under the world's prediction limit, for example 200 ms gives 199 ms.
            /// Without a world the result is -1 ms.
            /// </summary>
            private void RefreshMaxTemporaryChainLength()
            {
                mMaxTemporaryChainLength = (mWorld != null ? mWorld.MaxPredictionLength : DeltaTime.Zero) - DeltaTime.FromMiliseconds(1);
            }

		    public ChunkInterpolator(Interpolators.IInterpolator interpolator, Time startTime)
                : this(interpolator, startTime, null)
		    {
		    }

		    private readonly Interpolators.IInterpolator mInterpolator;
		    private readonly PersistentChunkChain mPersistentChunkChain;
		    private readonly TemporaryChunkChain mTemporaryChunkChain;
		    private ChunkInterpolator.Chunk mLastExtractedChunk;
		    private ChunkInterpolator.Chunk mLastAppliedChunk;

            public Interpolators.IInterpolatorView Interpolator
            {
                get { return mInterpolator; }
            }

            private DeltaTime mMaxTemporaryChainLength;

		    private readonly IUntrustedWorld mWorld;

            /// <summary>
            /// Both chains and both last-chunk markers start empty at startTime, and the
            /// interpolator starts on a zero-length span there.
            /// </summary>
            public ChunkInterpolator(Interpolators.IInterpolator interpolator, Time startTime, IUntrustedWorld world)
		    {
		        mInterpolator = interpolator;
                mInterpolator.PrepareInterpolation(DeltaTime.Zero, new TimeSpan(startTime, startTime));
		        mPersistentChunkChain = new PersistentChunkChain(startTime);
		        mTemporaryChunkChain = new TemporaryChunkChain(startTime);
                mLastExtractedChunk = new Chunk(startTime);
                mLastAppliedChunk = new Chunk(startTime);
		        mWorld = world;

		        RefreshMaxTemporaryChainLength();
		    }

		    public TimeSpan CurrentChunkTimeSpan
		    {
		        get { return mLastAppliedChunk.TimeSpan; }
		    }

		    public Time Cursor
		    {
		        get { return mInterpolator.ViewTime; }
		    }

		    public bool IsCurrentChunkPersistent
		    {
		        get { return mLastAppliedChunk.IsPersistent; }
		    }

		    /// <summary>
		    /// The end is the temporary chain end capped at persistent end plus the limit, and the
		    /// start never passes the end. Example: persistent end 1000, limit 199, temporary end
		    /// 1300 gives end 1199; an applied start of 1250 is pulled back to 1199.
		    /// </summary>
		    private TimeSpan InterpolationTimeSpan
		    {
		        get
		        {
                    var end = Time.Min(mTemporaryChunkChain.End, mPersistentChunkChain.End + mMaxTemporaryChainLength);

                    var start = mLastAppliedChunk.TimeSpan.Start;
                    start = Time.Min(start, end);
                    return new TimeSpan(start, end);
                }
		    }

		    /// <summary>
		    /// Runs from the persistent end up to the full prediction length past it, one
		    /// millisecond more than InterpolationTimeSpan allows.
		    /// </summary>
		    public TimeSpan TemporaryChainTimeSpan
		    {
		        get
		        {
		            var start = mPersistentChunkChain.End;
                    var end = Time.Min(mTemporaryChunkChain.End, mPersistentChunkChain.End + mMaxTemporaryChainLength + DeltaTime.FromMiliseconds(1));

		            return new TimeSpan(start, end);
		        }
		    }

		    /// <summary>
		    /// Returns 1 when bit 1 of the history is clear, that is when the persistent chunk
		    /// before the latest was marked NoInterpolation. Otherwise it is the elapsed fraction
		    /// of the applied chunk: span 1000–1100 with cursor 1050 gives 0.5, capped at 1.
		    /// </summary>
		    public float NormalizedTime
		    {
		        get
		        {
                    if((mInterpolatabilityHistory & 0x2) == 0)
                        return 1;

                    var cursor = mInterpolator.ViewTime;
                    var timeSpan = mLastAppliedChunk.TimeSpan;
                    if (timeSpan.Length.MilliSeconds <= 0)
                        return 1;

                    var normalizedTime = (cursor - timeSpan.Start) / timeSpan.Length;
                    return System.Math.Min(1, normalizedTime);
		        }
		    }

		    /// <summary>
		    /// Only queues the chunk; the chains change on the next AdvanceCursor.
		    /// </summary>
		    public void Append(IChunk chunk, bool persistent)
		    {
		        mChunksToAppend.Enqueue(new KeyValuePair<IChunk, bool>(chunk, persistent));
		    }

		    /// <summary>
		    /// After clearing the temporary chain, the pending queue is rebuilt only when it holds
		    /// a temporary entry, keeping the persistent entries in their order.
		    /// </summary>
		    public void ClearTemporaryChunks()
		    {
		        mTemporaryChunkChain.Clear();

		        bool hasPersistentApending = false;
		        foreach (var chunk in mChunksToAppend)
		        {
		            if (!chunk.Value)
		            {
		                hasPersistentApending = true;
		                break;
		            }
		        }

		        if (hasPersistentApending)
		        {
                    var arrayResidual = mChunksToAppend.ToArray();
		            mChunksToAppend.Clear();
		            foreach (var chunkIt in arrayResidual)
		            {
		                if (chunkIt.Value)
		                    mChunksToAppend.Enqueue(chunkIt);
		            }
		        }
		    }

		    /// <summary>
		    /// One bit per extracted persistent chunk, newest in bit 0, set when the chunk allows
		    /// interpolation; -1 starts with every bit set.
		    /// </summary>
		    private int mInterpolatabilityHistory = -1;

		    private readonly Queue<KeyValuePair<IChunk, bool>> mChunksToAppend = new Queue<KeyValuePair<IChunk, bool>>();
            /// <summary>
            /// Applied temporary chunks, passed to the temporary chain when it is trimmed against a
            /// new persistent end.
            /// </summary>
            readonly CycleQueue<ITemporaryChunk> mAppliedTemporaryChunks = new CycleQueue<ITemporaryChunk>();

		    /// <summary>
		    /// For a persistent chunk, the temporary chain is trimmed to the new persistent end. A
		    /// temporary last-extracted chunk is replaced by an empty one at the persistent start.
		    /// If the applied chunk was temporary, it is replaced the same way and
		    /// DropTemporaryChainEffect is raised.
		    /// </summary>
		    private void DoAppend()
		    {
		        while (mChunksToAppend.Count > 0)
		        {
		            var chunkIt = mChunksToAppend.Dequeue();

		            var chunk = chunkIt.Key;
		            var persistent = chunkIt.Value;

                    if(persistent)
                    {
                        mPersistentChunkChain.Append(chunk);
                        mTemporaryChunkChain.TrimAndShiftAndAppend(mPersistentChunkChain.End, mAppliedTemporaryChunks);

                        if(!mLastExtractedChunk.IsPersistent)
                            mLastExtractedChunk = new Chunk(mPersistentChunkChain.Start);

                        if(!mLastAppliedChunk.IsPersistent)
                        {
                            mLastAppliedChunk = mLastExtractedChunk;
                            if (DropTemporaryChainEffect != null)
                            {
                                DropTemporaryChainEffect.Invoke();
                            }
                        }
                    }
                    else
		                mTemporaryChunkChain.Append(chunk as ITemporaryChunk);
		        }
		    }

		    /// <summary>
		    /// The order matters: refresh the limit, drain the queue, move the view time by dTime,
		    /// and apply every chunk that has started. Then persistent chunks keep being extracted
		    /// until one carries data.
		    /// </summary>
		    public void AdvanceCursor(DeltaTime dTime)
		    {
                RefreshMaxTemporaryChainLength();

		        DoAppend();
				
                mInterpolator.PrepareInterpolation(dTime, InterpolationTimeSpan);
		        while(HasChunksToUse(true) && ShowNextChunkToUse().TimeSpan.Start <= mInterpolator.ViewTime)
		        {
		            UseNextChunk();
		        }

                while (HasChunksToUse(false) && (mLastExtractedChunk.Data == null || !mLastExtractedChunk.Data.HasData))
		        {
		            UseNextChunk();
		        }
		    }

		    /// <summary>
		    /// Returns true only when the current chunk is temporary and the whole temporary chain
		    /// was applied to the target.
		    /// </summary>
		    public bool ApplyTemporaryChain(IPredictionTarget target)
            {
			    if(!IsCurrentChunkPersistent)
                {
                    mTemporaryChunkChain.ApplyTo(target);
                    return true;
			    }

                return false;
		    }

            /// <summary>
            /// Passing false restricts the check to the persistent chain.
            /// </summary>
            private bool HasChunksToUse(bool allowTemporary)
            {
                return !mPersistentChunkChain.IsEmpty || (allowTemporary && !mTemporaryChunkChain.IsEmpty);
            }

            /// <summary>
            /// Peeks at the persistent head first, then the temporary one.
            /// </summary>
            private Chunk ShowNextChunkToUse()
            {
                Chunk nextChunk;
                if (!mPersistentChunkChain.ShowHeadChunk(out nextChunk))
                    mTemporaryChunkChain.ShowHeadChunk(out nextChunk);
                return nextChunk;
            }

		    /// <summary>
		    /// Persistent chunks take priority. A chunk with data becomes the applied one: the
		    /// interpolator is re-prepared with zero dTime over the new span before Apply. If both
		    /// chains are empty, an empty chunk starting at the previous end is recorded instead.
		    /// </summary>
		    private void UseNextChunk()
		    {
                Chunk nextChunk;
                if (mPersistentChunkChain.ExtractHeadChunk(out nextChunk) || mTemporaryChunkChain.ExtractHeadChunk(out nextChunk))
                {
                    mLastExtractedChunk = nextChunk;

                    if(mLastExtractedChunk.IsPersistent)
                    {
                        mInterpolatabilityHistory <<= 1;
                        if (!mLastExtractedChunk.Data.NoInterpolation)
                            mInterpolatabilityHistory |= 0x1;
                    }

                    if (mLastExtractedChunk.Data.HasData)
                    {
                        mLastAppliedChunk = mLastExtractedChunk;

                        mInterpolator.PrepareInterpolation(DeltaTime.Zero, InterpolationTimeSpan);
                        mLastAppliedChunk.Data.Apply();

                        if (!mLastExtractedChunk.IsPersistent)
                            mAppliedTemporaryChunks.Enqueue(mLastAppliedChunk.Data as ITemporaryChunk);
                    }
                }
                else
                {
                    mLastExtractedChunk = new Chunk(mLastExtractedChunk.TimeSpan.End);
			    }
		    }
        }
    }
}
