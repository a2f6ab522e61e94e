/*
 * Declares the two directions a CycleQueue can be walked in.
 */
namespace Shared
{
  public class CycleQueue
  {
    public enum EnumerationOrder
    {
      HeadToTail,
      TailToHead
    }
  }
}
