/*
 * Marks the pools that hand out objects for one round and take them all back at once.
 */
namespace Shared.Pool
{
	public interface IObjectWeekPool
	{
	}
}
