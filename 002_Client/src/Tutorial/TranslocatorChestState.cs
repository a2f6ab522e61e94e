/*
 * Chest translocation states, from None through available and translocating to complete.
 */
namespace Tutorial
{
    public enum TranslocatorChestState
    {
        None,
        ChestAvailable,
        ChestTranslocating,
        ChestTranslocationComplete
    }
}
