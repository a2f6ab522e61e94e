/*
 * A spawned object's owner entity id and its time to live.
 */
namespace Shared.Battle {
	public interface ISpawnOwner {
		ID<IEntity> OwnerId { get; }
		DeltaTime TimeToLife { get; }
	}
}
