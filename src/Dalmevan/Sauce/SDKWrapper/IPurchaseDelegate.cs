using UnityEngine.Purchasing;

namespace Dalmevan.Sauce.SDKWrapper
{
    /// <summary>
    /// Told by DalmevanSauce how the store's initialization and each purchase went.
    /// </summary>
    public interface IPurchaseDelegate
    {
        void OnInitializeSuccess();
        void OnInitializeFailure(InitializationFailureReason reason);
        void OnPurchaseComplete(string productId);
        void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
    }
}
