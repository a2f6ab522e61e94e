/*
 * The life of an operation: waiting in its queue, then executing, then finished or cancelled.
 */
namespace WELRITEC.Operations
{
	public enum OperationState
	{
		Waiting,
		Executing,
		Finished,
		Cancelled
	}
}
