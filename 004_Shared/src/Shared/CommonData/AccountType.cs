/*
 * What kind of account a player has; one byte on the wire.
 */
namespace Shared.CommonData
{
	public enum AccountType : byte
	{
		NORMAL,
		GUEST,
		PLAYER,
		Premium,
		PremiumAccount = Premium,
		Subscription,
	}
}
