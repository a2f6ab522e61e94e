/*
 * Base of the battle vocabulary class Shared.Battle.Common. It holds nothing of its own: the
 * battle's types are nested in the derived class, and design data lives in Shared.CommonData.
 */
namespace Shared
{
	public abstract class Common
	{
	}
}
