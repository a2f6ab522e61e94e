/*
 * Tutorial interaction granularity, stage or step, numbered from 1.
 */
namespace Tutorial
{
    public enum InteractionType
    {
        Stage = 1,
        Step  = 2
    }
}
