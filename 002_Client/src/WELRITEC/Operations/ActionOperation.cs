/*
 * Runs the delegate once, on the first Update while executing, then marks the operation finished.
 */
namespace WELRITEC.Operations
{
	using System;

	// Операция, реализованная внутри Action<> делегата
	public class ActionOperation : Operation
	{
		public ActionOperation(Action action)
		{
			this.action = action;
		}

		public override void Update()
		{
			if (State == OperationState.Executing)
			{
				action();
				State = OperationState.Finished;
			}
		}

		private Action action;
	}
}
