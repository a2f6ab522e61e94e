/*
 * Outcome of a battle, stored in one byte, with Unknown as zero.
 */
namespace Shared.Meta {
	public enum BattleResultType : byte {
        Unknown,
        Win,
        Defeat,
        Leave,
	}
}
