// Stand-in for the Unibill billing plug-in: a store that never takes payment, so every purchase fails.
using System;
using Unibill;
using UnityEngine;

namespace Unibill
{
    public enum UnibillState
    {
        SUCCESS,
        INITIALISATION_FAILED
    }

    public class PurchasableItem
    {
        public PurchasableItem(string id) { Id = id; name = id; }

        public string Id { get; private set; }
        public string name { get; set; }
        public bool AvailableToPurchase { get; set; }
        public string localizedPriceString { get; set; }
        public string isoCurrencySymbol { get; set; }
    }

    public class PurchaseEvent
    {
        public PurchaseEvent(PurchasableItem purchasedItem, string receipt) { PurchasedItem = purchasedItem; Receipt = receipt; }

        public PurchasableItem PurchasedItem { get; private set; }
        public string Receipt { get; private set; }
    }

    public class PurchaseFailedEvent
    {
        public PurchaseFailedEvent(PurchasableItem purchasedItem, string reason) { PurchasedItem = purchasedItem; Reason = reason; }

        public PurchasableItem PurchasedItem { get; private set; }
        public string Reason { get; private set; }
    }
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<bool> onTransactionsRestored;
    public static event Action<PurchaseFailedEvent> onPurchaseFailed;
    /// <summary>
    /// In this stub onPurchaseCompleteEvent and onPurchaseDeferred are never raised, because every
    /// purchase fails; the real plug-in raises them for completed and deferred purchases.
    /// </summary>
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseDeferred;

    // No products are configured.
    public static PurchasableItem[] AllPurchasableItems { get { return new PurchasableItem[0]; } }

    public static void Initialise()
    {
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    public static void initiatePurchase(string id, string developerPayload)
    {
        Debug.Log("Unibiller: purchase of " + id + " refused, the store is unavailable.");
        onPurchaseFailed?.Invoke(new PurchaseFailedEvent(new PurchasableItem(id), "The store is unavailable: nothing can be bought."));
    }

    // Nothing is ever paid through this store.
    public static int GetPurchaseCount(PurchasableItem item) { return 0; }

    public static void restoreTransactions()
    {
        // This stub reports success without restoring anything, so no purchase event follows,
        // unlike a real restore.
        onTransactionsRestored?.Invoke(true);
    }
}
