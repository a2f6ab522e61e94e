/*
 * Android billing adds a product type to payments and a check that billing is available.
 */
namespace Services.Billing
{
    public interface IAndroidBilling : IBilling
    {
        void AddPayment(string itemId, string type);
        bool IsBillingAvailable();
    }
}
