/*
 * Cast kinds as bit flags; _COUNT follows Channeling's 2, so equals 3.
 */
namespace Shared.Battle {
	public enum AbilityCastType : byte {
		None = 0,
		SimpleCasting = 1 << 0,
		Channeling = 1 << 1,

		_COUNT,
	}
}
