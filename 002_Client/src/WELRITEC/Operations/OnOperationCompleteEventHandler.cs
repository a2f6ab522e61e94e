/*
 * Called once when an operation finishes or is cancelled.
 */
namespace WELRITEC.Operations
{
	public delegate void OnOperationCompleteEventHandler(Operation operation);
}
