/*
 * Difficulty levels spaced by ten, with Undefined as the zero default.
 */
namespace Shared.Meta {
	public enum DifficultyLevel {
		Undefined,
		Easy = 10,
		Normal = 20,
		Hard = 30,
	}
}
