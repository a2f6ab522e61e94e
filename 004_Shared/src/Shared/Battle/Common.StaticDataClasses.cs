/*
 * Defines the static battle descriptions that are loaded from and stored to a binary stream: data
 * sources, dispatchers, algorithm headers with named slots, behaviour strategies, impact holders
 * and many kinds of impact. Each type is nested in Common and passes the IBinarySerializer it is
 * built from to its base constructor. Most types override Serialize, call base.Serialize first and
 * then pass their own fields to dst.Add by reference in a fixed order, so the order of those calls
 * sets the stream layout. Public fields hold the data, and explicit interface members give other
 * code read-only getters; integer function ids are turned into ID<ICompiledFunctionData> on each
 * read. Enum fields pass through a local narrowed to byte and are copied back after Add, so only
 * values from 0 to 255 survive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Shared.BinarySerializer;
using Shared.CommonData;
using System.Runtime.CompilerServices;

namespace Shared.Battle
{
    public abstract partial class Common: Shared.Common
    {
        /// <summary>
        /// Holds a provider number, a lifetime setting and an extra-time algorithm. GuidAttribute
        /// fixes the value Type.GUID reports for this type, as on the other types that carry one.
        /// </summary>
        [Guid("C9412FD8-03C0-46E2-9FDB-8E89146D6B9A")]
        protected class TimeDDataSourceSData : StaticData, IDataStruct, ITimeDDataSourceSData
        {
            /// <summary>
            /// Stored as a plain int with no check, so zero, negative or duplicate provider numbers
            /// are kept and returned unchanged.
            /// </summary>
            public int ProviderId;
            public LifeTimeParam SourceTimeParam;
            public AlgorithmID ExtraTime;

            public TimeDDataSourceSData(IBinarySerializer src) : base(src)
            {
            }

            /// <summary>
            /// Explicit interface members like this one return the public field as it is, with no
            /// copy or conversion. Code that holds only the interface can read the value but cannot
            /// assign it.
            /// </summary>
            int ITimeDDataSourceSData.ProviderId
            {
                get { return this.ProviderId; }
            }

            LifeTimeParam ITimeDDataSourceSData.SourceTimeParam
            {
                get { return this.SourceTimeParam; }
            }

            AlgorithmID ITimeDDataSourceSData.ExtraTime
            {
                get { return this.ExtraTime; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                // Base data comes first in the stream. The result of base.Serialize is ignored, so
                // this override returns true whatever the base reports.
                base.Serialize(dst);

                dst.Add(ref this.ProviderId);
                // The enum is narrowed into a byte local, the local goes to Add by reference, and
                // the local, which Add may have changed, is copied back into the field. Only the
                // low eight bits survive: an underlying value of 256 would come back as 0.
                byte sourceTimeParam = (byte)this.SourceTimeParam;
                dst.Add(ref sourceTimeParam);
                this.SourceTimeParam = (LifeTimeParam)sourceTimeParam;
                // Layout after the base block is ProviderId, the lifetime byte, then ExtraTime.
                // Reordering these calls would make existing streams fill the wrong fields.
                dst.Add(ref this.ExtraTime);
                return true;
            }
        }
        
        /// <summary>
        /// Range dispatch data that extends LogicTDispatchSData with a projectile velocity that is
        /// kept out of the stream.
        /// </summary>
        [Guid("2E429A15-59AF-442A-82FA-1245DE27AE5C")]
        protected class BaseRangeTDispatchSData : LogicTDispatchSData, IDataStruct, IBaseRangeTDispatchSData
        {
            /// <summary>
            /// Private, with an initializer of 8 and no setter; nothing in this class assigns it,
            /// so every instance reports 8.
            /// </summary>
            private float projectileVelocity = 8f;
            public BaseRangeTDispatchSData(IBinarySerializer src)
                : base(src)
            {
            }

            public float ProjectileVelocity
            {
                get { return projectileVelocity; }
            }

            /// <summary>
            /// Returns false without calling base.Serialize and without touching dst. Neither the
            /// inherited LogicTDispatchSData fields nor the velocity pass through this method.
            /// </summary>
            public override bool Serialize(IBinarySerializer dst)
            {
                return false;
            }
        }

        /// <summary>
        /// Extends the FatAlgorithmSData header with a target data number, a predicate algorithm
        /// and a list of action algorithms. Its stream holds the full header block first and these
        /// three fields after it.
        /// </summary>
        [Guid("83E5BF88-BCCB-4460-AF95-826B8EE7B1A8")]
        protected class FDispatchSData : FatAlgorithmSData, IDataStruct, IFDispatchSData
        {
            public int TargetDData;

            public AlgorithmID Predicate;

            /// <summary>
            /// The interface property ActionLists returns this same array as IEnumerable, so it is
            /// null until the field is assigned.
            /// </summary>
            public AlgorithmID[] ActionList;

            public FDispatchSData(IBinarySerializer src)
                : base(src)
            {
            }

            int IFDispatchSData.TargetDData
            {
                get { return this.TargetDData; }
            }

            AlgorithmID IFDispatchSData.Predicate
            {
                get { return this.Predicate; }
            }

            IEnumerable<AlgorithmID> IFDispatchSData.ActionLists
            {
                get { return this.ActionList; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                // Order after the header is TargetDData, Predicate, then the action array.
                // FatAlgorithmSData fields added later also land ahead of these three.
                dst.Add(ref this.TargetDData);
                dst.Add(ref this.Predicate);
                dst.Add(ref this.ActionList);
                return true;
            }
        }

        /// <summary>
        /// Two lists of data-provider algorithms, one for the parent context and one for the
        /// current context.
        /// </summary>
        [Guid("969FC55A-E039-49DD-AD4E-D1284CCA82F3")]
        protected class FatAlgorithmContextSData : StaticData, IDataStruct, IFatAlgorithmContextSData
        {
            public AlgorithmID[] ContextDDataProvidersParentContext;
            public AlgorithmID[] ContextDDataProvidersCurrentContext;

            public FatAlgorithmContextSData(IBinarySerializer src)
                : base(src)
            {
            }

            IEnumerable<AlgorithmID> IFatAlgorithmContextSData.ContextDDataProvidersParentContext
            {
                get { return this.ContextDDataProvidersParentContext; }
            }

            IEnumerable<AlgorithmID> IFatAlgorithmContextSData.ContextDDataProvidersCurrentContext
            {
                get { return this.ContextDDataProvidersCurrentContext; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                // The parent list always comes before the current list. Swapping these two calls
                // would swap the lists in the stream layout.
                dst.Add(ref this.ContextDDataProvidersParentContext);
                dst.Add(ref this.ContextDDataProvidersCurrentContext);
                return true;
            }
        }

        /// <summary>
        /// A named slot paired with one action algorithm, used as an element of
        /// FatAlgorithmSData.CustomSlots. It is not a StaticData: it has a parameterless
        /// constructor and no base call, so its stream part is only Name and then OnAction.
        /// </summary>
        protected class SlotSData : IDataStruct, ISlotSData
        {
            public string Name;
            public AlgorithmID OnAction;

            public SlotSData()
            {
            }

            string ISlotSData.Name
            {
                get { return this.Name; }
            }

            AlgorithmID ISlotSData.OnAction
            {
                get { return this.OnAction; }
            }

            public bool Serialize(IBinarySerializer dst)
            {
                dst.Add(ref this.Name);
                dst.Add(ref this.OnAction);
                return true;
            }
        }

        /// <summary>
        /// Common header for algorithm data: a name, a typed id, four outcome actions and a slot
        /// array. FDispatchSData extends it, so any change to this Serialize order also moves the
        /// layout of that type.
        /// </summary>
        [Guid("0A356190-A77B-4B2A-9183-769FB8201B67")]
        protected class FatAlgorithmSData : StaticData, IDataStruct, IFatAlgorithmSData
        {
            public string Name;
            /// <summary>
            /// Already typed as ID&lt;IFatAlgorithmSData&gt; and passed to Add directly. The
            /// function ids elsewhere in this file are instead kept as int and converted on each
            /// read.
            /// </summary>
            public ID<IFatAlgorithmSData> Id;
            public AlgorithmID OnDoneAction;
            public AlgorithmID OnFailAction;
            public AlgorithmID OnCancelAction;
            public AlgorithmID OnFinishAction;
            /// <summary>
            /// Elements are SlotSData, so each slot adds its name and action to the stream inside
            /// this array.
            /// </summary>
            public SlotSData[] CustomSlots;

            public FatAlgorithmSData(IBinarySerializer src)
                : base(src)
            {
            }

            string IFatAlgorithmSData.Name
            {
                get { return this.Name; }
            }

            ID<IFatAlgorithmSData> IFatAlgorithmSData.Id
            {
                get { return this.Id; }
            }

            AlgorithmID IFatAlgorithmSData.OnDoneAction
            {
                get { return this.OnDoneAction; }
            }

            AlgorithmID IFatAlgorithmSData.OnFailAction
            {
                get { return this.OnFailAction; }
            }

            AlgorithmID IFatAlgorithmSData.OnCancelAction
            {
                get { return this.OnCancelAction; }
            }

            AlgorithmID IFatAlgorithmSData.OnFinishAction
            {
                get { return this.OnFinishAction; }
            }

            IEnumerable<ISlotSData> IFatAlgorithmSData.CustomSlots
            {
                // The SlotSData array is returned as IEnumerable<ISlotSData> through reference
                // covariance. No copy is made, and a null field gives null.
                get { return this.CustomSlots; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.Name);
                dst.Add(ref this.Id);
                // Outcome actions keep a fixed order: done, fail, cancel, finish. The slot array
                // comes last, after the name and id.
                dst.Add(ref this.OnDoneAction);
                dst.Add(ref this.OnFailAction);
                dst.Add(ref this.OnCancelAction);
                dst.Add(ref this.OnFinishAction);
                dst.Add(ref this.CustomSlots);
                return true;
            }
        }

        /// <summary>
        /// Impact that carries one float after the ImpactSData base block, with no range check on
        /// the value.
        /// </summary>
        [Guid("1419EEA6-B308-4A08-8729-338A51FD334B")]
        protected class FloatParamSData : ImpactSData, IDataStruct, IFloatParamSData
        {
            public float Value;

            public FloatParamSData(IBinarySerializer src)
                : base(src)
            {
            }

            float IFloatParamSData.Value
            {
                get { return Value; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref Value);
                return true;
            }
        }

        /// <summary>
        /// Integer twin of FloatParamSData: the base block, then one int.
        /// </summary>
        [Guid("25217D10-2E24-4AD8-922F-9C8878C38DED")]
        protected class IntParamSData : ImpactSData, IDataStruct, IIntParamSData
        {
            public int Value;

            public IntParamSData(IBinarySerializer src)
                : base(src)
            {
            }

            int IIntParamSData.Value
            {
                get { return Value; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref Value);
                return true;
            }
        }

        /// <summary>
        /// Abstract base for strategies. It writes a controller provider number and a speed
        /// function id after the ImpactSData block, and ControllerSlaveStrategySData and
        /// PanicStrategySData append their own fields after these two.
        /// </summary>
        [Guid("132E1968-7DB4-49BE-A717-B1A7906B39B3")]
        protected abstract class BehaviourStrategySData : ImpactSData, IDataStruct, IBehaviourStrategySData
        {
            public int ControllerProviderId;
            /// <summary>
            /// Kept as a raw int so Add handles a plain number. The typed view is built only in the
            /// interface getter.
            /// </summary>
            public int SpeedFunctionId;

            protected BehaviourStrategySData(IBinarySerializer src)
                : base(src)
            {
            }

            int IBehaviourStrategySData.ControllerProviderId
            {
                get { return this.ControllerProviderId; }
            }

            ID<ICompiledFunctionData> IBehaviourStrategySData.SpeedFunctionId
            {
                // Each access builds a new ID<ICompiledFunctionData> from the stored int through
                // DeserializeFrom. Nothing is cached, so a changed field shows up on the next
                // read.
                get { return ID<ICompiledFunctionData>.DeserializeFrom(this.SpeedFunctionId); }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.ControllerProviderId);
                dst.Add(ref this.SpeedFunctionId);
                return true;
            }
        }

        /// <summary>
        /// Adds a distance and an IgnoreUnitSize flag. Full stream order: ImpactSData block,
        /// ControllerProviderId, SpeedFunctionId, Distance, IgnoreUnitSize.
        /// </summary>
        [Guid("B3EE4857-1884-4BAC-90A9-475BE35AD593")]
        protected class ControllerSlaveStrategySData : BehaviourStrategySData, IDataStruct, IControllerSlaveStrategySData
        {
            public float Distance;
            public bool IgnoreUnitSize;

            public ControllerSlaveStrategySData(IBinarySerializer src)
                : base(src)
            {
            }

            float IControllerSlaveStrategySData.Distance
            {
                get { return this.Distance; }
            }

            bool IControllerSlaveStrategySData.IgnoreUnitSize
            {
                get { return this.IgnoreUnitSize; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.Distance);
                dst.Add(ref this.IgnoreUnitSize);
                return true;
            }
        }

        /// <summary>
        /// Adds an origin provider number, a zone radius and a step distance after the strategy
        /// fields. None of them is checked, so zero or negative radii and steps are stored as
        /// given.
        /// </summary>
        [Guid("A7FD694C-5BB3-4033-9345-FBEE0B29FA84")]
        protected class PanicStrategySData : BehaviourStrategySData, IDataStruct, IPanicStrategySData
        {
            public int OriginProviderId;
            public float MovingZoneRadius;
            public float StepDistance;

            public PanicStrategySData(IBinarySerializer src)
                : base(src)
            {
            }

            int IPanicStrategySData.OriginProviderId
            {
                get { return this.OriginProviderId; }
            }

            float IPanicStrategySData.MovingZoneRadius
            {
                get { return this.MovingZoneRadius; }
            }

            float IPanicStrategySData.StepDistance
            {
                get { return this.StepDistance; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.OriginProviderId);
                dst.Add(ref this.MovingZoneRadius);
                dst.Add(ref this.StepDistance);
                return true;
            }
        }

        /// <summary>
        /// Filter settings for a damage modifier: a damage type, an affection, a unit class mask
        /// and a caster-only flag. Like SlotSData it has no base data and a parameterless
        /// constructor, and DamageModifySData holds one as ModifyParams.
        /// </summary>
        protected class DamageModifyParams : IDataStruct, IDamageModifyParams
        {
            public DamageModifyType DamageType;
            public AbilityAffection Affection;
            public UnitClassValue ClassMask;
            public bool FromCasterOnly;

            public DamageModifyParams()
            {
            }

            DamageModifyType IDamageModifyParams.DamageType
            {
                get { return this.DamageType; }
            }

            AbilityAffection IDamageModifyParams.Affection
            {
                get { return Affection; }
            }

            UnitClassValue IDamageModifyParams.ClassMask
            {
                get { return this.ClassMask; }
            }

            bool IDamageModifyParams.FromCasterOnly
            {
                get { return this.FromCasterOnly; }
            }

            public bool Serialize(IBinarySerializer dst)
            {
                // The mask is narrowed to byte and then widened into an int, so the stream holds
                // an int whose value is at most 255. After Add the int is cut back to a byte
                // before a UnitClassValue is built, so a mask of 0x1FF would return as 0xFF.
                int unitClassMask = (byte)this.ClassMask.Value;
                dst.Add(ref unitClassMask);
                // The field is replaced with a new UnitClassValue every time, even when Add left
                // the number as it was.
                this.ClassMask = new UnitClassValue((UnitClassType)(byte)unitClassMask);

                // DamageType and Affection use the same byte round trip. The order is mask, type,
                // affection, then FromCasterOnly.
                byte damageType = (byte)this.DamageType;
                dst.Add(ref damageType);
                this.DamageType = (DamageModifyType)damageType;

                byte affection = (byte)this.Affection;
                dst.Add(ref affection);
                this.Affection = (AbilityAffection)affection;

                dst.Add(ref this.FromCasterOnly);
                return true;
            }
        }

        /// <summary>
        /// Damage modifier impact that combines DamageModifyParams filters with a value, given
        /// either as a percent flag plus function id or as a stack-based modifier, and an influence
        /// type.
        /// </summary>
        [Guid("891C0CC7-B6EB-4F32-99CC-6219080F44EE")]
        protected class DamageModifySData : ImpactSData, IDataStruct, IDamageModifySData
        {
            /// <summary>
            /// A DamageModifyParams whose own Serialize shows the order of its four values within
            /// this block.
            /// </summary>
            public DamageModifyParams ModifyParams;
            public InfluenceType Influence;
            public bool IsPercent;
            public int ValueFunctionId;
            public float ModifyValueByStatusStack;

            public DamageModifySData(IBinarySerializer src)
                : base(src)
            {
            }

            IDamageModifyParams IDamageModifySData.ModifyParams
            {
                get { return this.ModifyParams; }
            }

            InfluenceType IDamageModifySData.Influence
            {
                get { return this.Influence; }
            }

            bool IDamageModifySData.IsPercent
            {
                get { return this.IsPercent; }
            }

            ID<ICompiledFunctionData> IDamageModifySData.ValueFunctionId
            {
                // Converted from the stored int on each read, in the same way as SpeedFunctionId.
                get { return ID<ICompiledFunctionData>.DeserializeFrom(this.ValueFunctionId); }
            }

            float IDamageModifySData.ModifyValueByStatusStack
            {
                get { return this.ModifyValueByStatusStack; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                // The stream order differs from the declaration order: Influence is handled last,
                // after ModifyValueByStatusStack. Any new field must be placed by this call order,
                // not by where the field is declared.
                dst.Add(ref this.ModifyParams);
                dst.Add(ref this.IsPercent);
                dst.Add(ref this.ValueFunctionId);
                dst.Add(ref ModifyValueByStatusStack);
                // Influence takes the byte round trip, so only values from 0 to 255 survive.
                byte influence = (byte)this.Influence;
                dst.Add(ref influence);
                Influence = (InfluenceType)influence;
                return true;
            }
        }

        /// <summary>
        /// Force field described by two algorithms, one for direction and one for velocity, written
        /// after the ImpactSData block in that order.
        /// </summary>
        [Guid("E786D3EB-F8F1-4899-9C6A-07BDCEF5D982")]
        protected class DirectionForceFieldSData : ImpactSData, IDataStruct, IDirectionForceFieldSData
        {
            public AlgorithmID Direction;
            public AlgorithmID Velocity;

            public DirectionForceFieldSData(IBinarySerializer src) : base(src)
            {
            }

            AlgorithmID IDirectionForceFieldSData.Direction
            {
                get { return this.Direction; }
            }

            AlgorithmID IDirectionForceFieldSData.Velocity
            {
                get { return this.Velocity; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.Direction);
                dst.Add(ref this.Velocity);
                return true;
            }
        }

        /// <summary>
        /// Force field tied to a trajectory provider number with velocity and border algorithms.
        /// The order is provider, velocity, border.
        /// </summary>
        [Guid("36A06755-3D7B-4F8C-96AA-A4E0F45C51C2")]
        protected class PositionForceFieldSData : ImpactSData, IDataStruct, IPositionForceFieldSData
        {
            public int TrajectoryProviderId;
            public AlgorithmID Velocity;
            public AlgorithmID Border;

            public PositionForceFieldSData(IBinarySerializer src) : base(src)
            {
            }

            int IPositionForceFieldSData.TrajectoryProviderId
            {
                get { return this.TrajectoryProviderId; }
            }

            AlgorithmID IPositionForceFieldSData.Velocity
            {
                get { return this.Velocity; }
            }

            AlgorithmID IPositionForceFieldSData.Border
            {
                get { return this.Border; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.TrajectoryProviderId);
                dst.Add(ref this.Velocity);
                dst.Add(ref this.Border);
                return true;
            }
        }

        /// <summary>
        /// Heal counterpart of DamageModifySData without the filter or the influence. Its order
        /// after the base block is IsPercent, the function id and the stack modifier.
        /// </summary>
        [Guid("1B4F0B83-E908-47F8-9915-9F9FCDAE2734")]
        protected class HealModifySData : ImpactSData, IDataStruct, IHealModifySData
        {
            public bool IsPercent;
            public int ValueFunctionId;
            public float ModifyValueByStatusStack;

            public HealModifySData(IBinarySerializer src)
                : base(src)
            {
            }

            bool IHealModifySData.IsPercent
            {
                get { return this.IsPercent; }
            }

            ID<ICompiledFunctionData> IHealModifySData.ValueFunctionId
            {
                get { return ID<ICompiledFunctionData>.DeserializeFrom(this.ValueFunctionId); }
            }

            float IHealModifySData.ModifyValueByStatusStack
            {
                get { return this.ModifyValueByStatusStack; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.IsPercent);
                dst.Add(ref this.ValueFunctionId);
                dst.Add(ref ModifyValueByStatusStack);
                return true;
            }
        }

        /// <summary>
        /// Immunity impact with a dispel flag and a list of impact type numbers.
        /// </summary>
        [Guid("D02DCDFE-6B13-4AD5-848A-19F55EB6BC74")]
        protected class ImmunitySData : ImpactSData, IDataStruct, IImmunitySData
        {
            public bool Dispell;

            /// <summary>
            /// Raw ints exposed as IEnumerable&lt;int&gt;. Duplicates are kept, because the array
            /// is handed over unchanged.
            /// </summary>
            public int[] ImpactTypes;

            public ImmunitySData(IBinarySerializer src)
                : base(src)
            {
            }

            bool IImmunitySData.Dispell
            {
                get { return this.Dispell; }
            }

            IEnumerable<int> IImmunitySData.ImpactTypes
            {
                get { return this.ImpactTypes; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.Dispell);
                dst.Add(ref this.ImpactTypes);
                return true;
            }
        }

        /// <summary>
        /// Carries one animation number as a plain byte. No enum cast is needed, so the round trip
        /// keeps the full 0 to 255 range.
        /// </summary>
        [Guid("CC522199-91AB-40F0-87EF-2E0BC09868B5")]
        protected class PlayAnimationSData : ImpactSData, IDataStruct, IPlayAnimationSData
        {
            public byte Animation;

            public PlayAnimationSData(IBinarySerializer src)
                : base(src)
            {
            }

            byte IPlayAnimationSData.Animation
            {
                get { return Animation; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.Animation);
                return true;
            }
        }

        /// <summary>
        /// Polymorph impact: a unit description number, start and death animation bytes, a flag
        /// that locks ability use, and an InitRestrictions value. They are written in that order
        /// after the base block.
        /// </summary>
        [Guid("16ECC962-2EC5-4590-BE5A-33FE89DAE26A")]
        protected class PolymorphSData : ImpactSData, IDataStruct, IPolymorphSData
        {
            public short UnitDescriptionID;
            public byte StartAnimationID;
            public byte DeathAnimationID;
            public bool LockUseAbilities;
            public InitRestrictions Restrictions;

            public PolymorphSData(IBinarySerializer src)
                : base(src)
            {
            }

            short IPolymorphSData.UnitDescriptionID
            {
                get { return UnitDescriptionID; }
            }

            byte IPolymorphSData.StartAnimationID
            {
                get { return StartAnimationID; }
            }

            byte IPolymorphSData.DeathAnimationID
            {
                get { return DeathAnimationID; }
            }

            bool IPolymorphSData.LockUseAbilities
            {
                get { return LockUseAbilities; }
            }

            IInitRestrictions IPolymorphSData.Restrictions
            {
                get { return Restrictions; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                // UnitDescriptionID is a short and takes no enum conversion, so the stream keeps
                // its sign and full range.
                dst.Add(ref UnitDescriptionID);
                dst.Add(ref StartAnimationID);
                dst.Add(ref DeathAnimationID);
                dst.Add(ref LockUseAbilities);
                dst.Add(ref Restrictions);
                return true;
            }
        }

        /// <summary>
        /// Rotation impact that carries only a trajectory provider number after the base block.
        /// </summary>
        [Guid("248B775B-D128-4B14-9CDA-E71495127DD6")]
        protected class RotateSData : ImpactSData, IDataStruct, IRotateSData
        {
            public int TrajectoryProviderId;

            public RotateSData(IBinarySerializer src)
                : base(src)
            {
            }

            int IRotateSData.TrajectoryProviderId
            {
                get { return this.TrajectoryProviderId; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.TrajectoryProviderId);
                return true;
            }
        }

        /// <summary>
        /// Modifier for one RPG parameter: a percent flag, a function id, the parameter and a
        /// stack-based modifier.
        /// </summary>
        [Guid("0C52A18E-B0EA-4547-8248-B1578ECB7CB8")]
        protected class RpgParameterModifierSData : ImpactSData, IDataStruct, IRpgParameterModifierSData
        {
            public bool IsPercent;
            public int FunctionId;
            public RpgParameter RpgParameter;
            public float ModifyValueByStatusStack;


            public RpgParameterModifierSData(IBinarySerializer src)
                : base(src)
            {
            }

            bool IRpgParameterModifierSData.IsPercent
            {
                get { return this.IsPercent; }
            }

            ID<ICompiledFunctionData> IRpgParameterModifierSData.FunctionId
            {
                get { return ID<ICompiledFunctionData>.DeserializeFrom(this.FunctionId); }
            }

            RpgParameter IRpgParameterModifierSData.RpgParameter
            {
                get { return this.RpgParameter; }
            }

            float IRpgParameterModifierSData.ModifyValueByStatusStack
            {
                get { return this.ModifyValueByStatusStack; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.IsPercent);
                dst.Add(ref this.FunctionId);
                // The parameter enum sits between the function id and the stack modifier in the
                // stream, and goes through the byte round trip.
                byte rpgParameter = (byte)this.RpgParameter;
                dst.Add(ref rpgParameter);
                RpgParameter = (RpgParameter)rpgParameter;
                dst.Add(ref this.ModifyValueByStatusStack);
                return true;
            }
        }

        /// <summary>
        /// Shield impact holding only a formula id, which is exposed as
        /// ID&lt;ICompiledFunctionData&gt; through DeserializeFrom on each read.
        /// </summary>
        [Guid("2829F7FF-02C5-40CB-AFED-8E12484A9F34")]
        protected class ShieldSData : ImpactSData, IDataStruct, IShieldSData
        {
            public int ShieldFormulaId;

            public ShieldSData(IBinarySerializer src)
                : base(src)
            {
            }

            ID<ICompiledFunctionData> IShieldSData.ShieldFormulaId
            {
                get { return ID<ICompiledFunctionData>.DeserializeFrom(this.ShieldFormulaId); }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.ShieldFormulaId);
                return true;
            }
        }

        /// <summary>
        /// Status immunity: nested StatusCheckParamsData followed by a dispel flag. The nested
        /// block comes before the flag.
        /// </summary>
        [Guid("F1868C6D-E82A-47FB-9F97-CD641F1C7915")]
        protected class StatusImmunitySData : ImpactSData, IDataStruct, IStatusImmunitySData
        {
            public StatusCheckParamsData ImmunityParams;
            public bool Dispell;

            public StatusImmunitySData(IBinarySerializer src)
                : base(src)
            {
            }

            IStatusCheckParams IStatusImmunitySData.ImmunityParams
            {
                get { return this.ImmunityParams; }
            }

            bool IStatusImmunitySData.Dispell
            {
                get { return this.Dispell; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.ImmunityParams);
                dst.Add(ref this.Dispell);
                return true;
            }
        }

        /// <summary>
        /// Extends ImpactHolderSData, so its stream is Impact, Offset, OneTime and
        /// RestartOnChangeStack, followed by ImpactActiveTime and ImpactPeriod. It is declared
        /// above its base class, which C# allows inside one type.
        /// </summary>
        [Guid("8408EE2E-CCC8-4181-BFEE-AF62ADC62AD0")]
        protected class ContinuousImplactHolderSData : ImpactHolderSData, IDataStruct, IContinuousImplactHolderSData
        {
            public AlgorithmID ImpactActiveTime;
            public AlgorithmID ImpactPeriod;

            public ContinuousImplactHolderSData(IBinarySerializer src)
                : base(src)
            {
            }

            AlgorithmID IContinuousImplactHolderSData.ImpactActiveTime
            {
                get { return this.ImpactActiveTime; }
            }

            AlgorithmID IContinuousImplactHolderSData.ImpactPeriod
            {
                get { return this.ImpactPeriod; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.ImpactActiveTime);
                dst.Add(ref this.ImpactPeriod);
                return true;
            }
        }

        /// <summary>
        /// Base holder that wraps an impact algorithm with a time offset and two flags.
        /// ContinuousImplactHolderSData and InstantaneousImpactHolderSData both extend it, so any
        /// field added to this Serialize shifts the layout of both.
        /// </summary>
        [Guid("307DCE3C-925C-496A-B55F-D435324FD685")]
        protected class ImpactHolderSData : StaticData, IDataStruct, IImpactHolderSData
        {
            public AlgorithmID Impact;
            /// <summary>
            /// A DeltaTime value passed to Add directly, with no conversion, between Impact and the
            /// two flags.
            /// </summary>
            public DeltaTime Offset;
            public bool OneTime;
            public bool RestartOnChangeStack;

            public ImpactHolderSData(IBinarySerializer src)
                : base(src)
            {
            }

            AlgorithmID IImpactHolderSData.Impact
            {
                get { return this.Impact; }
            }

            DeltaTime IImpactHolderSData.Offset
            {
                get { return this.Offset; }
            }

            bool IImpactHolderSData.OneTime
            {
                get { return this.OneTime; }
            }

            bool IImpactHolderSData.RestartOnChangeStack
            {
                get { return this.RestartOnChangeStack; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.Impact);
                dst.Add(ref this.Offset);
                dst.Add(ref this.OneTime);
                dst.Add(ref this.RestartOnChangeStack);
                return true;
            }
        }

        /// <summary>
        /// Extends the holder base with a single Period algorithm, written after the four base
        /// fields.
        /// </summary>
        [Guid("5110191A-7B1E-4200-932D-B9CF94FAD13A")]
        protected class InstantaneousImpactHolderSData : ImpactHolderSData, IDataStruct, IInstantaneousImpactHolderSData
        {
            public AlgorithmID Period;

            public InstantaneousImpactHolderSData(IBinarySerializer src)
                : base(src)
            {
            }

            AlgorithmID IInstantaneousImpactHolderSData.Period
            {
                get { return this.Period; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.Period);
                return true;
            }
        }

        /// <summary>
        /// Common base for impacts. It adds no fields and does not override Serialize, so its
        /// stream part is whatever StaticData writes. Most types in this file derive from it, so a
        /// change here would move every derived layout.
        /// </summary>
        [Guid("F721F2E3-C7BB-4F0F-91B4-5CEFD257D3EC")]
        protected class ImpactSData : StaticData, IDataStruct, IImpactSData
        {
            public ImpactSData(IBinarySerializer src) : base (src)
            {
            }
        }

        /// <summary>
        /// Changes ability cooldowns by a percent or absolute value, or sets them to zero. It
        /// targets slots chosen by SlotType plus a list of ids.
        /// </summary>
        [Guid("354B8B53-E6D4-4A94-9AAE-4E7813FEA985")]
        protected class AbilityCooldownModifierSData : ImpactSData, IDataStruct, IAbilityCooldownModifierSData
        {
            public bool IsPercent;
            public float Value;
            public AbilitySlotType SlotType;
            public int[] SlotTypeIds;
            public bool ToZero;

            public AbilityCooldownModifierSData(IBinarySerializer src) : base (src)
            {
            }
            
            bool IAbilityCooldownModifierSData.IsPercent
            {
                get { return this.IsPercent; }
            }

            float IAbilityCooldownModifierSData.Value
            {
                get { return this.Value; }
            }

            AbilitySlotType IAbilityCooldownModifierSData.SlotType
            {
                get { return SlotType; }
            }

            IList<int> IAbilityCooldownModifierSData.SlotTypeIds
            {
                // Exposed as IList<int>, so holders of the interface get indexing and Count over
                // the same array. No copy is made.
                get { return SlotTypeIds; }
            }

            bool IAbilityCooldownModifierSData.ToZero
            {
                get { return this.ToZero; }
            }

            public override bool Serialize(IBinarySerializer dst)
            {
                base.Serialize(dst);
                dst.Add(ref this.IsPercent);
                dst.Add(ref this.Value);
                
                // SlotType is narrowed to byte but carried in an int that sits between Value and
                // SlotTypeIds. After Add it is cut to a byte again, so for example 0x1FF would
                // return as 0xFF.
                int sType = (byte)SlotType;
                dst.Add(ref sType);
                SlotType = (AbilitySlotType)(byte)sType;

                dst.Add(ref this.SlotTypeIds);
                dst.Add(ref this.ToZero);
                return true;
            }
        }

        [Guid("7F5C40CC-9274-4813-AD91-8777E7DE2334")]
        protected partial class AbilitySignalAndCompleteSData : ImpactSData, IDataStruct, IAbilitySignalAndCompleteSData
        {
            /// <summary>
            /// Chooses ability slots by SlotType plus a list of ids and pairs them with a Signal
            /// string and a CompleteState value.
            /// </summary>
            public AbilitySlotType SlotType;
            public int[] SlotTypeIds;
            public string Signal;
            public AbilityCompleteState CompleteState;

            public AbilitySignalAndCompleteSData(IBinarySerializer src)
                : base(src)
            {
            }

            #region IAbilitySignalAndCompleteSData members

            AbilitySlotType IAbilitySignalAndCompleteSData.SlotType
            {
                get { return SlotType; }
            }

            /// <summary>
            /// Returns the same int array as IEnumerable&lt;int&gt;, so it is null when unassigned.
            /// Unlike AbilityCooldownModifierSData, the interface offers no indexing.
            /// </summary>
            IEnumerable<int> IAbilitySignalAndCompleteSData.SlotTypeIds
            {
                get { return SlotTypeIds; }
            }

            string IAbilitySignalAndCompleteSData.Signal
            {
                get { return this.Signal; }
            }

            AbilityCompleteState IAbilitySignalAndCompleteSData.CompleteState
            {
                get { return this.CompleteState; }
            }

            #endregion
        }
    }
}
