/*
 * The parts of entities and transports that the entity and transport interfaces of Common name:
 * changeable components (components whose state comes in chunks and is reported to the entity
 * event listener once changed) and their manager, the dispatch position component, a unit's
 * equipment and ping components, what a transport knows of a connected client, the receiving halves
 * of both transports, and the marker interfaces of resource records and ability data.
 */
using System.Collections.Generic;
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Shared.Battle
{
	public abstract partial class Common : Shared.Common
	{
		/// <summary>
		/// A component whose state travels in an entity's data chunks. Reading a chunk marks it
		/// changed; Refresh reports it to the listener's matching RefreshComponent.
		/// </summary>
		protected interface IChangeableComponent : IDataStruct
		{
			bool IsChanged { get; }

			void ClearChanged();

			void Refresh( IEntityEventListener listener );
		}

		protected interface IChangeableComponent<out IOwner> : IChangeableComponent, IComponent<IOwner> where IOwner : IEntityData
		{
		}

		/// <summary>
		/// The changeable components of one entity.
		/// </summary>
		protected interface IChangeableComponentManager
		{
			IEnumerable<IChangeableComponent> Components { get; }

			/// <summary>
			/// Reports every changed component to the entity's event listener.
			/// </summary>
			void ProcessChangedComponents();

			void ClearChangedComponents();
		}

		protected interface IDispatchPositionComponent : IPositionComponent, IComponent<IDispatchData>, Components.IPositionComponent
		{
		}

		protected interface IUnitEquipmentComponent : IChangeableComponent, IComponent<IUnitData>, IChangeableComponent<IUnitData>, IUnitEquipment
		{
		}

		protected interface IUnitPingComponent : IChangeableComponent, IComponent<IUnitData>, IChangeableComponent<IUnitData>, Components.IUnitPingComponent
		{
		}

		/// <summary>
		/// A player's connection as the trusted transport sees it.
		/// </summary>
		protected interface IClientInfo
		{
			BattleTopology.PlayerRole Role { get; }

			bool IsConnected { get; }

			/// <summary>
			/// Round trip to the client as last measured.
			/// </summary>
			DeltaTime Ping { get; }
		}

		/// <summary>
		/// Receiving half of the trusted (server) transport: the command ticks of the clients.
		/// </summary>
		protected interface ITrustedSideTransportHandler
		{
			void PushIncommingData( BattleTopology.PlayerRole sender, UntrustedLogicTickData data );
		}

		/// <summary>
		/// Receiving half of the untrusted (client) transport: the server's logic ticks.
		/// </summary>
		protected interface IUntrustedSideTransportHandler
		{
			void PushIncommingData( TrustedLogicTickData data );
		}

		/// <summary>
		/// A record of the resource tables, addressed by a ResourceID.
		/// </summary>
		public interface IResourceData
		{
		}

		/// <summary>
		/// What the view knows of the ability in a slot.
		/// </summary>
		public interface IAbilityData
		{
		}
	}
}
