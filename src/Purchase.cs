/*
 * Unity component that connects the game to Unibill in-app billing. Awake stores the single
 * instance, keeps it across scene loads and attaches the event handlers before
 * Unibiller.Initialise is called. OnBillerReady caches localized prices, which GetItemPrice reads.
 * PurchaseItem stores a callback that OnPurchased and OnFailed call with true or false. A
 * completion that arrives with no stored callback is handled as a restore: ads are turned off,
 * ownership is restored and the first-run state is cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using Unibill;
using LANTAVAN.Serializer;

public class Purchase : MonoBehaviour {

    public static Purchase Instance;
    public bool PurchaseAvailable;
    /// <summary>
    /// Assigned only by PurchaseItem; while it is null, OnPurchased takes the restore branch.
    /// </summary>
    private System.Action<bool> _cachedCallback;
    private static Dictionary<string, string> _productPrices = new Dictionary<string, string>();

    void Awake()
    {
       
        Instance = this;
        DontDestroyOnLoad(gameObject);

        Init();
    }
	
	void Init () {

        Unibiller.onBillerReady += OnBillerReady;
        Unibiller.onTransactionsRestored += OnTransactionsRestored;
        Unibiller.onPurchaseFailed += OnFailed;
        Unibiller.onPurchaseCompleteEvent += OnPurchased;
        Unibiller.onPurchaseDeferred += OnDeferred;
        Unibiller.Initialise();
    }

 

    private void OnBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady:" + state);

        // Prices are gathered into a fresh dictionary and swapped in only after initialisation
        // succeeds, so a failed start leaves the old prices and PurchaseAvailable unchanged. A
        // repeated item Id would make Add throw.
        Dictionary<string, string> prices = new Dictionary<string, string>();

        if (state != UnibillState.INITIALISATION_FAILED)
        {
            PurchaseAvailable = true;
            Debug.Log("Available items:");
            foreach (PurchasableItem item in Unibiller.AllPurchasableItems)
            {
                if (item.AvailableToPurchase)
                {
                    prices.Add(item.Id, item.localizedPriceString);
                }
            }

            _productPrices = prices;
        }
    }

    public string GetItemPrice(string id)
    {
        // Callers pass the short id, which is prefixed here; for example "x" is looked up as
        // "skyhoppers.character.x", and an unknown id returns "-".
        id = "skyhoppers.character." + id;
        if (_productPrices.ContainsKey(id))
        {
            return _productPrices[id];
        }

        return "-";
    }

    public void PurchaseItem(string id, System.Action<bool> callback)
    {
        // Uses the same prefix as GetItemPrice. The callback is stored before the purchase starts
        // so that whichever event answers can find it.
        id = "skyhoppers.character." + id;
        _cachedCallback = callback;
        Unibiller.initiatePurchase(id, string.Empty);
    }

    struct UnibillReceipt
    {
        public string json;
        public string developerPayload;
        public string signature;
    }

    /// <summary>
    /// Any exception during parsing is caught; the out value is then a default struct with null
    /// fields and the method returns false.
    /// </summary>
    private bool ParseGoogleReceipt(string receipt, out UnibillReceipt receiptObj)
    {
        try {
            UnibillReceipt r = FileIO.Deserialize<UnibillReceipt>(receipt);
            receiptObj = r;
            return true;
        }
        catch {            
            receiptObj = new UnibillReceipt();
            return false;
        }
    }

    public void OnPurchased(PurchaseEvent e)
    {

        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);
        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        string receipt = string.Empty;
        string signature = string.Empty;
        UnibillReceipt receiptObj;

        // The fields are read even when parsing failed, in which case receipt and signature are
        // null.
        bool correctFormat = ParseGoogleReceipt(e.Receipt, out receiptObj);
        receipt = receiptObj.json;
        signature = receiptObj.signature;

        Debug.Log("correctFormat: " + correctFormat + " receipt: " + receipt + " signature: " + signature);

        BitAnalytics.Analytics.Transaction(e.PurchasedItem.isoCurrencySymbol, 99, "Character", e.PurchasedItem.Id, "Store", receipt, signature);

        if (_cachedCallback != null)
        {
            _cachedCallback(true);
        }
        else
        {
            // The purchase was not started through PurchaseItem, so it is treated as restoring an
            // earlier one.
            if (LANTAVAN.Server.UserAssistant.DisplayAds())
            {
                LANTAVAN.Server.UserAssistant.DisableAds();
            }

            CharacterOwnership.Instance.RestorePurchase(e.PurchasedItem.Id);
            Debug.Log("Restoring product " + e.PurchasedItem);
            GameFlowManager.Instance.ClearFirstRunState();
        }
    }

    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored? : " + success);
    }

    /// <summary>
    /// Only reports failure to a callback stored by PurchaseItem; a failure with no stored callback
    /// is just logged.
    /// </summary>
    private void OnFailed(PurchaseFailedEvent e)
    {
        Debug.Log("Purchase failed: " + e.PurchasedItem.Id);
        Debug.Log(e.Reason);
        if (_cachedCallback != null)
        {
            _cachedCallback(false);
        }
    }

    private void OnDeferred(PurchasableItem item)
    {
        Debug.Log("Purchase deferred blud: " + item.Id);
    }
}
