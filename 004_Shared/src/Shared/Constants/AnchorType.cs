/*
 * The points of a unit's model an effect can be attached to: its feet, its middle, above its head,
 * its weapon. One byte on the wire.
 */
namespace Shared.Constants
{
	public enum AnchorType : byte
	{
		Root,
		Center,
		Top,
		Weapon,
	}
}
