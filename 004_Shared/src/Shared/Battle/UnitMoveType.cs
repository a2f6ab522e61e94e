/*
 * Forced movement kinds with explicit values from 0 to 4.
 */
namespace Shared.Battle {
	public enum UnitMoveType {
		Unknown = 0,
		DashPushPull = 1,
		TeleportBlink = 2,
		Jump = 3,
		Knockback = 4
	}
}
