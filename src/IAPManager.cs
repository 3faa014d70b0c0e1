/*
 * Bridges the store library's events to game state. Start subscribes four handlers before
 * initializing the store with IAPAssets, so the handlers are in place when events fire. On
 * initialization, goods with a positive balance re-apply their unlocks to DataManager. A completed
 * purchase either fires OnProductPurchaseFinished or, when nothing listens, applies the same
 * unlocks itself. The userRestoreTransaction flag, set by BuyProduct and RestoreTransactions,
 * decides whether a completed item is treated as a restore, and restoreCount lets the finish
 * handler report an empty restore as a failure.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;
using Soomla;

public class IAPManager : SingletonMono<IAPManager>
{
    public bool TestingMode = false;

    public delegate void                PurchaseHandler(PurchasableVirtualItem pvi);
    public PurchaseHandler              OnProductPurchaseFinished;
    public PurchaseHandler              OnProductPurchaseCancelled;
    public PurchaseHandler              OnRestoreProduct;
    public delegate void RestoreHandler(bool success);
    public RestoreHandler               OnRestoreProductsFinished;

    /// <summary>
    /// Filled from StoreInfo.Goods when the store reports that it has initialized; null until then.
    /// </summary>
    public static List<VirtualGood> products = null;

    /// <summary>
    /// Use for restore transaction
    /// </summary>
    bool userRestoreTransaction = false;

    /// <summary>
    /// Counts the items delivered during the current restore. RestoreTransactions resets it, and it
    /// is read when the restore finishes, where 0 turns success into false.
    /// </summary>
    int restoreCount = 0;
    // Use this for initialization
    void Start()
    {
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        StoreEvents.OnItemPurchased += onProductPurchasedCompleted;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;

        SoomlaStore.Initialize(new IAPAssets());
    }

    /// <summary>
    /// Clears the restore flag first so the resulting item event takes the purchase path. If the
    /// store throws a UnityException, cancel listeners receive null instead of an item, so handlers
    /// must accept null.
    /// </summary>
    public void BuyProduct(string product_id)
    {
        userRestoreTransaction = false;
        try
        {
            StoreInventory.BuyItem(product_id);
        }
        catch (UnityException e)
        {
            if (OnProductPurchaseCancelled != null)
            {
                OnProductPurchaseCancelled(null);
            }
            Debug.LogError("Buy IAP error: " + e.Message);
        }

    }

    /// <summary>
    /// Restore all transactions. After call this function OnRestoreProductsFinished will be call (if you register this event successully)
    /// </summary>
    public void RestoreTransactions()
    {
        // Reset before starting so a count left over from an earlier restore cannot make an empty
        // restore look successful.
        restoreCount = 0;
        userRestoreTransaction = true;
        try
        {
            SoomlaStore.RestoreTransactions();
        }
        catch (UnityException e)
        {
            if (OnProductPurchaseCancelled != null)
            {
                OnProductPurchaseCancelled(null);
            }
            Debug.LogError("Restore IAP error: " + e.Message);
        }


    }

    /// <summary>
    /// Is the product is already purchased?
    /// </summary>
    /// <returns><c>true</c>, if alrealdy purchased was produced, <c>false</c> otherwise.</returns>
    /// <param name="product_id">Product identifier.</param>
    public bool AlrealdyPurchased(string product_id)
    {
        bool result = false;
        // Only a balance above 0 counts as purchased.
        if (StoreInventory.GetItemBalance(product_id) > 0)
        {
            result = true;
        }
        return result;

    }


    static Dictionary<string, int> productIndexes;
    static Dictionary<string, int> restoredProductIndexes;

    /// <summary>
    /// Runs when the store finishes initializing. It caches the goods list and, for each good
    /// already owned, sets the same flags a new purchase sets, so unlocks are rebuilt from the
    /// store's balances each time the store initializes.
    /// </summary>
    public void onSoomlaStoreInitialized()
    {
        products = StoreInfo.Goods;
        foreach (VirtualGood pvi in products)
        {
            Debug.LogError("product_id --> " + pvi.ItemId + " + PurchaseType :  " + pvi.GetBalance() + " : " + StoreInventory.GetItemBalance(pvi.ItemId));
            if (pvi.GetBalance() > 0)
            {
                switch (pvi.ItemId)
                {
                    case IAPAssets.NO_ADS_PRODUCT_ID:
                        DataManager.instance.RemoveAds = true;
                        break;
                    // Premium implies no ads and unlocks five game mechanics; the same block
                    // appears in onProductPurchasedCompleted, and both must change together.
                    case IAPAssets.PREMIUM_PRODUCT_ID:
                        {
                            DataManager.instance.RemoveAds = true;
                            DataManager.instance.BoughtPremium = true;
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.MagicBubble, true);
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.PirateWitch, true);
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.SlotWheel, true);
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.SweetTooth, true);
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.RandomMode, true);
                        }
                        break;
                }
            }
        }


    }
    /// <summary>
    /// Called by the store for each completed item. During a restore it only notifies
    /// OnRestoreProduct, counts the item and logs it; it does not set the DataManager flags.
    /// </summary>
    public void onProductPurchasedCompleted(PurchasableVirtualItem pvi, string payload)
    {
        if (userRestoreTransaction)
        {
            if (OnRestoreProduct != null)
            {
                OnRestoreProduct(pvi);
            }
            restoreCount++;
            Debug.LogError("Restore successfully product: " + pvi.ItemId);
            KPIManager.instance.CallLogAction(KPIElement.ShopRestoreSuccessProduct.ToString() + "_" + pvi.ItemId);
        }
        else
        {
            // A registered OnProductPurchaseFinished takes over entirely. The built-in unlocks
            // below run only when no listener is set, so a listener must apply them itself.
            if (OnProductPurchaseFinished != null)
            {
                OnProductPurchaseFinished(pvi);
            }
            else
            {
                switch (pvi.ItemId)
                {
                    case IAPAssets.NO_ADS_PRODUCT_ID:
                        DataManager.instance.RemoveAds = true;
                        break;
                    case IAPAssets.PREMIUM_PRODUCT_ID:
                        {
                            DataManager.instance.RemoveAds = true;
                            DataManager.instance.BoughtPremium = true;
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.MagicBubble, true);
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.PirateWitch, true);
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.SlotWheel, true);
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.SweetTooth, true);
                            DataManager.instance.SaveUnlockStatusOfMechanic(
                                GameMechanic.RandomMode, true);
                        }
                        break;
                }
            }

            Debug.LogError("Purchase product successful: " + pvi.ItemId);


        }


    }
    /// <summary>
    /// Cancel listeners are notified in both modes; the flag only chooses which analytics action is
    /// logged.
    /// </summary>
    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        if (OnProductPurchaseCancelled != null)
        {
            OnProductPurchaseCancelled(pvi);
        }

        if (userRestoreTransaction)
        {
            Debug.LogError("Restore product cancelled: " + pvi.ItemId);
            KPIManager.instance.CallLogAction(KPIElement.ShopRestoreCancled.ToString());

        }
        else
        {
            Debug.LogError("Purchase product cancelled: " + pvi.ItemId);
            KPIManager.instance.CallLogAction(KPIElement.ShopBuyCanceled.ToString());
        }
    }
    public void onRestoreTransactionsFinished(bool success)
    {
        if (OnRestoreProductsFinished != null)
        {
            // A restore that reports success but delivered no items is passed on as a failure. The
            // logged value reflects this change only when a listener is registered.
            if (restoreCount == 0)
            {
                success = false;
            }
            OnRestoreProductsFinished(success);
        }
        Debug.LogError("restore products success --> " + success);
    }

}
