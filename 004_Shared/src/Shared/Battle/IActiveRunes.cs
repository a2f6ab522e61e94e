/*
 * Answers whether the rune with a given id is enabled.
 */
using Shared;


namespace Shared.Battle {
	public interface IActiveRunes {
		bool IsRuneEnabled(int runeId);
	}
}
