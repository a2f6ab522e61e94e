/*
 * The effects of the player's subscriptions (IPlayerSubscriptions extends it);
 * nothing reads one, so it has no members.
 */
namespace Shared.CommonData
{
	public interface ISubscriptionEffects
	{
	}
}
