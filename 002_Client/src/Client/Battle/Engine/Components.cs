/*
 * Part of Shared.Battle.Common: the components of the battle's entities. Each changeable component
 * reads and writes its state in a chunk (Serialize, in the field order it lists) and reports
 * itself to the entity's listener once changed. Positions and dispatch progress are known at the
 * end of each chunk; the view interpolates from the chunk's start (the previous end) to it.
 * CollisionBody is a unit's circle in the world's movement.
 */
using System;
using System.Collections.Generic;
using Geom2d;
using Shared.BinarySerializer;
using Shared.Battle.Components;
using Shared.CommonData;

namespace Shared.Battle
{
    public abstract partial class Common
    {
        #region entity components

        /// <summary>
        /// Holds the player role the entity was created with; the role cannot change afterwards,
        /// and the component has no chunk state and reports nothing to the listener.
        /// </summary>
        protected sealed class EntityRoleComponent : IEntityRoleComponent
        {
            private readonly BattleTopology.PlayerRole mRole;

            public EntityRoleComponent(BattleTopology.PlayerRole role)
            {
                mRole = role;
            }

            public BattleTopology.PlayerRole Role
            {
                get { return mRole; }
            }
        }

        /// <summary>
        /// Chunk: IsReadyForDestroy (bool).
        /// </summary>
        protected sealed class EntityCoreComponent : EntityComponent, IEntityCoreComponent
        {
            private bool mIsReadyForDestroy;

            /// <summary>
            /// The flag starts false, so a new entity is not ready for destroy until the setter or
            /// a read chunk says otherwise.
            /// </summary>
            public EntityCoreComponent(EntityData owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Set by the server once the entity may leave the battle.
            /// </summary>
            public bool IsReadyForDestroy
            {
                get { return mIsReadyForDestroy; }
                // Marks the component changed on every assignment, even when the value is the
                // same, so setting false over false still reports a change.
                set { mIsReadyForDestroy = value; MarkChanged(); }
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The whole chunk is this one bool. The same call writes the field on the writer
                // side and fills it on the reader side, bypassing the setter and so MarkChanged.
                saver.Add(ref mIsReadyForDestroy);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                // The cast picks the listener's overload for the core component interface.
                listener.RefreshComponent((IEntityCoreComponent)this);
            }
        }

        /// <summary>
        /// The entity's time: the server time its state is known up to. Chunk: Time.
        /// </summary>
        protected sealed class EntityTimeComponent : EntityComponent, IEntityTimeComponent
        {
            /// <summary>
            /// The end of the current chunk: the latest server time the state is known up to.
            /// </summary>
            private Time mTime;
            /// <summary>
            /// The start of the current chunk, which is where the previous chunk ended.
            /// </summary>
            private Time mChunkStart;

            public EntityTimeComponent(EntityData owner, Time creationTime)
                : base(owner)
            {
                // Both fields start at the creation time, so the first chunk is empty until
                // Advance moves mTime past it.
                mTime = creationTime;
                mChunkStart = creationTime;
            }

            public Time Time
            {
                get { return mTime; }
            }

            /// <summary>
            /// Moves the entity's time on (never back).
            /// </summary>
            public void Advance(Time time)
            {
                // The comparison is strict: an equal or earlier time changes nothing and marks
                // nothing. With mTime 10, Advance(8) and Advance(10) leave it at 10, while
                // Advance(12) sets 12 and marks the component changed.
                if (time > mTime)
                {
                    mTime = time;
                    MarkChanged();
                }
            }

            public TimeSpan MovePossibleTime
            {
                // Built from the current time and the chunk's length (mTime minus mChunkStart),
                // whereas CurTimeChunk passes the chunk's start and end. With the chunk start at
                // 10 and mTime at 14, this passes 14 and 4, and CurTimeChunk passes 10 and 14.
                get { return new TimeSpan(mTime, mTime - mChunkStart); }
            }

            public TimeSpan CurTimeChunk
            {
                get { return new TimeSpan(mChunkStart, mTime); }
            }

            public void FinalizeChunk()
            {
                // Closes the chunk: the next one starts at the current time, so CurTimeChunk has
                // zero length until Advance moves mTime on.
                mChunkStart = mTime;
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // On the reader side the old time becomes the chunk start before the new time is
                // read, so the received chunk runs from the last known time to the new one.
                // Assigning after the Add would leave the chunk empty. The writer side leaves the
                // chunk start alone.
                if (saver.isReader())
                    mChunkStart = mTime;
                saver.Add(ref mTime);
                return true;
            }

            /// <summary>
            /// Time changes are not reported to the listener.
            /// </summary>
            public override void Refresh(IEntityEventListener listener)
            {
            }
        }

        /// <summary>
        /// Where the entity is at the end of the chunk and which way it faces; the chunk's path runs
        /// from the previous end (the first position read is taken as a spawn, with no path).
        /// Chunk: position (Vector), rotation, external move percentage (float: the part of the
        /// path the entity did not walk itself, pushed or pulled).
        /// </summary>
        protected class PositionComponent : EntityComponent, IRegularPositionComponent, IPositionProvider
        {
            /// <summary>
            /// The start of the chunk's path; the view interpolates from here to mEnd.
            /// </summary>
            private Vector mStart;
            /// <summary>
            /// The end of the chunk's path, which is the position the entity reports.
            /// </summary>
            private Vector mEnd;
            private Rotation mRotation;
            private float mExternalMovePercentage;
            /// <summary>
            /// False until the first position arrives by SetPosition or by a read. That first
            /// position becomes both start and end, so a spawn has no path.
            /// </summary>
            private bool mPlaced;

            public PositionComponent(EntityData owner)
                : base(owner)
            {
            }

            public event Action<Vector> PositionChanged;

            public Vector Position
            {
                // The end of the chunk, not an interpolated point; GetPosition(t) gives points
                // along the path.
                get { return mEnd; }
            }

            public Rotation Rotation
            {
                get { return mRotation; }
            }

            public Rotation Direction
            {
                // Direction and Rotation return the same field.
                get { return mRotation; }
            }

            public Vector ChunkPath
            {
                // The vector from start to end. It is zero at spawn and after FinalizeChunk.
                get { return mEnd - mStart; }
            }

            public float ExternalMovePercentage
            {
                get { return mExternalMovePercentage; }
            }

            public bool HasMovements
            {
                // A path that NearZero accepts counts as no movement, so tiny drifts do not count
                // as moving.
                get { return !ChunkPath.NearZero(); }
            }

            public void GetPosition(float t, out Vector position, out Rotation direction)
            {
                // Linear interpolation along the chunk's path: t 0 gives the start and t 1 gives
                // the end. With start (0,0), end (4,0) and t 0.25 the position is (1,0). The
                // facing is the same for all t.
                position = Vector.Lerp(mStart, mEnd, t);
                direction = mRotation;
            }

            public Vector GetPosition(float t)
            {
                return Vector.Lerp(mStart, mEnd, t);
            }

            public Vector GetMoveDirection(float t)
            {
                var path = ChunkPath;
                // The path is a straight line, so the direction does not depend on t. When the
                // path is near zero, the facing is returned so a standing entity still has a
                // direction.
                return path.NearZero() ? mRotation.Direction : path.Normalized();
            }

            /// <summary>
            /// Ends the chunk at the position: the writer's side of the chunk.
            /// </summary>
            public bool SetPosition(TimeSpan timeSpan, Vector position, Rotation rotation)
            {
                // The new chunk starts where the last one ended. With the last end at (2,0),
                // SetPosition at (5,0) gives the path (3,0). On the first call, start and end are
                // the same position.
                mStart = mPlaced ? mEnd : position;
                mEnd = position;
                mRotation = rotation;
                mPlaced = true;
                MarkChanged();
                // The writer side raises PositionChanged at once with the new end; the reader side
                // raises it in OnDeserialized.
                RaisePositionChanged();
                return true;
            }

            public void SetExternalMovePercentage(float percentage)
            {
                // Stored as given, with no range check; the path and the position are not touched.
                mExternalMovePercentage = percentage;
                MarkChanged();
            }

            public void RotateToDirection(Rotation rotation)
            {
                // Turns the entity without moving it: start and end stay, so a pure turn makes no
                // path.
                mRotation = rotation;
                MarkChanged();
            }

            /// <summary>
            /// No move in the chunk: it starts and ends where the last one ended.
            /// </summary>
            public void FinalizeChunk()
            {
                // Does not mark the component changed; it only collapses the interpolation, so
                // ChunkPath is zero and HasMovements is false.
                mStart = mEnd;
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The old end is kept before the read overwrites mEnd, because it becomes the
                // start of the received chunk.
                var previous = mEnd;
                saver.Add(ref mEnd);
                saver.Add(ref mRotation);
                saver.Add(ref mExternalMovePercentage);
                // On the writer side the start stays as SetPosition left it; only the reader
                // derives it here.
                if (saver.isReader())
                {
                    // Same rule as SetPosition: after a previous position the path runs from the
                    // old end, and the first read is a spawn with start equal to end.
                    mStart = mPlaced ? previous : mEnd;
                    mPlaced = true;
                }
                return true;
            }

            protected override void OnDeserialized()
            {
                // Lets PositionChanged subscribers hear of a position that was read, as they hear
                // of one set by SetPosition.
                RaisePositionChanged();
            }

            private void RaisePositionChanged()
            {
                // Copied to a local so the null check and the call use the same delegate, even if
                // a subscriber detaches in between.
                var handler = PositionChanged;
                if (handler != null)
                    handler(mEnd);
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IRegularPositionComponent)this);
            }
        }

        /// <summary>
        /// The position of a dispatch, with the same chunk layout and path rules as an entity's
        /// position. It reports through the dispatch position interface instead of the regular one.
        /// </summary>
        protected sealed class DispatchPositionComponent : PositionComponent, IDispatchPositionComponent
        {
            public DispatchPositionComponent(DispatchData owner)
                : base(owner)
            {
            }

            /// <summary>
            /// An explicit interface implementation that gives the base Owner cast to
            /// IDispatchData; the constructor accepts only a DispatchData owner.
            /// </summary>
            IDispatchData IComponent<IDispatchData>.Owner
            {
                get { return (IDispatchData)Owner; }
            }

            public override void Refresh(IEntityEventListener listener)
            {
                // This override replaces the base one, so the listener gets the dispatch position
                // interface rather than IRegularPositionComponent.
                listener.RefreshComponent((IDispatchPositionComponent)this);
            }
        }

        #endregion

        #region unit components

        /// <summary>
        /// Chunk: health, max health, shield (int), alive (bool). OnDieRevive tells of a change of
        /// alive when the change is processed.
        /// </summary>
        protected sealed class UnitHealthComponent : UnitComponent, IUnitHealthComponent
        {
            private int mHealth;
            private int mMaxHealth;
            private int mShield;
            /// <summary>
            /// Starts true, so a unit is alive until a chunk or Set says otherwise.
            /// </summary>
            private bool mIsAlive = true;
            /// <summary>
            /// The alive value last passed to OnDieRevive. It starts true, like mIsAlive, so a unit
            /// created alive raises nothing.
            /// </summary>
            private bool mReportedAlive = true;

            public UnitHealthComponent(UnitData owner)
                : base(owner)
            {
            }

            public event Action<bool> OnDieRevive;

            public int Health { get { return mHealth; } }
            public int MaxHealth { get { return mMaxHealth; } }
            public int Shield { get { return mShield; } }
            public bool IsAlive { get { return mIsAlive; } }

            /// <summary>
            /// No check ties health to max health or shield to either; the four values are stored
            /// as given and marked changed together.
            /// </summary>
            public void Set(int health, int maxHealth, int shield, bool isAlive)
            {
                mHealth = health;
                mMaxHealth = maxHealth;
                mShield = shield;
                mIsAlive = isAlive;
                MarkChanged();
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The chunk's order is health, max health, shield, alive; both sides must keep it.
                saver.Add(ref mHealth);
                saver.Add(ref mMaxHealth);
                saver.Add(ref mShield);
                saver.Add(ref mIsAlive);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                // The listener is refreshed first, so it sees the new values before OnDieRevive
                // fires.
                listener.RefreshComponent((IUnitHealthComponent)this);
                // The event fires only when alive differs from the last reported value. If the
                // reported value is true and a chunk reads false, the event fires once with false,
                // and the next Refresh with false fires nothing. A flip and a flip back between
                // two refreshes fire nothing.
                if (mReportedAlive != mIsAlive)
                {
                    mReportedAlive = mIsAlive;
                    var handler = OnDieRevive;
                    if (handler != null)
                        handler(mIsAlive);
                }
            }
        }

        /// <summary>
        /// Chunk: speed, speed-up (the factor of the run animation), attack speed (float).
        /// </summary>
        protected sealed class UnitSpeedComponent : UnitComponent, IUnitSpeedComponent
        {
            private float mSpeed;
            /// <summary>
            /// Speed-up and attack speed start at the neutral factor 1; speed starts at 0.
            /// </summary>
            private float mSpeedUp = 1f;
            private float mAttackSpeed = 1f;

            public UnitSpeedComponent(UnitData owner)
                : base(owner)
            {
            }

            public float Speed { get { return mSpeed; } }
            public float SpeedUp { get { return mSpeedUp; } }
            public float AttackSpeed { get { return mAttackSpeed; } }

            /// <summary>
            /// All three values are replaced and marked changed together, even if none differ.
            /// </summary>
            public void Set(float speed, float speedUp, float attackSpeed)
            {
                mSpeed = speed;
                mSpeedUp = speedUp;
                mAttackSpeed = attackSpeed;
                MarkChanged();
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The chunk's order is speed, speed-up, attack speed.
                saver.Add(ref mSpeed);
                saver.Add(ref mSpeedUp);
                saver.Add(ref mAttackSpeed);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IUnitSpeedComponent)this);
            }
        }

        /// <summary>
        /// Chunk: description id, skin id (short), size (float: the radius of the unit's body).
        /// </summary>
        protected sealed class UnitModelComponent : UnitComponent, IUnitModelComponent
        {
            /// <summary>
            /// Also the initial reported size, so a unit whose size stays at 0.5 raises no
            /// SizeChanged.
            /// </summary>
            public const float DefaultSize = 0.5f;

            private short mDescriptionId;
            private short mSkinId;
            private float mSize = DefaultSize;
            /// <summary>
            /// The size last passed to SizeChanged.
            /// </summary>
            private float mReportedSize = DefaultSize;

            public UnitModelComponent(UnitData owner, short descriptionId, short skinId)
                : base(owner)
            {
                mDescriptionId = descriptionId;
                mSkinId = skinId;
            }

            public event Action<float> SizeChanged;

            public short DescriptionId { get { return mDescriptionId; } }
            public short SkinId { get { return mSkinId; } }
            public float Size { get { return mSize; } }

            /// <summary>
            /// The fields are replaced and marked changed even when all three are equal to what
            /// they were.
            /// </summary>
            public void Set(short descriptionId, short skinId, float size)
            {
                mDescriptionId = descriptionId;
                mSkinId = skinId;
                mSize = size;
                MarkChanged();
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The chunk's order is description id, skin id, size.
                saver.Add(ref mDescriptionId);
                saver.Add(ref mSkinId);
                saver.Add(ref mSize);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IUnitModelComponent)this);
                // Exact float comparison: any change of size since the last report fires
                // SizeChanged once with the new size. CollisionBody.RefreshUnitModel takes the
                // same size for the unit's body.
                if (mReportedSize != mSize)
                {
                    mReportedSize = mSize;
                    var handler = SizeChanged;
                    if (handler != null)
                        handler(mSize);
                }
            }
        }

        /// <summary>
        /// Animation: 0 idle, 1 running, 2 dead, 3 an animation named by AnimationName, 4 a strong
        /// animation (one the unit plays whatever it does, from StrongAnimationStartTime). Chunk:
        /// animation (byte), name (string), speed (float), strong animation start (Time).
        /// </summary>
        protected sealed class UnitAnimationStateComponent : UnitComponent, IUnitAnimationStateComponent
        {
            /// <summary>
            /// These byte values are what the chunk carries, so both sides must agree on them.
            /// </summary>
            public const byte IdleAnimation = 0;
            public const byte RunAnimation = 1;
            public const byte DeadAnimation = 2;
            public const byte NamedAnimation = 3;
            public const byte StrongAnimation = 4;

            private byte mAnimation;
            private string mAnimationName;
            /// <summary>
            /// Animation playback speed, starting at the neutral 1.
            /// </summary>
            private float mSpeed = 1f;
            private Time mStrongAnimationStartTime;
            /// <summary>
            /// Set only by SetStrongAnimation.
            /// </summary>
            private byte mStrongAnimationId;

            public UnitAnimationStateComponent(UnitData owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Raised when a change of the state is processed, before it is reported, so the
            /// state may be adjusted (the client puts its predicted movement in).
            /// </summary>
            public event Action OnBeforeProcessChangeFlag;

            public byte Animation { get { return mAnimation; } }
            public string AnimationName { get { return mAnimationName; } }
            public float Speed { get { return mSpeed; } }
            public Time StrongAnimationStartTime { get { return mStrongAnimationStartTime; } }
            public byte StrongAnimationId { get { return mStrongAnimationId; } }

            public UnitAnimState State
            {
                get
                {
                    // Named and strong animations map to the same custom state. Any byte other
                    // than 1 to 4, including 0, maps to Idle.
                    switch (mAnimation)
                    {
                        case RunAnimation: return UnitAnimState.Runing;
                        case DeadAnimation: return UnitAnimState.Dead;
                        case NamedAnimation:
                        case StrongAnimation: return UnitAnimState.InCustomAnimation;
                        default: return UnitAnimState.Idle;
                    }
                }
            }

            public void Idle()
            {
                // Idle always resets the speed to 1; Set marks a change only if the animation or
                // the speed differs.
                Set(IdleAnimation, 1f);
            }

            public void Run(float speed)
            {
                Set(RunAnimation, speed);
            }

            public void SetStrongAnimation(byte animId, float speed, Time startTime)
            {
                // The id and start time are stored before Set and whatever Set decides. If the
                // unit is already in a strong animation at the same speed, a new start time is
                // stored but nothing is marked changed.
                mStrongAnimationId = animId;
                mStrongAnimationStartTime = startTime;
                Set(StrongAnimation, speed);
            }

            public void RelaxAnimation()
            {
                // Only the custom animations, named and strong, drop to idle; running and dead
                // stay as they are.
                if (mAnimation == StrongAnimation || mAnimation == NamedAnimation)
                    Idle();
            }

            /// <summary>
            /// Runs unless dead or in an animation of its own.
            /// </summary>
            public void TrySetRun(float speed)
            {
                // With the unit dead (2), named (3) or strong (4), nothing happens; from idle or
                // run it runs at the given speed.
                if (mAnimation == IdleAnimation || mAnimation == RunAnimation)
                    Set(RunAnimation, speed);
            }

            /// <summary>
            /// Stops running; any other animation stays.
            /// </summary>
            public void TrySetIdle()
            {
                // Only running drops to idle, at speed 1.
                if (mAnimation == RunAnimation)
                    Set(IdleAnimation, 1f);
            }

            private void Set(byte animation, float speed)
            {
                // Exact comparison, so a call with the same animation and speed marks nothing
                // changed.
                if (mAnimation != animation || mSpeed != speed)
                {
                    mAnimation = animation;
                    mSpeed = speed;
                    MarkChanged();
                }
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The chunk's order is animation, name, speed, strong animation start; both sides
                // must keep it.
                saver.Add(ref mAnimation);
                saver.Add(ref mAnimationName);
                saver.Add(ref mSpeed);
                saver.Add(ref mStrongAnimationStartTime);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                // The handler runs before the listener refresh, so whatever it changes in the
                // state is already in place when the listener reads it.
                var handler = OnBeforeProcessChangeFlag;
                if (handler != null)
                    handler();
                listener.RefreshComponent((IUnitAnimationStateComponent)this);
            }
        }

        /// <summary>
        /// The unit's state flags and timers. Chunk: flags (uint, the Flag bits), visibility (uint,
        /// bit n: seen by team n), casting type (byte), self move readiness, casting till, no cast
        /// till, no attack till, in the sky till (Time), visibility radius (float).
        /// </summary>
        protected sealed class UnitParamSetComponent : UnitComponent, IUnitParamSetComponent
        {
            /// <summary>
            /// Each flag is one bit of the uint in the chunk, bits 0 to 17, so both sides must
            /// number them alike.
            /// </summary>
            [Flags]
            public enum Flag : uint
            {
                NoSelfMove = 1u << 0,
                NoForceMove = 1u << 1,
                NoAttack = 1u << 2,
                NoCast = 1u << 3,
                Untargetable = 1u << 4,
                Unaffectable = 1u << 5,
                Invulnerable = 1u << 6,
                Freeze = 1u << 7,
                Hidden = 1u << 8,
                CatchLetalDamage = 1u << 9,
                InTheSky = 1u << 10,
                InTheSkyVisual = 1u << 11,
                Silence = 1u << 12,
                Blind = 1u << 13,
                Uncontrollable = 1u << 14,
                InBush = 1u << 15,
                VisibleInBush = 1u << 16,
                NoSelfRotate = 1u << 17,
            }

            private uint mFlags;
            /// <summary>
            /// All bits are set at the start, so a unit is seen by every team until flags are set
            /// or read.
            /// </summary>
            private uint mVisibility = uint.MaxValue;
            private byte mCastingType;
            private Time mSelfMoveReadiness;
            private Time mCastingTillTime;
            private Time mNoCastTillTime;
            private Time mNoAttackTillTime;
            private Time mInTheSkyTillTime;
            private float mVisibilityRadius;

            public UnitParamSetComponent(UnitData owner)
                : base(owner)
            {
            }

            private bool Has(Flag flag)
            {
                // True if the flag's bit is set in the current flags.
                return (mFlags & (uint)flag) != 0;
            }

            public void SetFlags(Flag flags, uint visibility)
            {
                // Replaces every flag at once rather than adding to the current ones, and sets the
                // visibility mask with them.
                mFlags = (uint)flags;
                mVisibility = visibility;
                MarkChanged();
            }

            public UInt32 UnitFlags { get { return mFlags; } }
            public UInt32 VisibilityState { get { return mVisibility; } }

            public bool NoSelfMove { get { return Has(Flag.NoSelfMove); } }
            public bool NoForceMove { get { return Has(Flag.NoForceMove); } }
            public bool NoAttack { get { return Has(Flag.NoAttack); } }
            public bool NoCast { get { return Has(Flag.NoCast); } }
            public bool Untargetable { get { return Has(Flag.Untargetable); } }
            public bool Unaffectable { get { return Has(Flag.Unaffectable); } }
            public bool Invulnerable { get { return Has(Flag.Invulnerable); } }
            public bool Freeze { get { return Has(Flag.Freeze); } }
            public bool Hidden { get { return Has(Flag.Hidden); } }
            public bool CatchLetalDamage { get { return Has(Flag.CatchLetalDamage); } }
            public bool InTheSky { get { return Has(Flag.InTheSky); } }
            public bool InTheSkyVisual { get { return Has(Flag.InTheSkyVisual); } }
            public bool Silence { get { return Has(Flag.Silence); } }
            public bool Blind { get { return Has(Flag.Blind); } }
            public bool Uncontrollable { get { return Has(Flag.Uncontrollable); } }

            /// <summary>
            /// The byte from the chunk is cast to AbilityCastType with no range check; Casting is
            /// true for any value other than None.
            /// </summary>
            public AbilityCastType CastingType { get { return (AbilityCastType)mCastingType; } }
            public bool Casting { get { return CastingType != AbilityCastType.None; } }

            /// <summary>
            /// Any one of NoSelfMove, Freeze or Uncontrollable stops the unit from moving itself.
            /// </summary>
            public bool CanSelfMove { get { return !NoSelfMove && !Freeze && !Uncontrollable; } }
            public bool CanSelfRotate { get { return !Has(Flag.NoSelfRotate) && !Freeze && !Uncontrollable; } }
            /// <summary>
            /// Only NoForceMove blocks a forced move, so a frozen or uncontrollable unit can still
            /// be pushed or pulled.
            /// </summary>
            public bool CanForceMove { get { return !NoForceMove; } }

            public bool IsVisible(BattleTopology.PlayerRole role)
            {
                int team = role.TeamId;
                // Team n is bit n. With visibility 5 (bits 0 and 2), teams 0 and 2 see the unit
                // and team 1 does not. A team id outside 0 to 31 has no bit in the uint and so
                // never counts as seeing it.
                return team >= 0 && team < 32 && (mVisibility & (1u << team)) != 0;
            }

            public bool IsVisibleExceptFor(BattleTopology.PlayerRole excludeRole)
            {
                int team = excludeRole.TeamId;
                // Clears the excluded team's bit and asks whether any other bit is left. With
                // visibility 4 (team 2 only), excluding team 2 gives 0, so the result is false. An
                // out-of-range team excludes nothing.
                uint others = (team >= 0 && team < 32) ? mVisibility & ~(1u << team) : mVisibility;
                return others != 0;
            }

            public bool IsInBush { get { return Has(Flag.InBush); } }
            public bool VisibleInBush { get { return Has(Flag.VisibleInBush); } }

            public Time SelfMoveReadiness { get { return mSelfMoveReadiness; } }
            public Time CastingTillTime { get { return mCastingTillTime; } }
            public Time NoCastTillTime { get { return mNoCastTillTime; } }
            public Time NoAttackTillTime { get { return mNoAttackTillTime; } }
            public Time InTheSkyTillTime { get { return mInTheSkyTillTime; } }

            public float VisibilityRadius { get { return mVisibilityRadius; } }

            public bool ReleaseCastModeByTime(Time time)
            {
                // Only the time is compared. A time equal to the till time already releases, and
                // the casting type is not checked.
                return time >= mCastingTillTime;
            }

            public bool CanAttackByTime(Time time)
            {
                // Needs both the flag to be clear and the timer to have passed; a time equal to
                // NoAttackTillTime counts as passed.
                return !NoAttack && time >= mNoAttackTillTime;
            }

            public bool CanCastByTime(Time time)
            {
                // Silence blocks casting as NoCast does, but it does not block attacking in
                // CanAttackByTime.
                return !NoCast && !Silence && time >= mNoCastTillTime;
            }

            public bool CanMoveByTime(Time time)
            {
                // Combines CanSelfMove, which covers NoSelfMove, Freeze and Uncontrollable, with
                // the self-move readiness time.
                return CanSelfMove && time >= mSelfMoveReadiness;
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The field order here is the chunk layout that the summary above lists.
                saver.Add(ref mFlags);
                saver.Add(ref mVisibility);
                saver.Add(ref mCastingType);
                saver.Add(ref mSelfMoveReadiness);
                saver.Add(ref mCastingTillTime);
                saver.Add(ref mNoCastTillTime);
                saver.Add(ref mNoAttackTillTime);
                saver.Add(ref mInTheSkyTillTime);
                saver.Add(ref mVisibilityRadius);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IUnitParamSetComponent)this);
            }
        }

        /// <summary>
        /// Chunk: the class type flags (byte).
        /// </summary>
        protected sealed class UnitClassTypeComponent : UnitComponent, IUnitClassTypeComponent
        {
            private UnitClassValue mClassType;

            public UnitClassTypeComponent(UnitData owner, UnitClassValue classType)
                : base(owner)
            {
                // The class type is set at creation, and can be changed later through the setter
                // or by a read chunk.
                mClassType = classType;
            }

            public UnitClassValue ClassType
            {
                get { return mClassType; }
                // Marks changed on every assignment, even with the same value.
                set { mClassType = value; MarkChanged(); }
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The class type travels as one byte. The writer sends the current value; the line
                // after the Add rebuilds the field from the byte, which on the reader side is the
                // received value.
                byte value = (byte)mClassType.Value;
                saver.Add(ref value);
                mClassType = new UnitClassValue((UnitClassType)value);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IUnitClassTypeComponent)this);
            }
        }

        /// <summary>
        /// A tower's aggression. Chunk: radius (float), visible units, possible targets (entity id
        /// arrays), current target (entity id).
        /// </summary>
        protected sealed class AggroComponent : UnitComponent, IAggroComponent
        {
            /// <summary>
            /// The aggro radius, read from the chunk.
            /// </summary>
            private float mRadius;
            /// <summary>
            /// Both sets are given out by reference, and reads refill them in place, so a caller
            /// holding a set sees its new contents after each read.
            /// </summary>
            private readonly HashSet<ID<IEntity>> mVisibleUnits = new HashSet<ID<IEntity>>();
            private readonly HashSet<ID<IEntity>> mPossibleTargets = new HashSet<ID<IEntity>>();
            /// <summary>
            /// Invalid until a chunk names a target.
            /// </summary>
            private ID<IEntity> mCurrentTarget = ID<IEntity>.Invalid;

            public AggroComponent(UnitData owner)
                : base(owner)
            {
            }

            public Single Radius { get { return mRadius; } }
            public HashSet<ID<IEntity>> VisibleUnits { get { return mVisibleUnits; } }
            public HashSet<ID<IEntity>> PossibleTargets { get { return mPossibleTargets; } }
            public ID<IEntity> CurrentTarget { get { return mCurrentTarget; } }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The chunk's order is radius, visible units, possible targets, current target.
                saver.Add(ref mRadius);
                SerializeSet(saver, mVisibleUnits);
                SerializeSet(saver, mPossibleTargets);
                saver.Add(ref mCurrentTarget);
                return true;
            }

            private static void SerializeSet(IBinarySerializer saver, HashSet<ID<IEntity>> set)
            {
                // Null on the reader side, so the Add fills it from the chunk.
                ID<IEntity>[] ids = null;
                if (!saver.isReader())
                {
                    // The writer copies the set into an array; its order is the set's enumeration
                    // order and carries no meaning.
                    ids = new ID<IEntity>[set.Count];
                    set.CopyTo(ids);
                }
                saver.Add(ref ids);
                if (saver.isReader())
                {
                    // The reader replaces the set's contents. A null array leaves the set empty,
                    // and repeated ids collapse to one.
                    set.Clear();
                    if (ids != null)
                        set.UnionWith(ids);
                }
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IAggroComponent)this);
            }
        }

        /// <summary>
        /// Chunk: the unit's auto-attack target (entity id).
        /// </summary>
        protected sealed class AutoattackAimComponent : UnitComponent, IAutoattackAimComponent
        {
            /// <summary>
            /// Invalid until a chunk sets a target.
            /// </summary>
            private ID<IEntity> mAutoTarget = ID<IEntity>.Invalid;

            public AutoattackAimComponent(UnitData owner)
                : base(owner)
            {
            }

            public ID<IEntity> AutoTarget { get { return mAutoTarget; } }

            public override bool Serialize(IBinarySerializer saver)
            {
                saver.Add(ref mAutoTarget);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IAutoattackAimComponent)this);
            }
        }

        /// <summary>
        /// Chunk: the equipment levels (byte array).
        /// </summary>
        protected sealed class UnitEquipmentComponent : UnitComponent, IUnitEquipmentComponent
        {
            private byte[] mLevels;

            public UnitEquipmentComponent(UnitData owner, byte[] levels)
                : base(owner)
            {
                // The array is kept as passed, not copied.
                mLevels = levels;
            }

            public byte[] Levels { get { return mLevels; } }

            public override bool Serialize(IBinarySerializer saver)
            {
                // On the reader side the Add gives a new array; callers holding the old Levels
                // array keep the old one.
                saver.Add(ref mLevels);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IUnitEquipmentComponent)this);
            }
        }

        /// <summary>
        /// The effects and UI actors shown on the unit. Chunk: the objects added (count, then id,
        /// type (byte), owner of each), the ids removed (array), the ids of active objects that
        /// changed (array). ObjectsToAdd and ObjectsToRemove hold what the last chunk added and
        /// removed until the change is cleared.
        /// </summary>
        protected sealed class VisualObjectSetComponent : UnitComponent, IVisualObjectSetComponent
        {
            /// <summary>
            /// The objects on the unit now. Adds and reads append to it, and removes and reads take
            /// from it.
            /// </summary>
            private readonly List<VisualObjectData> mActive = new List<VisualObjectData>();
            /// <summary>
            /// The objects added since the last ClearChanged; ObjectsToAdd exposes this list.
            /// </summary>
            private readonly List<VisualObjectData> mToAdd = new List<VisualObjectData>();
            /// <summary>
            /// The ids removed since the last ClearChanged; ObjectsToRemove exposes this list.
            /// </summary>
            private readonly List<ID<IVisualObject>> mToRemove = new List<ID<IVisualObject>>();
            /// <summary>
            /// The ids sent as changed in a chunk; the reader marks the matching active objects
            /// instead of filling this list.
            /// </summary>
            private readonly List<ID<IVisualObject>> mChanged = new List<ID<IVisualObject>>();

            public VisualObjectSetComponent(UnitData owner)
                : base(owner)
            {
            }

            public List<VisualObjectData> ActiveObjects { get { return mActive; } }
            public List<VisualObjectData> ObjectsToAdd { get { return mToAdd; } }
            public List<ID<IVisualObject>> ObjectsToRemove { get { return mToRemove; } }
            public int ActiveCount { get { return mActive.Count; } }

            public void Add(VisualObjectData data)
            {
                // There is no duplicate check, so adding the same id twice keeps both entries.
                mActive.Add(data);
                mToAdd.Add(data);
                MarkChanged();
            }

            public void Remove(ID<IVisualObject> id)
            {
                // Drops every active object with the id, and records the id for removal even when
                // none matched.
                mActive.RemoveAll(o => o.Id == id);
                mToRemove.Add(id);
                MarkChanged();
            }

            public void Clear()
            {
                // Every active id goes to the removal list; the added list is left as it is.
                foreach (var data in mActive)
                    mToRemove.Add(data.Id);
                mActive.Clear();
                MarkChanged();
            }

            public override void ClearChanged()
            {
                // The delta lists are emptied before the base clears its own state, so the next
                // chunk carries only what happens afterwards.
                mToAdd.Clear();
                mToRemove.Clear();
                mChanged.Clear();
                base.ClearChanged();
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The count goes first so the reader knows how many id, type and owner triples
                // follow.
                int added = mToAdd.Count;
                saver.Add(ref added);
                if (saver.isReader())
                    mToAdd.Clear();
                for (int i = 0; i < added; ++i)
                {
                    // On the reader side these defaults are overwritten by the three Adds below;
                    // on the writer side they are filled from the list.
                    ID<IVisualObject> id = ID<IVisualObject>.Invalid;
                    byte type = 0;
                    ID<IEntity> owner = ID<IEntity>.Invalid;
                    if (!saver.isReader())
                    {
                        id = mToAdd[i].Id;
                        type = (byte)mToAdd[i].ObjectType;
                        owner = mToAdd[i].Owner;
                    }
                    saver.Add(ref id);
                    saver.Add(ref type);
                    saver.Add(ref owner);
                    if (saver.isReader())
                    {
                        // The reader builds each object from its triple and puts it in both the
                        // chunk's added list and the active list.
                        var data = new VisualObjectData(id, (VisualType)type, owner);
                        mToAdd.Add(data);
                        mActive.Add(data);
                    }
                }

                // These arrays are null on the reader side, so the Adds fill them from the chunk;
                // the writer sends the lists as arrays.
                ID<IVisualObject>[] removed = saver.isReader() ? null : mToRemove.ToArray();
                saver.Add(ref removed);
                ID<IVisualObject>[] changed = saver.isReader() ? null : mChanged.ToArray();
                saver.Add(ref changed);

                if (saver.isReader())
                {
                    // The removed list is rebuilt from this chunk alone. Additions are applied
                    // before removals, so an id both added and removed in one chunk does not stay
                    // active.
                    mToRemove.Clear();
                    if (removed != null)
                    {
                        foreach (var id in removed)
                        {
                            mActive.RemoveAll(o => o.Id == id);
                            mToRemove.Add(id);
                        }
                    }
                    if (changed != null)
                    {
                        foreach (var id in changed)
                        {
                            // Ids not among the active objects are skipped.
                            var data = mActive.Find(o => o.Id == id);
                            if (data != null)
                                data.MarkChanged();
                        }
                    }
                }
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IVisualObjectSetComponent)this);
            }
        }

        /// <summary>
        /// One ability slot of a unit.
        /// </summary>
        protected sealed class AbilitySlotInfo : IAbilitySlotInfo
        {
            public AbilitySlotInfo(AbilitySlotType slotType, int slotTypeId)
            {
                SlotType = slotType;
                SlotTypeId = slotTypeId;
                // -1 means no synonym slot stands in for this one.
                SynonymSlotTypeId = -1;
            }

            public event Action<AbilitySlotType, int> OnActiveAbilityChanged;

            public AbilitySlotType SlotType { get; private set; }
            public int SlotTypeId { get; private set; }
            /// <summary>
            /// The ability in the slot, which the set's read compares to detect an ability change.
            /// </summary>
            public int AbilityId { get; set; }
            /// <summary>
            /// Readiness, cooldown and active timeout are overwritten by each read chunk without
            /// raising any event.
            /// </summary>
            public Time Readiness { get; set; }
            public DeltaTime Cooldown { get; set; }
            public DeltaTime ActiveTimeout { get; set; }

            /// <summary>
            /// The slot of the same type that stands in for this one till SynonymTillTime (-1:
            /// none).
            /// </summary>
            public int SynonymSlotTypeId { get; set; }
            /// <summary>
            /// Till when the synonym slot stands in. The slot lookups of the set do not compare it
            /// with any time.
            /// </summary>
            public Time SynonymTillTime { get; set; }

            /// <summary>
            /// How the ability aims (null: it does not); the ability's other data is not known on the
            /// client (null).
            /// </summary>
            public ITargetSelectorData TargetSelector { get; set; }
            public IAbilityData AbilityData { get; set; }

            public void RaiseActiveAbilityChanged()
            {
                // Passes the slot's type and type id, so one handler can serve several slots.
                var handler = OnActiveAbilityChanged;
                if (handler != null)
                    handler(SlotType, SlotTypeId);
            }
        }

        /// <summary>
        /// The unit's ability slots, first as the unit's creation data lists them, each with how its
        /// ability aims as the unit's description gives it (none without one). Chunk: the slot
        /// count, then for each slot: slot type (byte), slot type id, ability id (int),
        /// readiness (Time), cooldown, active timeout (DeltaTime), synonym slot type id (int),
        /// synonym till (Time). OnAbilitySetChanged tells of a change of the slots or abilities,
        /// each slot's OnActiveAbilityChanged of a change of its ability.
        /// </summary>
        protected sealed class AbilitySetComponent : UnitComponent, IAbilitySetComponent
        {
            /// <summary>
            /// The slots, in the order of the creation data and then in the order new ones arrive
            /// in chunks.
            /// </summary>
            private readonly List<AbilitySlotInfo> mSlots = new List<AbilitySlotInfo>();
            /// <summary>
            /// The slots whose ability id changed since the last Refresh, each listed once.
            /// </summary>
            private readonly List<AbilitySlotInfo> mAbilityChanged = new List<AbilitySlotInfo>();
            /// <summary>
            /// Set when a read adds a slot or changes an ability; cleared when Refresh raises
            /// OnAbilitySetChanged.
            /// </summary>
            private bool mSetChanged;

            public AbilitySetComponent(UnitData owner, UnitDescription description)
                : base(owner)
            {
                var abilities = owner.StaticData.Abilities;
                // With no ability data or no slot list the unit starts with no slots. Null entries
                // are skipped, and without a description every selector is null.
                if (abilities != null && abilities.Slots != null)
                {
                    foreach (var slot in abilities.Slots)
                    {
                        if (slot == null)
                            continue;
                        var info = new AbilitySlotInfo(slot.SlotType, slot.SlotTypeId);
                        info.AbilityId = slot.AbilityId;
                        info.TargetSelector = description != null ? description.GetTargetSelector(slot.AbilityId) : null;
                        mSlots.Add(info);
                    }
                }
            }

            public event Action OnAbilitySetChanged;

            public IEnumerable<AbilitySlotInfo> Slots { get { return mSlots; } }

            /// <summary>
            /// The type ids of every slot of the type, in slot order; an empty array if none.
            /// </summary>
            public int[] GetSlotTypeIds(AbilitySlotType slotType)
            {
                var ids = new List<int>();
                foreach (var slot in mSlots)
                {
                    if (slot.SlotType == slotType)
                        ids.Add(slot.SlotTypeId);
                }
                return ids.ToArray();
            }

            /// <summary>
            /// The first slot of the type.
            /// </summary>
            public IAbilitySlotInfo GetSlotInfo(AbilitySlotType slotType)
            {
                // In slot order, so with several slots of a type the earliest added wins.
                foreach (var slot in mSlots)
                {
                    if (slot.SlotType == slotType)
                        return slot;
                }
                return null;
            }

            public IAbilitySlotInfo GetSlotInfo(AbilitySlotType slotType, int slotTypeId)
            {
                // This overload uses synonyms, unlike a direct lookup.
                return GetSlotInfo(slotType, slotTypeId, true);
            }

            /// <summary>
            /// With useSynonyms, the slot that stands in for the asked one, if any.
            /// </summary>
            public IAbilitySlotInfo GetSlotInfo(AbilitySlotType slotType, int slotTypeId, bool useSynonyms)
            {
                var slot = Find(slotType, slotTypeId);
                // One step only: a synonym's own synonym is not followed. If slot 1 names slot 3
                // and slot 3 exists, slot 3 is returned. If slot 3 is missing, slot 1 is returned;
                // if slot 1 itself is missing, the result is null.
                if (slot != null && useSynonyms && slot.SynonymSlotTypeId >= 0)
                {
                    var synonym = Find(slotType, slot.SynonymSlotTypeId);
                    if (synonym != null)
                        return synonym;
                }
                return slot;
            }

            /// <summary>
            /// The slot type id standing in for the slot, and till when (the slot's own id and
            /// Time.Zero when none does).
            /// </summary>
            public int GetSynonimSlot(AbilitySlotType slotType, int slotTypeId, out Time tillTime)
            {
                var slot = Find(slotType, slotTypeId);
                // A missing slot or a slot without a synonym gives back the asked id, with
                // Time.Zero as the till time.
                if (slot != null && slot.SynonymSlotTypeId >= 0)
                {
                    tillTime = slot.SynonymTillTime;
                    return slot.SynonymSlotTypeId;
                }
                tillTime = Time.Zero;
                return slotTypeId;
            }

            private AbilitySlotInfo Find(AbilitySlotType slotType, int slotTypeId)
            {
                foreach (var slot in mSlots)
                {
                    if (slot.SlotType == slotType && slot.SlotTypeId == slotTypeId)
                        return slot;
                }
                return null;
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The writer sends its slot count; on the reader side the Add overwrites this
                // local with the count in the chunk.
                int count = mSlots.Count;
                saver.Add(ref count);
                for (int i = 0; i < count; ++i)
                {
                    // These locals supply the writer's values. On the reader side each of them is
                    // overwritten by the Adds below, so whatever the lookup finds does not matter.
                    AbilitySlotInfo slot = i < mSlots.Count ? mSlots[i] : null;
                    byte slotType = slot != null ? (byte)slot.SlotType : (byte)0;
                    int slotTypeId = slot != null ? slot.SlotTypeId : 0;
                    int abilityId = slot != null ? slot.AbilityId : 0;
                    Time readiness = slot != null ? slot.Readiness : Time.Zero;
                    DeltaTime cooldown = slot != null ? slot.Cooldown : DeltaTime.Zero;
                    DeltaTime activeTimeout = slot != null ? slot.ActiveTimeout : DeltaTime.Zero;
                    int synonym = slot != null ? slot.SynonymSlotTypeId : -1;
                    Time synonymTill = slot != null ? slot.SynonymTillTime : Time.Zero;

                    // The per-slot order is type, type id, ability id, readiness, cooldown, active
                    // timeout, synonym, synonym till.
                    saver.Add(ref slotType);
                    saver.Add(ref slotTypeId);
                    saver.Add(ref abilityId);
                    saver.Add(ref readiness);
                    saver.Add(ref cooldown);
                    saver.Add(ref activeTimeout);
                    saver.Add(ref synonym);
                    saver.Add(ref synonymTill);

                    if (saver.isReader())
                    {
                        // Slots are matched by type and type id, not by position. An unknown pair
                        // is appended as a new slot and flags a set change. Slots missing from the
                        // chunk are kept.
                        var found = Find((AbilitySlotType)slotType, slotTypeId);
                        if (found == null)
                        {
                            found = new AbilitySlotInfo((AbilitySlotType)slotType, slotTypeId);
                            mSlots.Add(found);
                            mSetChanged = true;
                        }
                        // A new ability id flags both a set change and a per-slot change, with the
                        // slot listed only once.
                        if (found.AbilityId != abilityId)
                        {
                            found.AbilityId = abilityId;
                            mSetChanged = true;
                            if (!mAbilityChanged.Contains(found))
                                mAbilityChanged.Add(found);
                        }
                        found.Readiness = readiness;
                        found.Cooldown = cooldown;
                        found.ActiveTimeout = activeTimeout;
                        found.SynonymSlotTypeId = synonym;
                        found.SynonymTillTime = synonymTill;
                    }
                }
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IAbilitySetComponent)this);

                // The listener is refreshed first, then OnAbilitySetChanged fires, then each
                // changed slot's own event fires.
                if (mSetChanged)
                {
                    mSetChanged = false;
                    var handler = OnAbilitySetChanged;
                    if (handler != null)
                        handler();
                }

                if (mAbilityChanged.Count > 0)
                {
                    // The list is copied and cleared before the events fire, so handlers run over
                    // a snapshot and later changes start a new list.
                    var changed = mAbilityChanged.ToArray();
                    mAbilityChanged.Clear();
                    foreach (var slot in changed)
                        slot.RaiseActiveAbilityChanged();
                }
            }
        }

        /// <summary>
        /// Which world drives the unit: Local (the client's player, through its input) or Trusted
        /// (the server). Chunk: the world type (byte). The owner's callback hears of each change.
        /// </summary>
        protected sealed class UnitControlComponent : UnitComponent, IUnitControlComponent
        {
            /// <summary>
            /// Both start as Trusted, so a unit that stays server-driven never fires the callback.
            /// </summary>
            private WorldType mControlledBy = WorldType.Trusted;
            private WorldType mReportedControlledBy = WorldType.Trusted;
            private Action<IUnitControlComponent> mOnChange;

            public UnitControlComponent(UnitData owner)
                : base(owner)
            {
            }

            public WorldType ControlledBy
            {
                get { return mControlledBy; }
                // Marks changed on every assignment, even with the same world type.
                set { mControlledBy = value; MarkChanged(); }
            }

            public void SetOnChangeCallback(Action<IUnitControlComponent> onChange)
            {
                // Only one callback is kept; each call replaces the previous one, and null removes
                // it.
                mOnChange = onChange;
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The world type travels as one byte; the reader side then takes the received
                // value.
                byte value = (byte)mControlledBy;
                saver.Add(ref value);
                mControlledBy = (WorldType)value;
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                // No listener refresh here: only the callback hears of a change, once for each new
                // value compared with the last one reported.
                if (mReportedControlledBy != mControlledBy)
                {
                    mReportedControlledBy = mControlledBy;
                    if (mOnChange != null)
                        mOnChange(this);
                }
            }
        }

        /// <summary>
        /// The server's answer to the player's ping cheat: PingReceived in the chunk that carries
        /// it, Time the value the ping was sent with (milliseconds since the client started, as a
        /// Time). Chunk: received (bool), time (Time).
        /// </summary>
        protected sealed class UnitPingComponent : UnitComponent, IUnitPingComponent
        {
            private bool mPingReceived;
            private Time mTime;

            public UnitPingComponent(UnitData owner)
                : base(owner)
            {
            }

            public bool PingReceived { get { return mPingReceived; } }
            public Time Time { get { return mTime; } }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The chunk's order is received, then time.
                saver.Add(ref mPingReceived);
                saver.Add(ref mTime);
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IUnitPingComponent)this);
            }
        }

        #endregion

        #region dispatch components

        /// <summary>
        /// How far the dispatch has gone, 0 to 1, at the end of the chunk. Chunk: progress (float).
        /// </summary>
        protected sealed class DispatchProgressComponent : DispatchComponent, IDispatchProgressComponent
        {
            /// <summary>
            /// The progress at the end of the previous chunk, the start of the current one.
            /// </summary>
            private float mStart;
            private float mProgress;

            public DispatchProgressComponent(DispatchData owner)
                : base(owner)
            {
            }

            public float Progress { get { return mProgress; } }

            /// <summary>
            /// How far the dispatch moved in this chunk.
            /// </summary>
            public float ProgressDelta { get { return mProgress - mStart; } }

            public float GetProgress(float t)
            {
                // Linear interpolation across the chunk: with start 0.2, progress 0.6 and t 0.5
                // the result is 0.4.
                return mStart + (mProgress - mStart) * t;
            }

            public void SetProgress(float progress)
            {
                // Each call starts a new chunk at the previous end, so calling twice with 0.6
                // leaves a delta of 0.
                mStart = mProgress;
                mProgress = progress;
                MarkChanged();
            }

            public override bool Serialize(IBinarySerializer saver)
            {
                // The old end is kept so that, on the reader side, it becomes the start of the
                // received chunk; the writer side leaves the start as SetProgress set it.
                var previous = mProgress;
                saver.Add(ref mProgress);
                if (saver.isReader())
                    mStart = previous;
                return true;
            }

            public override void Refresh(IEntityEventListener listener)
            {
                listener.RefreshComponent((IDispatchProgressComponent)this);
            }
        }

        #endregion

        /// <summary>
        /// A unit's body in the world's movement: a circle of the unit's size, for its team.
        /// </summary>
        protected sealed class CollisionBody : IDisposable
        {
            /// <summary>
            /// May be null; then the body only stores its radius and never registers.
            /// </summary>
            private readonly IMovement mMovement;
            private readonly int mTeamId;
            /// <summary>
            /// The movement user id; Invalid when there is no movement or after Dispose.
            /// </summary>
            private ID<IMovementUser> mCollisionCacheId = ID<IMovementUser>.Invalid;
            private float mRadius;

            public CollisionBody(IMovement movement, int teamId, float radius, Vector position)
            {
                mMovement = movement;
                mTeamId = teamId;
                mRadius = radius;
                // The body is registered at once with its team, radius and position.
                if (mMovement != null)
                    mCollisionCacheId = mMovement.AddUser(teamId, radius, position);
            }

            public ID<IMovementUser> CollisionCacheId
            {
                get { return mCollisionCacheId; }
            }

            public float Radius
            {
                get { return mRadius; }
            }

            /// <summary>
            /// Takes the size of the unit's model for the body.
            /// </summary>
            public void RefreshUnitModel(UnitModelComponent model)
            {
                // Exact comparison. Without a movement, or with an unchanged size, nothing
                // happens.
                if (mMovement == null || model.Size == mRadius)
                    return;

                mRadius = model.Size;
                // The radius is taken either way, but only a registered body is re-registered: it
                // is removed and added again with the new radius at the unit's current position,
                // the end of its chunk. This gives a new id.
                if (mCollisionCacheId.IsValid)
                {
                    var position = model.Owner.PositionComponent.Position;
                    mMovement.RemoveUser(mCollisionCacheId);
                    mCollisionCacheId = mMovement.AddUser(mTeamId, mRadius, position);
                }
            }

            public void Dispose()
            {
                // The id is reset after removal, so a second Dispose removes nothing.
                if (mMovement != null && mCollisionCacheId.IsValid)
                    mMovement.RemoveUser(mCollisionCacheId);
                mCollisionCacheId = ID<IMovementUser>.Invalid;
            }
        }
    }
}
