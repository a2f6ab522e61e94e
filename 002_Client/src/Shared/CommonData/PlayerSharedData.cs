/*
 * The player's data shared with the meta server (IPlayerSharedData.SharedData); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Shared.CommonData
{
	public class PlayerSharedData
	{
	}
}
