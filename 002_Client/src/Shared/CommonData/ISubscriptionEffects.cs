/*
 * The effects of the player's subscriptions (IPlayerSubscriptions extends it); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Shared.CommonData
{
	public interface ISubscriptionEffects
	{
	}
}
