/*
 * Slot states with explicit values spaced ten apart. Undefined, at 0, is the default.
 */
namespace Client.UI
{
    public enum SparkCollectionSlotViewState
    {
        Undefined = 0,
        Locked = 10,
        CanUpgradeForShards = 20,
        CanUpgradeForPowder = 30,
        InProgress = 40,
        MaxLevel = 50
    }
}
