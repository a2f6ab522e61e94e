/*
 * Three display strings for a statistics row.
 */
namespace Client.UI
{
    public struct StatisticsSlotInfo
    {
        public string Name;
        public string Data;
        public string Date;
    }
}
