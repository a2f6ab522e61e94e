/*
 * The factory of the battle's algorithm records (abilities, actions, predicates...): its blob is
 * algorithms.bytes.
 */
namespace Shared.Battle
{
	public class StaticDataFactory : StaticDataFactoryBase<StaticDataFactory>
	{
	}
}
