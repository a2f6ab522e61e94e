/// <summary>
/// Scenario kinds; None is first, so it is the default value 0.
/// </summary>
public enum ScenarioType
{
	None,
	PVP,
	PVE,
	Universal
}
