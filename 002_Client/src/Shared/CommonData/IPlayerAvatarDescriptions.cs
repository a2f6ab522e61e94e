/*
 * The design data that PlayerAvatarDescriptions holds, as the client's interfaces name it;
 * nothing reads it through the interface, so it has no members.
 */
namespace Shared.CommonData
{
	public interface IPlayerAvatarDescriptions
	{
	}
}
