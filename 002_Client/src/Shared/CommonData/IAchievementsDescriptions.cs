/*
 * The design data that AchievementsDescriptions holds, as the client's interfaces name it (no file of the first commit holds
 * it); nothing reads it through the interface yet, so it has no members.
 */
namespace Shared.CommonData
{
	public interface IAchievementsDescriptions
	{
	}
}
