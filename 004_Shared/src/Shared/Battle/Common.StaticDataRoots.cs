/*
 * The roots of the static data: StaticData, the base of every record read from the design data,
 * and the action, dispatch, impact and predicate families built on it, with the interfaces that
 * name each family. A record is read by its constructor from a reader (src may be null or a
 * writer, then nothing is read) and written with Serialize, which reads on a reader as well;
 * every override calls the base first, so the fields travel from the root class down.
 * This file also holds the other halves of AbilityMacroactionSData (RunCount, Predicate,
 * StartOffset, Period) and AbilitySignalAndCompleteSData (Serialize).
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Shared.BinarySerializer;
using Shared.CommonData;

namespace Shared.Battle
{
	public abstract partial class Common : Shared.Common
	{
		/// <summary>
		/// Base of all static-data records. UserData is not serialized: the side that reads the
		/// records keeps its own object for each one there.
		/// </summary>
		public abstract class StaticData : IStaticData
		{
			protected StaticData( IBinarySerializer src )
			{
				if( src != null && src.isReader() )
					Serialize( src );
			}

			public object UserData { get; set; }

			public virtual bool Serialize( IBinarySerializer dst )
			{
				return true;
			}
		}

		/// <summary>
		/// An action: a step an action set runs once.
		/// </summary>
		protected interface IActionSData : IDataStruct, IStaticData
		{
		}

		protected abstract class ActionSData : StaticData, IActionSData
		{
			protected ActionSData( IBinarySerializer src ) : base( src )
			{
			}
		}

		protected interface IActionSetSData : IDataStruct, IStaticData
		{
			IEnumerable<AlgorithmID> Actions { get; }
		}

		protected interface IFDispatchMacroactionSData : IDataStruct, IActionSetSData, IStaticData
		{
		}

		protected interface ITDispatchMacroactionSData : IDataStruct, IActionSetSData, IStaticData
		{
		}

		protected interface ITDispatchTickMacroactionSData : IDataStruct, ITDispatchMacroactionSData, IActionSetSData, IStaticData
		{
		}

		protected partial class ActionSetsSData
		{
			public partial class AbilityMacroactionSData
			{
				public AlgorithmID RunCount;
				public AlgorithmID Predicate;
				public AlgorithmID StartOffset;
				public AlgorithmID Period;

				public AbilityMacroactionSData( IBinarySerializer src ) : base( src )
				{
				}

				AlgorithmID IAbilityMacroactionSData.RunCount { get { return RunCount; } }
				AlgorithmID IAbilityMacroactionSData.Predicate { get { return Predicate; } }
				AlgorithmID IAbilityMacroactionSData.StartOffset { get { return StartOffset; } }
			}
		}

		protected interface ICancelFatAlgorithmSData : IDataStruct, IActionSData, IStaticData
		{
			/// <summary>
			/// The fat algorithm to cancel, as the chain of ids from the outermost one.
			/// </summary>
			IEnumerable<ID<IFatAlgorithmSData>> Path { get; }
		}

		protected interface IBaseConstantSData
		{
			AlgorithmID Value { get; }
			string Name { get; }
		}

		/// <summary>
		/// An impact: what an ability does to a unit (damage, heal, status, movement...).
		/// </summary>
		protected interface IImpactSData : IDataStruct, IStaticData
		{
		}

		/// <summary>
		/// A predicate: a yes or no question a fat algorithm asks.
		/// </summary>
		protected interface IPredicateSData : IDataStruct, IStaticData
		{
		}

		protected interface IBaseGeomPredicateSData : IDataStruct, IPredicateSData, IStaticData
		{
		}

		protected interface IBaseEventTriggerSData : IDataStruct, IStaticData
		{
		}

		protected interface IBaseStatusSData : IDataStruct, IStaticData
		{
		}

		protected interface IAbilitySData : IDataStruct, IFatAlgorithmSData, IStaticData
		{
		}

		protected interface IBaseRangeTDispatchSData : IDataStruct, ILogicTDispatchSData, IFatAlgorithmSData, IStaticData
		{
			float ProjectileVelocity { get; }
		}

		protected interface IBehaviourStrategySData : IDataStruct, IImpactSData, IStaticData
		{
			int ControllerProviderId { get; }
			ID<ICompiledFunctionData> SpeedFunctionId { get; }
		}

		protected interface IAbilityCooldownModifierSData : IDataStruct, IImpactSData, IStaticData
		{
			bool IsPercent { get; }
			float Value { get; }
			AbilitySlotType SlotType { get; }
			IList<int> SlotTypeIds { get; }
			bool ToZero { get; }
		}

		protected interface IAbilitySignalAndCompleteSData : IDataStruct, IImpactSData, IStaticData
		{
			AbilitySlotType SlotType { get; }
			IEnumerable<int> SlotTypeIds { get; }
			string Signal { get; }
			AbilityCompleteState CompleteState { get; }
		}

		protected partial class AbilitySignalAndCompleteSData
		{
			/// <summary>
			/// The slot type travels as an int holding its byte, like AbilityCooldownModifierSData's,
			/// the complete state as a byte.
			/// </summary>
			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );

				int sType = (byte)SlotType;
				dst.Add( ref sType );
				SlotType = (AbilitySlotType)(byte)sType;

				dst.Add( ref SlotTypeIds );
				dst.Add( ref Signal );

				byte completeState = (byte)CompleteState;
				dst.Add( ref completeState );
				CompleteState = (AbilityCompleteState)completeState;
				return true;
			}
		}

		protected interface ITrajectoryNormalDDataSourceSData : IDataStruct, ITrajectoryConstructorDDataSourceSData, IStaticData
		{
		}

		protected interface ITranslatedTrajectoryDDataSourceSData : IDataStruct, ITrajectoryConstructorDDataSourceSData, IStaticData
		{
		}

		/// <summary>
		/// A dispatch that lives for a time (T): a fat algorithm flying along a trajectory, showing
		/// its effects and running its action lists.
		/// </summary>
		protected class LogicTDispatchSData : FatAlgorithmSData, ILogicTDispatchSData
		{
			public int TrajectoryProviderId;
			public DispatchFxActionData[] DispatchFxActions;
			public bool IsMaterial;
			public AlgorithmID[] ActionList;

			public LogicTDispatchSData( IBinarySerializer src ) : base( src )
			{
			}

			int ITDispatchSData.TrajectoryProviderId { get { return TrajectoryProviderId; } }
			IList<DispatchFxActionData> ITDispatchSData.DispatchFxActions { get { return DispatchFxActions; } }
			bool ITDispatchSData.IsMaterial { get { return IsMaterial; } }
			IEnumerable<AlgorithmID> ILogicTDispatchSData.ActionLists { get { return ActionList; } }

			public override bool Serialize( IBinarySerializer dst )
			{
				base.Serialize( dst );
				dst.Add( ref TrajectoryProviderId );
				dst.Add( ref DispatchFxActions );
				dst.Add( ref IsMaterial );
				dst.Add( ref ActionList );
				return true;
			}
		}
	}
}
