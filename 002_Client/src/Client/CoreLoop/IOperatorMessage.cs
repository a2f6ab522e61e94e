/*
 * A message text with a start and a finish show time, both as long values.
 */
namespace Client.CoreLoop
{
    public interface IOperatorMessage
    {
        long StartShowTime { get; }
        long FinishShowTime { get; }
        string Message { get; }
    }
}
