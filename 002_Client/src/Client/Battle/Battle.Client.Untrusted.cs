/*
 * Declares the interfaces that the client-side battle code of Untrusted is built on: unit and
 * dispatch entities, and repositories that report additions and removals. It also covers
 * interpolation timing, prediction of movement, pooled logic messages and the world view that ties
 * them together. ILogicMessage.Process receives an IUntrustedLogicHandler, which combines the
 * world interfaces with transport, time sync and unit control operations. The file holds contracts
 * only, so behaviour depends on the implementing classes.
 */
using System;
using Geom2d;
using Shared;
using Shared.Battle;
using Shared.Battle.LogicMessages;
using Shared.BinarySerializer;
using Shared.Pool;

namespace Client.Battle
{
	public partial class Untrusted : Shared.Battle.Common
	{
		/// <summary>
		/// A dispatch entity as the client sees it. Prepare hands it the battle event listener and
		/// a construction delay, and PrepareInterpolation is given the elapsed DeltaTime.
		/// </summary>
		protected interface IDispatchImpl : Shared.Battle.IEntity, IDispatch, Shared.Battle.Common.IEntityImpl, Shared.Battle.Common.IBaseDispatchImpl
		{
			void Prepare(IBattleEventListener eventListener, DeltaTime constructionDelay);
			void PrepareInterpolation(DeltaTime dTime);
		}
		
		/// <summary>
		/// Holds the dispatch entities and enumerates them as IDispatchImpl. Subscribers hear of
		/// each entity through OnAdded and OnBeforeRemove, the latter raised before removal.
		/// Interfaces enumerates them through the IDispatch view instead.
		/// </summary>
		protected interface IDispatchRepository : Shared.Battle.Common.IEntityRepository, Shared.Battle.Common.IEntityEnumerator<IDispatchImpl>
		{
			event Action<IDispatchImpl> OnAdded;
			event Action<IDispatchImpl> OnBeforeRemove;
			Shared.Battle.Common.IEntityEnumerator<IDispatch> Interfaces { get; }
			IDispatchImpl Construct(Shared.ID<Shared.Battle.IEntity> id);
		}

		/// <summary>
		/// Read-only timing state of interpolation: the current cursor, the length of a chunk, the
		/// position inside it as a float, and the lag being aimed for.
		/// </summary>
		protected interface IInterpolatorComponent
		{
			Time Cursor { get; }
			DeltaTime ChunkLength { get; }
			float NormalizedTime { get; }
			DeltaTime TargetLag { get; }
		}

		/// <summary>
		/// A blueprint message as the event listener gets it; how it is shown is declared with the
		/// visual layer (Untrusted.Blueprints.View.cs).
		/// </summary>
		public partial interface IBluePrintMessageWrapper<TBlueprint>
			where TBlueprint : Shared.Battle.LogicMessages.BlueprintMessage, new()
		{
		}

		/// <summary>
		/// A logic message that acts on the world by calling into the handler it is given. Being
		/// IReleasable, it can be released once processed.
		/// </summary>
		protected interface ILogicMessage : IReleasable
		{
			void Process(IUntrustedLogicHandler logic);
		}

		/// <summary>
		/// Offers three readings of an entity's pose: the predicted future one, an uncorrected one
		/// at parameter t, and the last one decoded from an approved update.
		/// </summary>
		protected interface IPrecitionAccumulator : Shared.Battle.Common.IPositionProvider
		{
			void GetFuturePosition(out Vector position, out Rotation direction);
			void GetUncorrectedPosition(float t, out Vector position, out Rotation direction);
			void GetLastDecodedApprovedPosition(out Vector position, out Rotation direction);
		}

		/// <summary>
		/// Receives predicted movement in chunks: BeginPredictionChunk takes the chunk length,
		/// MoveByPredction applies position and rotation deltas with a predictionFix flag, and
		/// EndPredictionChunk closes the chunk.
		/// </summary>
		protected interface IPredictionTarget
		{
			void BeginPredictionChunk(DeltaTime chunkLength);
			void MoveByPredction(Vector delta, Rotation deltaDirection, bool predictionFix);
			void EndPredictionChunk();
		}
		
		/// <summary>
		/// A chunk that can replay itself onto an IPredictionTarget.
		/// </summary>
		protected interface ITemporaryChunk : IChunk
		{
			void ApplyTo(IPredictionTarget target);
		}

		/// <summary>
		/// The client's unit entity. ProcessStrategy is told whether the game is paused and writes
		/// any resulting commands into the given queue.
		/// </summary>
		protected interface IUnitImpl : Shared.Battle.IEntity, IUnit, IBaseUnitImpl, Shared.Battle.Common.IEntityImpl
		{
			void PrepareInterpolation(DeltaTime dTime);
			IUntrustedStrategyComponent Strategies { get; }
			void ProcessStrategy(bool paused, ICommandQueueWriter<IUntrustedCommand> cmdAccumulator);
		}

		/// <summary>
		/// Public read-only snapshot of one unit's identity, health, shield and combat statistics.
		/// </summary>
		public interface IUnitInformer
		{
			ID<IEntity> UnitId { get; }
			IUnit Unit { get; }
			int Health { get; }
			int MaxHealth { get; }
			int Shield { get; }
			float Speed { get; }
			float AttackSpeed { get; }
			float HealthRegeneration { get; }
			float Armor { get; }
			float MagicResistance { get; }
			float LifeSteal { get; }
			float SpellVamp { get; }
			float Tenacity { get; }
			float AbilityPower { get; }
			float AttackDamage { get; }
			float MagicPenetration { get; }
			float ArmorPenetration { get; }
			float CriticalStrikeChance { get; }
			float CriticalStrikeDamage { get; }
			float CooldownReduction { get; }
		}

		protected interface IUnitRepository : Shared.Battle.Common.IEntityRepository, Shared.Battle.Common.IEntityEnumerator<IUnitImpl>
		{
			event Action<IUnitImpl> OnAdded;
			event Action<IUnitImpl> OnBeforeRemove;
			Shared.Battle.Common.IEntityEnumerator<IUnit> Interfaces { get; }
			IUnitImpl Construct(ID<IEntity> id);
		}

		/// <summary>
		/// A serialisable command that is applied to a prediction target; Apply reports the outcome
		/// as a bool.
		/// </summary>
		protected interface IUntrustedCommand : IDataStruct, Shared.Battle.Common.ICommand
		{
			bool Apply(IPredictionTarget target);
		}

		protected interface IUntrustedEntityTimeComponent
		{
			void Advance(DeltaTime dTime);
			void ResetAdvance();
			Shared.TimeSpan CurrentIdlePeriod { get; }
		}

		/// <summary>
		/// The full surface a logic message works against. Beyond the world view it adds the
		/// transport, the event listener, time adjustment from sync messages, pausing of
		/// strategies, and setting active and controlled units.
		/// </summary>
		protected interface IUntrustedLogicHandler : Shared.Battle.Common.IWorld, IWorldView, IUntrustedWorldCtl, IUntrustedWorld
		{
			IUnitRepositorySource UnitSharedSource { get; }
			IDispatchRepositorySource DispatchSharedSource { get; }
			IUntrustedSideTransport Transport { get; }
			void AdjustTime(Shared.Battle.LogicMessages.SyncTimeMessage sync);
			IBattleEventListener ClientEventListener { get; }
			IMissionConstants MissionConstants { get; }
			void PauseAllStrategies(bool isPause);
			void UpdateControlledUnitStates(ID<IEntity>[] controlledUnits);
			void SetActiveUnit(int id);
			void SetControlledUnit(int id);
			void ProcessBattleFinished(int winnerTeamId);
			void UpdateUnitInformerData(ITrustedUnitInfoMessage message);
		}

		protected interface IUntrustedStrategyComponent
		{
			event Action<IUnitImpl> ActiveStrategyChanged;
			IUserInputHandler InputHandler { get; }
		}

		/// <summary>
		/// The client's world state. It gives lookup of units and dispatches by id, the last
		/// confirmed tick, and the limits MaxPredictionLength and MaxPredictionError that bound
		/// prediction.
		/// </summary>
		protected interface IUntrustedWorld : Shared.Battle.Common.IWorld, IWorldView, IUntrustedWorldCtl
		{
			bool IsSharedTransport { get; }
			IUnit ActiveUnit { get; }
			IUnit ControlledUnit { get; }
			BattleTopology.PlayerRole Role { get; }
			IUnitRepository UnitRepository { get; }
			IDispatchRepository DispatchRepository { get; }
			IObjectSelector<IUnitImpl> Selector { get; }
			BaseCircleObjectSet<IUnitImpl> GeometrySelectorCore { get; }
			IUnitImpl FindUnit(ID<IEntity> unitId);
			IDispatchImpl FindDispatch(ID<IEntity> dispatchId);
			ID<LogicTick> LastConfirmedTickId { get; }
			DeltaTime MaxPredictionLength { get; }
			float MaxPredictionError { get; }
		}
	}
}
