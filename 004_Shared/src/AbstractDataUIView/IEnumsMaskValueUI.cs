/*
 * Editor UI's view of an enum stored as a bitmask: the enum's names and, at the same index, the
 * mask value each one stands for, so that an editor can show one toggle per option.
 */
namespace AbstractDataUIView
{
    public interface IEnumsMaskValueUI
    {
        string[] Options { get; }
        int[] Values { get; }
    }
}
