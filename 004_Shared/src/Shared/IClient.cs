/*
 * Tag type for IDLong<IClient>, the id of a player's account as the servers and the battle
 * topology use it. Nothing implements it.
 */
namespace Shared
{
	public interface IClient
	{
	}
}
