/*
 * Receives store results: the loaded product info, and each payment answer with a success flag.
 */
using System.Collections.Generic;

namespace Services.Billing
{
    public interface IBillingObserver
    {
        void OnLoadProductsDidFinished(List<IProductInfo> products);
        void OnPaymentAnswer(IPaymentTransaction transaction, string answer, bool isSuccess);
    }
}
