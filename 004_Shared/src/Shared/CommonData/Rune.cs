/*
 * A rune of a hero's description: its id within the hero and the tag its localization keys are
 * built from.
 */
namespace Shared.CommonData
{
	public class Rune
	{
		public byte Id { get; set; }
		public string Tag { get; set; }
	}
}
