/// <summary>
/// Result codes for one step of a state, and a way to pass parameters into a state.
/// </summary>
public enum FSMResult
{
	Continiue,
	Finished,
	Cancel,
}

public interface IParametrizedState<TContext>
{
	void SetParameters(TContext parameters);
}
