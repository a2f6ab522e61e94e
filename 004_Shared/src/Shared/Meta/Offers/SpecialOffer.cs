/*
 * An offer the server made to one player (a special offer): shown to that player until it expires
 * or is accepted. Serialized as an Offer.
 */
namespace Shared.Meta.Offers
{
	public class SpecialOffer : Offer
	{
	}
}
