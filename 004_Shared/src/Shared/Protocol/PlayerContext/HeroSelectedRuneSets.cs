/*
 * Provides the list form of HeroSelectedRuneSet; serialization and text come from ArrayOf, and
 * ToString adds a label.
 */
using Shared.BinarySerializer;
namespace Shared.Protocol.PlayerContext
{
	public class HeroSelectedRuneSets : ArrayOf<HeroSelectedRuneSet>
	{
		public HeroSelectedRuneSets()
		{ }

		public HeroSelectedRuneSets(HeroSelectedRuneSet[] items) : base(items)
		{ }

		public override string ToString()
		{
			return string.Format("[HeroSelectedRuneSet] {0}", base.ToString());
		}
	}

}
