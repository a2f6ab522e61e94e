/*
 * Pathfinding node kinds: plain ground, bush, or a conditional area.
 */
namespace Pathfinding {
	public enum NodeType {
		Plain,
		Bush,
		ConditionalArea,
	}
}
