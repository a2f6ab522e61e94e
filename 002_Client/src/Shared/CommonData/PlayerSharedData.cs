/*
 * The player's data shared with the meta server (IPlayerSharedData.SharedData);
 * nothing reads one, so it has no members.
 */
namespace Shared.CommonData
{
	public class PlayerSharedData
	{
	}
}
