/*
 * Single-method contract for firing a named funnel step event.
 */
namespace Services.Statistic
{
    public interface IFunnelStatistic
    {
        void FireFunnelEvent(string funnelName);
    }
}
