/*
 * The resource system as the battle sees it (ResourceSystem is the one). No member is called
 * through it yet: the battle calls ResourceSystem.Instance.
 */
namespace Client
{
	public interface IBattleResourcesProvider
	{
	}
}
