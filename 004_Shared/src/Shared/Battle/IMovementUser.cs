/*
 * Tag type for ID<IMovementUser>, the id under which the movement service knows an entity's body.
 */
namespace Shared.Battle
{
	public interface IMovementUser
	{
	}
}
