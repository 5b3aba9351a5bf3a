// Stand-in for the Unibill billing library. There is no store here: it stands in for the
// billing service and answers unpaid. Initialise reports ready, every purchase fails and
// restoring transactions restores nothing.
using System;
using Unibill.Impl;

// Global: UIController names it without importing Unibill.
public enum UnibillState { SUCCESS, CRITICAL_ERROR }

namespace Unibill
{
    public class PurchasableItem
    {
        public string Id { get; private set; }
        public PurchasableItem(string id) { Id = id; }
    }

    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public bool IsNewPurchase { get; private set; }
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public PurchaseFailedEvent(PurchasableItem item) { PurchasedItem = item; }
    }

    public static class Unibiller
    {
        public static event Action<UnibillState> onBillerReady;
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent { add { } remove { } }   // no purchase completes
        public static event Action<PurchaseFailedEvent> onPurchaseFailed;

        /// <summary>Errors met while initialising; there are none.</summary>
        public static BillerErrors[] Errors { get { return new BillerErrors[0]; } }

        public static void Initialise(object unused = null)
        {
            onBillerReady?.Invoke(UnibillState.SUCCESS);
        }

        /// <summary>Raises onPurchaseFailed: the billing service is not paid.</summary>
        public static void initiatePurchase(string itemId, string developerPayload)
        {
            onPurchaseFailed?.Invoke(new PurchaseFailedEvent(new PurchasableItem(itemId)));
        }

        /// <summary>Nothing was ever bought, so nothing is restored.</summary>
        public static void restoreTransactions()
        {
        }
    }
}

namespace Unibill.Impl
{
    public enum BillerErrors { }
}
