// Stand-in for the app store's billing SDK: every purchase answers unpaid. Only a test may make
// the next purchase pay, by calling PayNextPurchase itself.
using System;

namespace Billing
{
    public static class BillingClient
    {
        private static bool _payNext;

        public static void PayNextPurchase() => _payNext = true;

        /// <summary>Answers whether the product was paid for.</summary>
        public static void Purchase(string productId, Action<bool> completed)
        {
            var paid = _payNext;
            _payNext = false;
            Console.WriteLine($"Billing: {productId} {(paid ? "paid" : "not paid")}");
            completed(paid);
        }
    }
}
