/*
 * A billing manager that also lets observers register and unregister.
 */
namespace Services.Billing
{
    public interface IBillingObservable : IBillingManager
    {
        void RegisterObserver(IBillingObserver observer);
        void UnregisterObserver(IBillingObserver observer);
    }
}
