/*
 * Declares the battle system's static data records: action sets and macroactions, individual
 * actions, and data sources for HP changes, trajectories, universal targets, stream copies and
 * spawn owners. Each record keeps its values in public fields and exposes them read-only through
 * explicit interface getters, so consumers see only the interface view. Every Serialize override
 * calls base.Serialize first and then passes its own fields by ref to dst.Add in a fixed order. A
 * derived record's binary layout is therefore its base's fields followed by its own. The nested
 * IDataStruct helpers (SlotInfo, VariableModifierSData, BaseConstantSData) have no base and handle
 * only their own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Shared;
using Shared.BinarySerializer;

namespace Shared.Battle
{
	public abstract partial class Common : Shared.Common
	{
	#region Protected Nested Classes

		protected partial class ActionSetsSData
		{
			#region IAbilityMacroactionSData

			/// <summary>
			/// Read-only view of an ability macroaction: the action set plus four algorithm
			/// references that the record serializes after the inherited Actions array.
			/// </summary>
			public interface IAbilityMacroactionSData : IDataStruct, IActionSetSData, IStaticData
			{
				AlgorithmID RunCount { get; }
				AlgorithmID Predicate { get; }
				AlgorithmID StartOffset { get; }

				AlgorithmID Period { get; }
			}

			public partial class AbilityMacroactionSData : ActionSetSData, IAbilityMacroactionSData
			{
				/// <summary>
				/// Only Period is mapped explicitly here; the other three interface members must be
				/// satisfied by public members of the same names on the class.
				/// </summary>
				AlgorithmID IAbilityMacroactionSData.Period
				{
					get { return Period; }
				}

				/// <summary>
				/// Layout is the ActionSetSData part (Actions) followed by RunCount, Predicate,
				/// StartOffset and Period in that order; reordering these calls changes the binary
				/// layout and breaks data written with the old order.
				/// </summary>
				public override bool Serialize( IBinarySerializer dst )
				{
					// Written first so the inherited Actions array precedes this record's own
					// fields, as in every override here.
					base.Serialize( dst );
					dst.Add( ref RunCount );
					dst.Add( ref Predicate );
					dst.Add( ref StartOffset );
					dst.Add( ref Period );
					return true;
				}
			}

			#endregion

			#region IFDispatchMacroactionSData

			/// <summary>
			/// Adds no fields and no Serialize override, so its layout is exactly that of
			/// ActionSetSData: the base part and then Actions.
			/// </summary>
			[Guid( "09A52618-0C13-4E73-B800-3B9A86729369" )] //freq
			public class FDispatchMacroactionSData : ActionSetSData, IFDispatchMacroactionSData
			{
				#region Constructor

				/// <summary>
				/// Only forwards the serializer source to the base constructor; any reading is up
				/// to the base classes.
				/// </summary>
				public FDispatchMacroactionSData( IBinarySerializer src ) : base( src )
				{
				}

				#endregion
			}

			#endregion

			#region Now T stands for execution Time

			#region ITDispatchTickMacroactionSData

			//at tick
			[Guid( "EC5B3D61-2DD4-449A-A8C1-6FF8CAE958BA" )]
			public class TDispatchTickMacroactionSData : TDispatchMacroactionSData, ITDispatchTickMacroactionSData
			{
				#region Constructor

				/// <summary>
				/// Derives from TDispatchMacroactionSData without adding fields, so the tick
				/// variant has the same layout as its parent and differs only in type and
				/// interface.
				/// </summary>
				public TDispatchTickMacroactionSData( IBinarySerializer src ) : base( src )
				{
				}

				#endregion
			}

			#endregion

			#region ITDispatchMacroactionSData

			/// <summary>
			/// Like the frequency variant, it carries only the inherited Actions array; its
			/// identity comes from its type and interface.
			/// </summary>
			[Guid( "1A28C858-B7B2-4776-BF4A-7338E2A74DDD" )]
			public class TDispatchMacroactionSData : ActionSetSData, ITDispatchMacroactionSData
			{
				#region Constructor

				public TDispatchMacroactionSData( IBinarySerializer src ) : base( src )
				{
				}

				#endregion
			}

			#endregion

			#endregion

			#region SlotActionSetSData

			/// <summary>
			/// Read-only view of a slot action set: the signals this set listens for and the slots
			/// it declares, both exposed as sequences.
			/// </summary>
			public interface ISlotActionSetSData : IDataStruct, IActionSetSData, IStaticData
			{
				IEnumerable<string> OwnListeningSignals { get; } //signals that can be sent to this slot
				IEnumerable<SlotActionSetSData.SlotInfo> Slots { get; } //which slots are
			}

			[Guid( "5863AAA8-4E9C-41EE-A131-6166CCFE3B7C" )]
			public class SlotActionSetSData : ActionSetSData, ISlotActionSetSData
			{
				/// <summary>
				/// Returns the backing array itself behind IEnumerable, so the interface view
				/// reflects later changes to the field.
				/// </summary>
				IEnumerable<string> ISlotActionSetSData.OwnListeningSignals { get { return OwnListeningSignals; } }

				IEnumerable<SlotInfo> ISlotActionSetSData.Slots { get { return Slots; } }

				/// <summary>
				/// Serialized after Actions and before Slots; may be null until assigned or filled
				/// by Serialize.
				/// </summary>
				public string[] OwnListeningSignals; //signals that can be sent to this slot
				/// <summary>
				/// Each element is a SlotInfo that serializes its own owner and name when the array
				/// is added.
				/// </summary>
				public SlotInfo[] Slots;

				#region Constructor

				public SlotActionSetSData( IBinarySerializer src ) : base( src ) { }

				#endregion

				/// <summary>
				/// Names one slot as a pair of owning fat algorithm and slot name; the fields are
				/// private, so outside code sets them only through the two-argument constructor or
				/// Serialize.
				/// </summary>
				public class SlotInfo : IDataStruct
				{
					#region OWN INTERFACE METHODS

					/// <summary>
					/// serialize and deserialize own
					/// </summary>
					public bool Serialize( IBinarySerializer dst )
					{
						// Owner is written before name; this order is the element layout inside
						// the Slots array.
						dst.Add( ref mSlotOwner );
						dst.Add( ref mSlotName );
						return true;
					}

					#endregion

					#region Public interface

					public ID<IFatAlgorithmSData> SlotOwner { get { return mSlotOwner; } }
					public string SlotName { get { return mSlotName; } }

					#endregion

					#region Constructors

					/// <summary>
					/// Leaves both fields at their defaults so Serialize can fill them through the
					/// ref calls.
					/// </summary>
					public SlotInfo() { }

					/// <summary>
					/// Sets both values directly; no check is made on a null name.
					/// </summary>
					public SlotInfo( ID<IFatAlgorithmSData> slotOwner, string slotName )
					{
						mSlotOwner = slotOwner;
						mSlotName = slotName;
					}

					#endregion


					#region Members

					ID<IFatAlgorithmSData> mSlotOwner;
					string mSlotName;

					#endregion
				}

				/// <summary>
				/// Layout is base part, Actions, then OwnListeningSignals, then Slots.
				/// </summary>
				public override bool Serialize( IBinarySerializer dst )
				{
					base.Serialize( dst );
					dst.Add( ref OwnListeningSignals );
					dst.Add( ref Slots );
					return true;
				}
			}

			#endregion ISlotActionSetSData
		}

		/// <summary>
		/// Base record for action sets: holds the ordered list of action algorithm ids that the
		/// derived macroactions and slot sets extend.
		/// </summary>
		[Guid( "72E3E9D8-17F8-4775-8873-A34954F49C63" )]
		protected class ActionSetSData : StaticData, IActionSetSData
		{
			/// <summary>
			/// Exposes the Actions array as a sequence; with a null array, enumeration by the
			/// caller would fail, since no substitution is made here.
			/// </summary>
			IEnumerable<AlgorithmID> IActionSetSData.Actions { get { return Actions; } }

			public AlgorithmID[] Actions;

			#region Constructor

			public ActionSetSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			/// <summary>
			/// Writes the StaticData part first, then the whole Actions array, which every derived
			/// action-set layout starts with.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref Actions );
				return true;
			}
		}

		/// <summary>
		/// Action record that cancels fat algorithms, identified by a sequence of ids held in Path.
		/// </summary>
		[Guid( "B8B6BCC4-28FC-4B58-A3AE-3795E5255ED6" )]
		protected class CancelFatAlgorithmSData : ActionSData, ICancelFatAlgorithmSData
		{
			IEnumerable<ID<IFatAlgorithmSData>> ICancelFatAlgorithmSData.Path { get { return Path; } }

			/// <summary>
			/// Ordered id sequence; serialized as one array after the ActionSData part.
			/// </summary>
			public ID<IFatAlgorithmSData>[] Path;

			#region Constructor

			public CancelFatAlgorithmSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref Path );
				return true;
			}
		}

		/// <summary>
		/// Container that groups nested action records and their interfaces; it has no state of its
		/// own.
		/// </summary>
		protected class ActionsSData
		{
			#region ILogMessageSData

			/// <summary>
			/// Read-only view of an action that carries one message string.
			/// </summary>
			public interface ILogMessageSData : IDataStruct, IActionSData, IStaticData
			{
				string MessageString { get; }
			}

			[Guid( "A40C9294-6F3F-4C45-B1E0-E560C19FBB94" )]
			public class LogMessageSData : ActionSData, ILogMessageSData
			{
				#region Constructor

				public LogMessageSData( IBinarySerializer src ) : base( src )
				{
				}

				#endregion

				/// <summary>
				/// Layout is the ActionSData part followed by the message string.
				/// </summary>
				public override bool Serialize( IBinarySerializer dst )
				{
					base.Serialize( dst );
					dst.Add( ref messageString );
					return true;
				}

				public string MessageString { get { return messageString; } }

				/// <summary>
				/// Starts as an empty string, so MessageString yields empty rather than null until
				/// another value is assigned or read in.
				/// </summary>
				public string messageString = string.Empty;
			}

			#endregion

			#region IInvokeSlotSData

			/// <summary>
			/// Read-only view of an action that names the slot it invokes.
			/// </summary>
			public interface IInvokeSlotSData : IDataStruct, IActionSData, IStaticData
			{
				string SlotName { get; }
			}

			[Guid("7C0A5A0F-C579-4A87-BA11-228B1ECCB0CF")]
			public class InvokeSlotSData : ActionSData, IInvokeSlotSData
			{
				#region IInvokeSlotSData

				string IInvokeSlotSData.SlotName { get { return SlotName; } }

				#endregion

				/// <summary>
				/// Has no initializer, unlike messageString, so it stays null until assigned or
				/// filled by Serialize.
				/// </summary>
				public string SlotName;

				#region Constructor

				public InvokeSlotSData( IBinarySerializer src ) : base( src )
				{
				}

				#endregion

				/// <summary>
				/// Layout is the ActionSData part followed by the slot name.
				/// </summary>
				public override bool Serialize( IBinarySerializer dst )
				{
					base.Serialize( dst );
					dst.Add( ref SlotName );
					return true;
				}
			}

			#endregion

			#region IFatAlgorithmMacroactionSData

			/// <summary>
			/// Read-only view of an action that creates a fat algorithm from two algorithm
			/// references: the algorithm and its context.
			/// </summary>
			public interface ICreateFatAlgorithmSData : IDataStruct, IActionSData, IStaticData
			{
				#region Accessor properties

				AlgorithmID FatAlgorithm { get; }
				AlgorithmID FatAlgorithmContext { get; }

				#endregion
			}

			[Guid("7081C11B-FBEA-4938-93CA-CDCE7ED09AC8")]
			public class CreateFatAlgorithmSData : ActionSData, ICreateFatAlgorithmSData
			{
				#region ICreateAlgorithmSData

				AlgorithmID ICreateFatAlgorithmSData.FatAlgorithm { get { return FatAlgorithm; } }
				AlgorithmID ICreateFatAlgorithmSData.FatAlgorithmContext { get { return FatAlgorithmContext; } }
				public AlgorithmID FatAlgorithm;
				public AlgorithmID FatAlgorithmContext;

				#endregion

				/// <summary>
				/// Only forwards the serializer source to the base constructor.
				/// </summary>
				public CreateFatAlgorithmSData( IBinarySerializer src ) : base( src ) { }

				/// <summary>
				/// FatAlgorithm is written before FatAlgorithmContext; both follow the ActionSData
				/// part.
				/// </summary>
				public override bool Serialize( IBinarySerializer dst )
				{
					base.Serialize( dst );
					dst.Add( ref FatAlgorithm );
					dst.Add( ref FatAlgorithmContext );
					return true;
				}
			}

			#endregion

			#region ICreateConstantSData

			/// <summary>
			/// Read-only view of an action that creates a constant identified by one algorithm id.
			/// </summary>
			public interface ICreateConstantSData : IDataStruct, IActionSData, IStaticData
			{
				#region Accessor properties

				AlgorithmID ConstantId { get; }

				#endregion
			}

			/// <summary>
			/// Unlike its siblings, it keeps the id in a private field behind a settable property
			/// that also satisfies the interface implicitly.
			/// </summary>
			[Guid("957D0077-2AC1-4D05-80F1-CDC0D52DCD22")]
			public class CreateConstantSData : ActionSData, ICreateConstantSData
			{
				AlgorithmID mConstantId;

				public AlgorithmID ConstantId { get { return mConstantId; } set { mConstantId = value; } }

				#region Constructor

				public CreateConstantSData( IBinarySerializer src ) : base( src ) { }

				#endregion
			
				public override bool Serialize( IBinarySerializer dst )
				{
					base.Serialize( dst );
					// Adds the backing field by ref, since a property cannot be passed by ref.
					dst.Add( ref mConstantId );
					return true;
				}
			}

			#endregion
		}


		/// <summary>
		/// Action record wrapping one VariableModifierSData that describes a change to a variable.
		/// </summary>
		[Guid( "025FB04B-3EBB-4A98-B328-78147EE30C6C" )]
		protected class VariableModifierActionSData : ActionSData, IVariableModifierActionSData
		{
			/// <summary>
			/// Returns the same ModifyData instance typed as its interface.
			/// </summary>
			IVariableModifierSData IVariableModifierActionSData.ModifyData { get { return ModifyData; } }

			public VariableModifierSData ModifyData;

			#region Constructor

			public VariableModifierActionSData( IBinarySerializer src ) : base( src ) { }

			#endregion

			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				// Adds the nested record as one value; its own Serialize defines the inner layout
				// of VariableId, operation byte, Value, FunctionId and UnitProviderId.
				dst.Add( ref ModifyData );
				return true;
			}
		}

		/// <summary>
		/// Plain nested record with no base, holding a variable change as raw ints and an
		/// operation; the interface converts the int ids to typed ids on each access.
		/// </summary>
		protected class VariableModifierSData : IDataStruct, IVariableModifierSData
		{
			/// <summary>
			/// Builds a fresh ID&lt;IVariablesSet&gt; from the stored int on every call rather than
			/// caching it.
			/// </summary>
			ID<IVariablesSet> IVariableModifierSData.VariableId { get { return ID<IVariablesSet>.DeserializeFrom( VariableId ); } }
			VariableModifyOperation IVariableModifierSData.Operation { get { return Operation; } }
			int IVariableModifierSData.Value { get { return Value; } }
			ID<ICompiledFunctionData> IVariableModifierSData.FunctionId { get { return ID<ICompiledFunctionData>.DeserializeFrom( FunctionId ); } }
			int IVariableModifierSData.UnitProviderId { get { return UnitProviderId; } }

			#region Constructor

			public VariableModifierSData() { }

			#endregion

			/// <summary>
			/// Fields go out in a fixed order with the operation squeezed into one byte; there is
			/// no base call because this type has no serialized base.
			/// </summary>
			public bool Serialize( IBinarySerializer dst )
			{
				dst.Add( ref VariableId );
				// The enum goes through a byte local because dst.Add needs a variable of a
				// supported type by ref; any Operation value above 255 would be truncated by this
				// cast.
				var op = (byte)Operation;
				dst.Add( ref op );
				// Copies the byte back so a value placed in op by the serializer reaches
				// Operation; for example, a byte of 2 becomes (VariableModifyOperation)2.
				Operation = (VariableModifyOperation)op;
				dst.Add( ref Value );
				dst.Add( ref FunctionId );
				dst.Add( ref UnitProviderId );
				return true;
			}

			/// <summary>
			/// Raw int form of the variable id; the typed form is produced by the interface getter.
			/// </summary>
			public int VariableId;
			public VariableModifyOperation Operation;
			public int Value;
			/// <summary>
			/// Raw int form of the compiled function id, converted the same way as VariableId.
			/// </summary>
			public int FunctionId;
			public int UnitProviderId;
		}

		/*
		 * Value Provider
		 */

		[Guid( "CAD14A03-2537-4174-AEDE-522AE2DBCC7C" )]
		protected class HPChangeByConstantsMultByValDDataSourceSData : HPChangeByConstantsDDataSourceSData, IHPChangeByConstantsMultByValDDataSourceSData
		{
			/// <summary>
			/// Converts the stored int to a typed variable-set id on each access.
			/// </summary>
			ID<IVariablesSet> IHPChangeByConstantsMultByValDDataSourceSData.VariableId { get { return ID<IVariablesSet>.DeserializeFrom( VariableId ); } }

			public int VariableId;

			#region Constructor

			/// <summary>
			/// Only forwards the serializer source to the base constructor.
			/// </summary>
			public HPChangeByConstantsMultByValDDataSourceSData( IBinarySerializer src ) : base( src ) { }

			#endregion

			/// <summary>
			/// Layout is the parent's StaticData part, PhysicalPartConstId, MagicalPartConstId and
			/// IsPositive, then this record's VariableId.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref VariableId );
				return true;
			}
		}

		/// <summary>
		/// Data source describing an HP change from two constant ids, a physical and a magical
		/// part, plus a sign flag.
		/// </summary>
		[Guid( "38043B9E-77B4-4B14-BC80-2BEF7DDA10B3" )]
		protected class HPChangeByConstantsDDataSourceSData : StaticData, IHPChangeByConstantsDDataSourceSData
		{
			int IHPChangeByConstantsDDataSourceSData.PhysicalPartConstId { get { return PhysicalPartConstId; } }
			int IHPChangeByConstantsDDataSourceSData.MagicalPartConstId { get { return MagicalPartConstId; } }
			bool IHPChangeByConstantsDDataSourceSData.IsPositive { get { return IsPositive; } }

			public int PhysicalPartConstId;
			public int MagicalPartConstId;
			public bool IsPositive;

			#region Constructor

			public HPChangeByConstantsDDataSourceSData( IBinarySerializer src ) : base( src ) { }

			#endregion

			/// <summary>
			/// Order is physical id, magical id, then the sign flag; the multiplied-by-variable
			/// subclass appends its field after these.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref PhysicalPartConstId );
				dst.Add( ref MagicalPartConstId );
				dst.Add( ref IsPositive );
				return true;
			}
		}


		/// <summary>
		/// Plain nested record pairing an algorithm value with a name; it has no base and no
		/// serializer-taking constructor, only a parameterless one.
		/// </summary>
		protected class BaseConstantSData : IDataStruct, IBaseConstantSData
		{
			AlgorithmID IBaseConstantSData.Value { get { return Value; } }
			string IBaseConstantSData.Name { get { return Name; } }

			public AlgorithmID Value;
			public string Name;

			public BaseConstantSData() { }

			/// <summary>
			/// Value is written before Name; neither is checked for null here.
			/// </summary>
			public bool Serialize( IBinarySerializer dst )
			{
				dst.Add(ref Value);
				dst.Add( ref Name );
				return true;
			}
		}

		/// <summary>
		/// Trajectory source that moves toward a target, built on the start and end target data of
		/// TwoUniversalTargetsSData.
		/// </summary>
		[Guid( "ADB293D0-4023-4AED-943B-5A68A0D97708" )]
		protected class MoveToTargetTrajectoryDDataSourceSData : TwoUniversalTargetsSData, IMoveToTargetTrajectoryDDataSourceSData
		{
			AlgorithmID IMoveToTargetTrajectoryDDataSourceSData.StartOffset { get { return StartOffset; } }
			AlgorithmID IMoveToTargetTrajectoryDDataSourceSData.Velocity { get { return Velocity; } }
			AlgorithmID IMoveToTargetTrajectoryDDataSourceSData.Acceleration { get { return Acceleration; } }
			AlgorithmID IMoveToTargetTrajectoryDDataSourceSData.LifeTime { get { return LifeTime; } }
			AlgorithmID IMoveToTargetTrajectoryDDataSourceSData.MaxDistance { get { return MaxDistance; } }
			bool IMoveToTargetTrajectoryDDataSourceSData.UseLifeTime { get { return UseLifeTime; } }

			public AlgorithmID StartOffset; //char trajectory
			public AlgorithmID Velocity; //char trajectory
			public AlgorithmID Acceleration; //char trajectory
			public AlgorithmID LifeTime; //char trajectory
			public AlgorithmID MaxDistance;
			public bool UseLifeTime; //char trajectory

			#region Constructor

			public MoveToTargetTrajectoryDDataSourceSData( IBinarySerializer src ) : base( src ) { }

			#endregion

			/// <summary>
			/// Layout is StaticData part, the two target provider ids and two fixed-position flags,
			/// then StartOffset, Velocity, Acceleration, LifeTime, MaxDistance and UseLifeTime.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref StartOffset );
				dst.Add( ref Velocity );
				dst.Add( ref Acceleration );
				dst.Add( ref LifeTime );
				dst.Add( ref MaxDistance );
				dst.Add( ref UseLifeTime );
				return true;
			}
		}

		/// <summary>
		/// Trajectory source anchored at a point given by a geometry provider id, with a lifetime
		/// and a fixed-position flag.
		/// </summary>
		[Guid( "49DCD555-FA64-4A34-BBBE-1B29D008F4E2" )]
		protected class PointTrajectoryDDataSourceSData : StaticData, IPointTrajectoryDDataSourceSData
		{
			int IPointTrajectoryDDataSourceSData.GeomProviderId { get { return GeomProviderId; } }
			AlgorithmID IPointTrajectoryDDataSourceSData.LifeTime { get { return LifeTime; } }
			bool IPointTrajectoryDDataSourceSData.FixedPosition { get { return FixedPosition; } }

			public int GeomProviderId;
			public AlgorithmID LifeTime; //char trajectory

			public bool FixedPosition; //char trajectory

			#region Constructor

			public PointTrajectoryDDataSourceSData( IBinarySerializer src ) : base( src ) { }

			#endregion

			/// <summary>
			/// Order is geometry provider id, lifetime, then the flag.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref GeomProviderId );
				dst.Add( ref LifeTime );
				dst.Add( ref FixedPosition );
				return true;
			}
		}

		/// <summary>
		/// Abstract base for trajectory data sources built from another trajectory and a start
		/// target; concrete subclasses add no fields.
		/// </summary>
		[Guid( "B15E960C-F3AD-47FA-88FE-272154BAF3B5" )]
		protected abstract class TrajectoryConstructorDDataSourceSData : StaticData, ITrajectoryConstructorDDataSourceSData
		{
			int ITrajectoryConstructorDDataSourceSData.TrajectoryProviderId { get { return TrajectoryProviderId; } }
			int ITrajectoryConstructorDDataSourceSData.StartUniversalTargetProviderId { get { return StartUniversalTargetProviderId; } }
			bool ITrajectoryConstructorDDataSourceSData.FixedStartPosition { get { return FixedStartPosition; } }
			AlgorithmID ITrajectoryConstructorDDataSourceSData.Angle { get { return Angle; } }
			bool ITrajectoryConstructorDDataSourceSData.LifeByParent { get { return LifeByParent; } }
			AlgorithmID ITrajectoryConstructorDDataSourceSData.Length { get { return Length; } }
			AlgorithmID ITrajectoryConstructorDDataSourceSData.Velocity { get { return Velocity; } }
			bool ITrajectoryConstructorDDataSourceSData.IsBarier { get { return IsBarier; } }
			AlgorithmID ITrajectoryConstructorDDataSourceSData.StartOffset { get { return StartOffset; } }

			public int TrajectoryProviderId;
			public int StartUniversalTargetProviderId;

			public bool FixedStartPosition; //char trajectory

			public bool LifeByParent; //char trajectory
			public AlgorithmID Angle; //char trajectory, circle only

			public AlgorithmID Length; //char trajectory, circle only
			public AlgorithmID Velocity; //char trajectory

			public bool IsBarier; //char trajectory, circle only

			public AlgorithmID StartOffset; //char trajectory

			#region Constructor

			protected TrajectoryConstructorDDataSourceSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			/// <summary>
			/// Serialize order differs from the interface's member order: LifeByParent is written
			/// before Angle, so follow this method, not the interface, when matching the layout.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref TrajectoryProviderId );
				dst.Add( ref StartUniversalTargetProviderId );
				dst.Add( ref FixedStartPosition );
				dst.Add( ref LifeByParent );
				dst.Add( ref Angle );
				dst.Add( ref Length );
				dst.Add( ref Velocity );
				dst.Add( ref IsBarier );
				dst.Add( ref StartOffset );
				return true;
			}
		}

		/// <summary>
		/// Will not change source data. 
		/// </summary>
		[Guid( "8CDE5D86-CB14-40DA-AC4B-2F0D0A4B8A5A" )]
		protected class TrajectoryNormalDDataSourceSData : TrajectoryConstructorDDataSourceSData, ITrajectoryNormalDDataSourceSData
		{
			#region Constructor

			/// <summary>
			/// Only forwards the serializer source to the base constructor.
			/// </summary>
			public TrajectoryNormalDDataSourceSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			/// <summary>
			/// Override adds nothing, so the layout is exactly the
			/// TrajectoryConstructorDDataSourceSData layout.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				return true;
			}
		}

		/// <summary>
		/// Shares the full layout of TrajectoryConstructorDDataSourceSData; it differs from the
		/// normal variant only by type and interface.
		/// </summary>
		[Guid( "9537C67E-1326-4683-A1B9-4FE3EFE97DC0" )]
		protected class TranslatedTrajectoryDDataSourceSData : TrajectoryConstructorDDataSourceSData, ITranslatedTrajectoryDDataSourceSData
		{
			#region Constructor

			public TranslatedTrajectoryDDataSourceSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			/// <summary>
			/// Adds nothing beyond the base layout.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				return true;
			}
		}

		/// <summary>
		/// Line trajectory between two universal targets, adding easing, speed, lifetime, offset
		/// and end-trimming settings to the shared target data.
		/// </summary>
		[Guid( "16D297AB-F10C-4E5D-857A-678B57E6F595" )]
		protected class TwoPointsTrajectoryDDataSourceSData : TwoUniversalTargetsSData, ITwoUniversalTargetsLineTrajectoryDDataSourceSData
		{
			int ITwoUniversalTargetsLineTrajectoryDDataSourceSData.EaseCurveType{ get { return EaseCurveType; } }
			AlgorithmID ITwoUniversalTargetsLineTrajectoryDDataSourceSData.Velocity { get { return Velocity; } }
			AlgorithmID ITwoUniversalTargetsLineTrajectoryDDataSourceSData.LifeTime { get { return LifeTime; } }
			AlgorithmID ITwoUniversalTargetsLineTrajectoryDDataSourceSData.StartOffset { get { return StartOffset; } }
			bool ITwoUniversalTargetsLineTrajectoryDDataSourceSData.UseLifeTime { get { return UseLifeTime; } }
			/// <summary>
			/// The only float in these records; the interface passes it through unchanged.
			/// </summary>
			float ITwoUniversalTargetsLineTrajectoryDDataSourceSData.TrimEnd { get { return TrimEnd; } }
			bool ITwoUniversalTargetsLineTrajectoryDDataSourceSData.IsRelativeTrimEnd { get { return IsRelativeTrimEnd; } }

			public int EaseCurveType; //line trajectory
			public AlgorithmID Velocity; //line trajectory
			public AlgorithmID LifeTime; //line trajectory
			public AlgorithmID StartOffset; //line trajectory
			public bool UseLifeTime; //line trajectory
			public float TrimEnd; //line trajectory

			public bool IsRelativeTrimEnd; //line trajectory

			#region Constructor

			public TwoPointsTrajectoryDDataSourceSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			/// <summary>
			/// After the shared target data it writes EaseCurveType, Velocity, LifeTime,
			/// StartOffset, UseLifeTime, TrimEnd and IsRelativeTrimEnd in that order.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref EaseCurveType );
				dst.Add( ref Velocity );
				dst.Add( ref LifeTime );
				dst.Add( ref StartOffset );
				dst.Add( ref UseLifeTime );
				dst.Add( ref TrimEnd );
				dst.Add( ref IsRelativeTrimEnd );
				return true;
			}
		}

		/// <summary>
		/// Abstract base holding a start and an end target provider with fixed-position flags; the
		/// move-to-target and two-point trajectory records both extend it.
		/// </summary>
		[Guid( "7326799C-5605-416E-B884-CF4D704815DB" )]
		protected abstract class TwoUniversalTargetsSData : StaticData, ITwoUniversalTargetsSData
		{
			int ITwoUniversalTargetsSData.StartUniversalTargetProviderId { get { return StartUniversalTargetProviderId; } }
			int ITwoUniversalTargetsSData.EndUniversalTargetProviderId { get { return EndUniversalTargetProviderId; } }
			bool ITwoUniversalTargetsSData.FixedStartPosition { get { return FixedStartPosition; } }
			bool ITwoUniversalTargetsSData.FixedEndPosition { get { return FixedEndPosition; } }

			public int StartUniversalTargetProviderId;
			public int EndUniversalTargetProviderId;
			public bool FixedStartPosition; //line trajectory
			public bool FixedEndPosition; //line trajectory

			#region Constructor

			public TwoUniversalTargetsSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			/// <summary>
			/// Start id, end id, start flag, end flag: these four values always come right after
			/// the StaticData part in every subclass layout.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref StartUniversalTargetProviderId );
				dst.Add( ref EndUniversalTargetProviderId );
				dst.Add( ref FixedStartPosition );
				dst.Add( ref FixedEndPosition );
				return true;
			}
		}

		/// <summary>
		/// Data source that builds a universal target from a target provider and a trajectory
		/// provider, with an angle and an offset.
		/// </summary>
		[Guid( "36F3B7DC-C5B3-4781-BEC6-EB99D6E127F7" )]
		protected class UniversalTargetConstructorDDataSourceSData : StaticData, IUniversalTargetConstructorDDataSourceSData
		{
			int IUniversalTargetConstructorDDataSourceSData.UniversalTargetProviderId { get { return UniversalTargetProviderId; } }
			int IUniversalTargetConstructorDDataSourceSData.TrajectoryProviderId { get { return TrajectoryProviderId; } }
			AlgorithmID IUniversalTargetConstructorDDataSourceSData.Angle { get { return Angle; } }
			AlgorithmID IUniversalTargetConstructorDDataSourceSData.Offset { get { return Offset; } }

			public int UniversalTargetProviderId;
			public int TrajectoryProviderId;

			public AlgorithmID Angle; //at first trajectory point, if come from point constructor or found as angle between target and author

			public AlgorithmID Offset; //at last trajectory point

			#region Constructor

			public UniversalTargetConstructorDDataSourceSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			/// <summary>
			/// Order is target provider id, trajectory provider id, Angle, then Offset.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref UniversalTargetProviderId );
				dst.Add( ref TrajectoryProviderId );
				dst.Add( ref Angle );
				dst.Add( ref Offset );
				return true;
			}
		}

		/// <summary>
		/// Data source that refers to one data stream by its int id.
		/// </summary>
		[Guid( "EA232D51-C9EF-446E-A86A-94AE11DF5BE5" )]
		protected class DDataCopySData : StaticData, IDDataCopySData
		{
			int IDDataCopySData.DataStreamId { get { return DataStreamId; } }

			public int DataStreamId;

			#region Constructor

			public DDataCopySData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref DataStreamId );
				return true;
			}
		}

		/// <summary>
		/// HP change driven by a value provider, with flags for the magical kind and the sign.
		/// </summary>
		[Guid( "EAF20B75-7F97-4898-86AC-9DC2CAFCEF91" )]
		protected class HPChangeByValueDDataSourceSData : StaticData, IHPChangeByValueDDataSourceSData
		{
			int IHPChangeByValueDDataSourceSData.ValueProviderId { get { return ValueProviderId; } }
			bool IHPChangeByValueDDataSourceSData.IsMagical { get { return IsMagical; } }
			bool IHPChangeByValueDDataSourceSData.IsPositive { get { return IsPositive; } }

			public int ValueProviderId;
			public bool IsMagical;
			public bool IsPositive;


			#region Constructor

			public HPChangeByValueDDataSourceSData( IBinarySerializer src ) : base( src )
			{
			}

			#endregion

			/// <summary>
			/// Order is provider id, then IsMagical, then IsPositive.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref ValueProviderId );
				dst.Add( ref IsMagical );
				dst.Add( ref IsPositive );
				return true;
			}
		}

		/// <summary>
		/// Data source that refers to one unit provider by its int id.
		/// </summary>
		[Guid( "053F18F5-6BB0-4395-9E69-628617CF569F" )]
		protected class SpawnOwnerDDataSourceSData : StaticData, ISpawnOwnerDDataSourceSData
		{
			int ISpawnOwnerDDataSourceSData.UnitProviderDDataId { get { return UnitProviderDDataId; } }
			public int UnitProviderDDataId;

			public SpawnOwnerDDataSourceSData( IBinarySerializer src ) : base( src )
			{
			}

			/// <summary>
			/// Layout is the StaticData part followed by the unit provider id.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref UnitProviderDDataId );
				return true;
			}
		}

			#endregion
	}
}
