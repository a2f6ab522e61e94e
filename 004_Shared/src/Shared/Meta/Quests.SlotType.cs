/*
 * The kinds of quest slots; a request for slot information names one or several of them.
 */
namespace Shared.Meta
{
  public partial class Quests
  {
    [System.Flags]
    public enum SlotType : byte
    {
      DAILY = 1,
      TIMED = 2,
      BONUS = 4,
      Daily_Or_Timed_Or_Bonus = DAILY | TIMED | BONUS,
    }
  }
}
