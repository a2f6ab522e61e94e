/*
 * Byte-sized sub-command codes for the reward queue; max follows the last code, taking value 3.
 */
namespace Common.MetaGame
{
    public enum RewardQueueSubCommand : byte
    {
        Undefined = 0,
        CurrentItem = 1,
        UtilizeReward = 2,
        max
    }
}
