/*
 * Decal kinds for targeting visuals; None is explicitly 0 and the rest count upward from it.
 */
namespace Visual
{
	public enum DecalType {
		None				= 0
	,	AreaOfTargeting
	,	TargetSelector
	,	TargetIndicator
	,	StrongTargetIndicator
	}
}
