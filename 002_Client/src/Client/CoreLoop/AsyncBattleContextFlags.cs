/*
 * Bit values for an asynchronous battle context built with shifts, so they can be combined;
 * Nothing sets no bit.
 */
namespace Client.CoreLoop
{
    public enum AsyncBattleContextFlags
    {
        Nothing = 0,
        SkipUI = 1 << 0,
        PerformanceMonitoring = 1 << 1,
    }
}
