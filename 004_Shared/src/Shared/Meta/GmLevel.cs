/*
 * Short-backed game master levels; None is 0 and Developer is 100.
 */
namespace Shared.Meta
{
	public enum GmLevel : short
	{
		None = 0,
		Developer = 100
	}
}
