// Test-only handle on the Unity IAP stand-in (not an SDK API): nothing in src/ or host/ may call it.
// It pays the purchase of productId in the store behind controller and hands it to that controller's
// listener (ProcessPurchase) at once, cancelling the unpaid answer of a purchase still pending.
// The IAP buttons' controller is CodelessIAPStoreListener.Instance.StoreController.
using UnityEngine.Purchasing;

namespace StandIn
{
    public static class Store
    {
        public static PurchaseProcessingResult CompletePurchaseForTest(IStoreController controller, string productId)
        {
            return ((StoreController)controller).CompleteForTest(productId);
        }
    }
}
