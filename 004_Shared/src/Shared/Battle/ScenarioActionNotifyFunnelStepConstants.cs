/*
 * Single compile-time string constant "FunnelStepId" for the funnel step notification action.
 */
namespace Shared.Battle
{
	public static class ScenarioActionNotifyFunnelStepConstants
	{
		public const string FUNNEL_STEP_ID = "FunnelStepId";
	}
}
