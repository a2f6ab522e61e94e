/*
 * The design data of sparks, as the UI and the battle contexts are given it. No member is called
 * through it yet.
 */
namespace Shared.CommonData
{
	public interface ISparksDescriptions
	{
	}
}
