/*
 * Part of Shared.Battle.Common: the commands a player's side sends to the battle logic. Each
 * command is a data model (Commands.*CommandData) that names its type, its target entity and the
 * period it acts in, and reads and writes itself; a side wraps the model in its own command type
 * (Commands.CommandDataWrapper, a ModelBox, so it travels as the model it holds). CommandQueue
 * keeps a tick's commands in push order; with adjustTime it anchors them at its Anchor time.
 * AfkState is what a player's side reports of its player's activity.
 *
 * Wire form of a command model (after the protocol's model index): target (entity id), period
 * (Shared.TimeSpan), then the fields of the command in the order its SerializeData lists them.
 */
using System;
using Geom2d;
using Shared.BinarySerializer;
using Shared.CommonData;
using Shared.Protocol;

namespace Shared.Battle
{
    public abstract partial class Common
    {
        /// <summary>
        /// Whether the player is at the controls: PreAfk when idle long enough to be warned, Afk
        /// after that.
        /// </summary>
        public enum AfkState : byte
        {
            Active,
            PreAfk,
            Afk,
        }

        public class Commands : Command
        {
            protected Commands()
            {
            }

            public abstract class CommandData : IDataStruct
            {
                private ID<IEntity> mTarget = ID<IEntity>.Invalid;
                private TimeSpan mPeriod;

                protected CommandData()
                {
                }

                protected CommandData(ID<IEntity> target, TimeSpan period)
                {
                    mTarget = target;
                    mPeriod = period;
                }

                public abstract CommandType Type { get; }

                public ID<IEntity> Target { get { return mTarget; } }

                public TimeSpan Period { get { return mPeriod; } }

                /// <summary>
                /// Moves the period later by dTime, keeping its length.
                /// </summary>
                public void ShiftTime(DeltaTime dTime)
                {
                    mPeriod = new TimeSpan(mPeriod.Start + dTime, mPeriod.Length);
                }

                public bool Serialize(IBinarySerializer saver)
                {
                    saver.Add(ref mTarget);
                    saver.Add(ref mPeriod);
                    SerializeData(saver);
                    return true;
                }

                protected abstract void SerializeData(IBinarySerializer saver);

                public override string ToString()
                {
                    return Type + "(" + mTarget + ", " + mPeriod + ")";
                }
            }

            /// <summary>
            /// Moves the target by Delta over the period, turning it by DeltaDirection beyond the
            /// direction of the move. IsHidden marks a prediction fix: a correction of where the
            /// client drew the unit, applied as it is.
            /// </summary>
            public sealed class MoveToCommandData : CommandData
            {
                private Vector mDelta;
                private Rotation mDeltaDirection;
                private bool mIsHidden;

                public MoveToCommandData()
                {
                }

                public MoveToCommandData(ID<IEntity> target, TimeSpan period, Vector delta, Rotation deltaDirection, bool isHidden)
                    : base(target, period)
                {
                    mDelta = delta;
                    mDeltaDirection = deltaDirection;
                    mIsHidden = isHidden;
                }

                public override CommandType Type { get { return CommandType.MOVE_TO; } }
                public Vector Delta { get { return mDelta; } }
                public Rotation DeltaDirection { get { return mDeltaDirection; } }
                public bool IsHidden { get { return mIsHidden; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                    saver.Add(ref mDelta);
                    saver.Add(ref mDeltaDirection);
                    saver.Add(ref mIsHidden);
                }
            }

            public sealed class TryCastAbilityCommandData : CommandData
            {
                private AbilitySlotType mSlotType;
                private int mSlotTypeId;
                private UniversalTarget mAbilityTarget;
                private int mAbilityId;

                public TryCastAbilityCommandData()
                {
                }

                public TryCastAbilityCommandData(ID<IEntity> caster, Time time, AbilitySlotType slotType, int slotTypeId, UniversalTarget abilityTarget, int abilityId)
                    : base(caster, new TimeSpan(time, DeltaTime.Zero))
                {
                    mSlotType = slotType;
                    mSlotTypeId = slotTypeId;
                    mAbilityTarget = abilityTarget;
                    mAbilityId = abilityId;
                }

                public override CommandType Type { get { return CommandType.TRY_CAST_ABILITY; } }
                public AbilitySlotType SlotType { get { return mSlotType; } }
                public int SlotTypeId { get { return mSlotTypeId; } }
                public UniversalTarget AbilityTarget { get { return mAbilityTarget; } }
                public int AbilityId { get { return mAbilityId; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                    byte slotType = (byte)mSlotType;
                    saver.Add(ref slotType);
                    mSlotType = (AbilitySlotType)slotType;
                    saver.Add(ref mSlotTypeId);
                    mAbilityTarget.Serialize(saver);
                    saver.Add(ref mAbilityId);
                }
            }

            public sealed class TryCancelAbilityCommandData : CommandData
            {
                private AbilitySlotType mSlotType;
                private int mSlotTypeId;

                public TryCancelAbilityCommandData()
                {
                }

                public TryCancelAbilityCommandData(ID<IEntity> caster, Time time, AbilitySlotType slotType, int slotTypeId)
                    : base(caster, new TimeSpan(time, DeltaTime.Zero))
                {
                    mSlotType = slotType;
                    mSlotTypeId = slotTypeId;
                }

                public override CommandType Type { get { return CommandType.TRY_CANCEL_ABILITY; } }
                public AbilitySlotType SlotType { get { return mSlotType; } }
                public int SlotTypeId { get { return mSlotTypeId; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                    byte slotType = (byte)mSlotType;
                    saver.Add(ref slotType);
                    mSlotType = (AbilitySlotType)slotType;
                    saver.Add(ref mSlotTypeId);
                }
            }

            /// <summary>
            /// Asks the server for the unit's trusted statistics (a TrustedUnitInfoMessage answers).
            /// </summary>
            public sealed class TryGetTrustedUnitInfoCommandData : CommandData
            {
                public TryGetTrustedUnitInfoCommandData()
                {
                }

                public TryGetTrustedUnitInfoCommandData(ID<IEntity> target, Time time)
                    : base(target, new TimeSpan(time, DeltaTime.Zero))
                {
                }

                public override CommandType Type { get { return CommandType.TRY_GET_TRUSTED_UNIT_INFO; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                }
            }

            /// <summary>
            /// A developer's command line ("/cmd ...") from the player of Role, acting through the
            /// Caster unit; SequenceId pairs it with the server's CheatResponce.
            /// </summary>
            public sealed class CheatCommandData : CommandData
            {
                private BattleTopology.PlayerRole mRole = BattleTopology.PlayerRole.InvalidRole;
                private ID<IEntity> mCasterId = ID<IEntity>.Invalid;
                private string mCommand;
                private int mSequenceId;

                public CheatCommandData()
                {
                }

                public CheatCommandData(ID<IEntity> target, Time time, BattleTopology.PlayerRole role, ID<IEntity> casterId, string command, int sequenceId)
                    : base(target, new TimeSpan(time, DeltaTime.Zero))
                {
                    mRole = role;
                    mCasterId = casterId;
                    mCommand = command;
                    mSequenceId = sequenceId;
                }

                public override CommandType Type { get { return CommandType.CHEAT; } }
                public BattleTopology.PlayerRole Role { get { return mRole; } }
                public ID<IEntity> CasterId { get { return mCasterId; } }
                public string Command { get { return mCommand; } }
                public int SequenceId { get { return mSequenceId; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                    saver.Add(ref mRole);
                    saver.Add(ref mCasterId);
                    saver.Add(ref mCommand);
                    saver.Add(ref mSequenceId);
                }
            }

            public sealed class TryActivateArtefactCommandData : CommandData
            {
                private short mArtefactDescId;

                public TryActivateArtefactCommandData()
                {
                }

                public TryActivateArtefactCommandData(ID<IEntity> target, Time time, short artefactDescId)
                    : base(target, new TimeSpan(time, DeltaTime.Zero))
                {
                    mArtefactDescId = artefactDescId;
                }

                public override CommandType Type { get { return CommandType.TRY_ACTIVATE_ARTEFACT; } }
                public short ArtefactDescId { get { return mArtefactDescId; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                    saver.Add(ref mArtefactDescId);
                }
            }

            public sealed class SendAfkStateCommandData : CommandData
            {
                private AfkState mAfkState;

                public SendAfkStateCommandData()
                {
                }

                public SendAfkStateCommandData(ID<IEntity> target, Time time, AfkState afkState)
                    : base(target, new TimeSpan(time, DeltaTime.Zero))
                {
                    mAfkState = afkState;
                }

                public override CommandType Type { get { return CommandType.SEND_AFK_STATE; } }
                public AfkState AfkState { get { return mAfkState; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                    byte afkState = (byte)mAfkState;
                    saver.Add(ref afkState);
                    mAfkState = (AfkState)afkState;
                }
            }

            /// <summary>
            /// The player of Role asks to control its hero number Index.
            /// </summary>
            public sealed class SetActiveHeroCommandData : CommandData
            {
                private int mIndex;
                private BattleTopology.PlayerRole mRole = BattleTopology.PlayerRole.InvalidRole;

                public SetActiveHeroCommandData()
                {
                }

                public SetActiveHeroCommandData(ID<IEntity> target, Time time, int index, BattleTopology.PlayerRole role)
                    : base(target, new TimeSpan(time, DeltaTime.Zero))
                {
                    mIndex = index;
                    mRole = role;
                }

                public override CommandType Type { get { return CommandType.SET_ACTIVE_HERO; } }
                public int Index { get { return mIndex; } }
                public BattleTopology.PlayerRole Role { get { return mRole; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                    saver.Add(ref mIndex);
                    saver.Add(ref mRole);
                }
            }

            /// <summary>
            /// A prepared chat message (Group and Id) or a ping (Ping, when IsPing) to the
            /// player's team.
            /// </summary>
            public sealed class PlayerMessageCommandData : CommandData
            {
                private bool mIsPing;
                private ChatMessageGroup mGroup;
                private short mId;
                private PingNotification mPing;

                public PlayerMessageCommandData()
                {
                }

                public PlayerMessageCommandData(ID<IEntity> target, TimeSpan period, ChatMessageGroup group, short id)
                    : base(target, period)
                {
                    mIsPing = false;
                    mGroup = group;
                    mId = id;
                }

                public PlayerMessageCommandData(ID<IEntity> target, TimeSpan period, PingNotification ping)
                    : base(target, period)
                {
                    mIsPing = true;
                    mPing = ping;
                }

                public override CommandType Type { get { return CommandType.PLAYER_MESSAGE; } }
                public bool IsPing { get { return mIsPing; } }
                public ChatMessageGroup Group { get { return mGroup; } }
                public short Id { get { return mId; } }
                public PingNotification Ping { get { return mPing; } }

                protected override void SerializeData(IBinarySerializer saver)
                {
                    saver.Add(ref mIsPing);
                    if (mIsPing)
                    {
                        int ping = (int)mPing;
                        saver.Add(ref ping);
                        mPing = (PingNotification)ping;
                    }
                    else
                    {
                        byte group = (byte)mGroup;
                        saver.Add(ref group);
                        mGroup = (ChatMessageGroup)group;
                        saver.Add(ref mId);
                    }
                }
            }

            /// <summary>
            /// A side's command over a command model: the model is what travels.
            /// </summary>
            public abstract class CommandDataWrapper<T> : ModelBox<T>, ICommand
                where T : CommandData, new()
            {
                private ICommandRoot mRoot;

                protected CommandDataWrapper(T src)
                    : base(src)
                {
                }

                public bool IsValid
                {
                    get { return Data != null; }
                }

                /// <summary>
                /// True on the side the command was sent to.
                /// </summary>
                public virtual bool IsTrusted
                {
                    get { return true; }
                }

                public CommandType Type
                {
                    get { return Data.Type; }
                }

                public ID<IEntity> Target
                {
                    get { return Data.Target; }
                }

                public TimeSpan Period
                {
                    get { return Data.Period; }
                }

                TCore ICommand.GetCore<TCore>()
                {
                    return this as TCore;
                }

                void ICommand.Init(ICommandRoot root)
                {
                    mRoot = root;
                }

                void ICommand.ShiftTime(DeltaTime dTime)
                {
                    Data.ShiftTime(dTime);
                }

                public override string ToString()
                {
                    return Data != null ? Data.ToString() : "EmptyCommand";
                }
            }
        }

        /// <summary>
        /// Where a command queue anchors its commands in time.
        /// </summary>
        public sealed class CommandAnchor
        {
            public Time Offset { get; set; }
        }

        /// <summary>
        /// A tick's commands in push order. With adjustTime, a command pushed with a period that
        /// starts before Anchor.Offset is moved to start there: commands made during a tick act
        /// no earlier than that tick.
        /// </summary>
        protected class CommandQueue<T> : ICommandQueue<T>
            where T : class, ICommand
        {
            private readonly System.Collections.Generic.List<T> mCommands = new System.Collections.Generic.List<T>();
            private readonly bool mAdjustTime;
            private readonly CommandAnchor mAnchor = new CommandAnchor();

            public CommandQueue(bool adjustTime)
            {
                mAdjustTime = adjustTime;
            }

            public CommandAnchor Anchor
            {
                get { return mAnchor; }
            }

            public int Count
            {
                get { return mCommands.Count; }
            }

            public T this[int id]
            {
                get { return mCommands[id]; }
            }

            public void Push(T cmd)
            {
                if (cmd == null)
                    return;

                if (mAdjustTime && cmd.Period.Start < mAnchor.Offset)
                    cmd.ShiftTime(mAnchor.Offset - cmd.Period.Start);

                mCommands.Add(cmd);
            }

            public void Clear()
            {
                mCommands.Clear();
            }

            /// <summary>
            /// Pushes every command, in order, to the other queue; this one keeps them.
            /// </summary>
            public void CopyTo(ICommandQueueWriter<T> dst)
            {
                for (int i = 0; i < mCommands.Count; ++i)
                    dst.Push(mCommands[i]);
            }
        }
    }
}
