// Stand-in for the Unibill billing library. There is no store here: it stands in for the
// billing service and answers unpaid. Initialise reports ready, every purchase fails and
// restoring transactions restores nothing. Only a test's own call may set
// Unibiller.TestOnlyApprovePurchases; nothing in the game or the start sets it.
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
        public PurchaseEvent(PurchasableItem item, bool isNewPurchase) { PurchasedItem = item; IsNewPurchase = isNewPurchase; }
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public string Reason { get; private set; }
        public PurchaseFailedEvent(PurchasableItem item, string reason) { PurchasedItem = item; Reason = reason; }
    }

    public static class Unibiller
    {
        public static event Action<UnibillState> onBillerReady;
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
        public static event Action<PurchaseFailedEvent> onPurchaseFailed;

        /// <summary>Test-only switch: when true a purchase completes. Default false (unpaid).</summary>
        public static bool TestOnlyApprovePurchases;

        /// <summary>Errors met while initialising; there are none.</summary>
        public static BillerErrors[] Errors { get { return new BillerErrors[0]; } }

        public static void Initialise(object unused = null)
        {
            onBillerReady?.Invoke(UnibillState.SUCCESS);
        }

        /// <summary>Raises onPurchaseFailed: the billing service is not paid (unless a test approved it).</summary>
        public static void initiatePurchase(string itemId, string developerPayload)
        {
            PurchasableItem item = new PurchasableItem(itemId);
            if (TestOnlyApprovePurchases)
                onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item, true));
            else
                onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item, "unpaid"));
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
