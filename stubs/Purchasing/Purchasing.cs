// Stand-in for Unity IAP (UnityEngine.Purchasing) and the app store behind it: the store initializes and declines every payment, unless a test's own call makes it pay.
using System;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public static class StoreStandIn
    {
        /// <summary>
        /// Set only by tests: the next purchase is paid (then it goes back to false).
        /// </summary>
        public static bool PayNextPurchase;

        public static void Initialize()
        {
            Debug.Log("[Store stand-in] Initialize: ready");
        }

        public static void Purchase(string productId, Action<string> onPaid, Action<string, PurchaseFailureReason> onFailed)
        {
            if (PayNextPurchase)
            {
                PayNextPurchase = false;
                Debug.Log("[Store stand-in] Purchase " + productId + ": paid");
                onPaid(productId);
                return;
            }
            Debug.Log("[Store stand-in] Purchase " + productId + ": payment declined");
            onFailed(productId, PurchaseFailureReason.PaymentDeclined);
        }

        public static void RestorePurchases()
        {
            Debug.Log("[Store stand-in] RestorePurchases: nothing to restore");
        }
    }
}
