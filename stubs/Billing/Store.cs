// Stand-in for the app store's in-app billing service that IapManager talks to. It is not the
// store: nothing is charged and every purchase answers unpaid. Only a test's own call to SetPaid
// marks a product paid.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class Store
    {
        static readonly Dictionary<int, long> sPaid = new Dictionary<int, long>();

        /// <summary>Asks for a purchase of the product; true with the purchase time (Unix ms) only when paid.</summary>
        public static bool Purchase(int productId, out long purchaseTime)
        {
            return sPaid.TryGetValue(productId, out purchaseTime);
        }

        public static bool IsPurchased(int productId)
        {
            return sPaid.ContainsKey(productId);
        }

        /// <summary>For tests only: the store answers paid for this product from now on.</summary>
        public static void SetPaid(int productId)
        {
            sPaid[productId] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static void Reset()
        {
            sPaid.Clear();
        }
    }
}
