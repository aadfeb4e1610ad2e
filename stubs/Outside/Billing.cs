// Stand-in for the store's billing service. It knows no products or prices and answers every
// purchase unpaid; only a test's own AllowNextPurchase lets one purchase of an id go through.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class Billing
    {
        private static readonly HashSet<string> allowed = new HashSet<string>();

        // The store's listing of a product; the stand-in has none.
        public static Product GetProduct(string id)
        {
            return null;
        }

        public static void Purchase(string id, Action<string> onGranted, Action<string> onFailed)
        {
            if (id != null && allowed.Remove(id))
            {
                if (onGranted != null)
                    onGranted(id);
            }
            else
            {
                if (onFailed != null)
                    onFailed(id);
            }
        }

        public static void AllowNextPurchase(string id)
        {
            allowed.Add(id);
        }

        public static void Reset()
        {
            allowed.Clear();
        }
    }

    // A store product as a shop shows it.
    public class Product
    {
        // The price as the store writes it for the buyer, e.g. "0.99".
        public string Price { get; private set; }
        public string Currency { get; private set; }
    }
}
