/*
 * Runs the in-app shop screen for two products, ad removal and a premium bundle, and applies their
 * results. A buy button sets curIndex to its product, shows the loading indicator, registers
 * BuyProductFinish and BuyProductCancled on IAPManager and starts the store purchase; in testing
 * mode it calls BuyProductFinish directly instead. BuyProductFinish, or FaceBookBuyProductFinish
 * for Facebook payments, switches on curIndex, saves the unlock through DataManager, reports it to
 * GameService when a player profile exists, then ends with a dialog. Restore follows the same
 * subscribe, call and unsubscribe pattern with RestoredProduct and RestoreProductsFinished, and
 * each handler removes its own subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.MiniJSON;
using Soomla.Store;

public class ShopView : View
{
    /// <summary>
    /// Product of the purchase in flight, set before buying and read by both purchase-finished
    /// handlers, which ignore their item argument; any value other than 1 or 2 makes them grant
    /// nothing.
    /// </summary>
    private int curIndex; // 1: remove ads, 2: premium
    public GameObject btnRemoveAds;
    public GameObject btnPremium;
    public GameObject btnRestore;

    public Text txtRemoveAds;
    public Text txtUnlockAllPacks;

    public ShopView () { }

    public void OnBuyRemoveAdsButtonClick ()
    {
        // Taps are ignored while a purchase or restore is pending (loading indicator visible) or a
        // dialog is open, so curIndex cannot change in the middle of a purchase.
        if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy
            || SingletonMono<DialogManager>.instance.isHaveDialog ()
           )
        {
            return;
        }

        // When offline it returns before curIndex or the indicator is touched.
        if (!GameServices.ServiceUtils.CheckInternetConnection (false))
        {
            return;
        }

        curIndex = 1;
        SingletonMono<GUIManager>.instance.ShowLoadingIndicator (true);

        SingletonMono<AudioManager>.instance.ButtonPlay ();

        // Testing mode grants the product at once through the same success path, with no store
        // call.
        if(SingletonMono<IAPManager>.instance.TestingMode == true)
        {
            BuyProductFinish(null);
        }
        else
        {
            // Handlers are added only when no purchase-finished handler is registered, keeping a
            // single registration across attempts; BuyProductFinish or BuyProductCancled removes
            // them again.
            if(SingletonMono<IAPManager>.instance.OnProductPurchaseFinished == null)
            {
                SingletonMono<IAPManager>.instance.OnProductPurchaseFinished += BuyProductFinish;
                SingletonMono<IAPManager>.instance.OnProductPurchaseCancelled += BuyProductCancled;
            }
            // The outcome is handled in BuyProductFinish or BuyProductCancled through the
            // callbacks registered above.
            SingletonMono<IAPManager>.instance.BuyProduct("net.velnonix.candywitchsudoku.iap.no_ads");
        }

        // The tap is logged even if the purchase later fails or is cancelled.
        SingletonMono<KPIManager>.instance.CallLogAction (KPIElement.ShopRemoveAds.ToString ());
    }

    public void OnBuyPremiumButtonClick ()
    {
        if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy
            || SingletonMono<DialogManager>.instance.isHaveDialog ()
            )
        {
            return;
        }

        if (!GameServices.ServiceUtils.CheckInternetConnection (false))
        {
            return;
        }

        // Same flow as OnBuyRemoveAdsButtonClick, but curIndex 2 makes BuyProductFinish unlock the
        // premium bundle.
        curIndex = 2;
        SingletonMono<GUIManager>.instance.ShowLoadingIndicator (true);
        SingletonMono<AudioManager>.instance.ButtonPlay ();

        if(SingletonMono<IAPManager>.instance.TestingMode == true)
        {
            BuyProductFinish(null);
        }
        else
        {
            if(SingletonMono<IAPManager>.instance.OnProductPurchaseFinished == null)
            {
                SingletonMono<IAPManager>.instance.OnProductPurchaseFinished += BuyProductFinish;
                SingletonMono<IAPManager>.instance.OnProductPurchaseCancelled += BuyProductCancled;
            }
            SingletonMono<IAPManager>.instance.BuyProduct("net.velnonix.candywitchsudoku.iap.premium");
        }
        
        SingletonMono<KPIManager>.instance.CallLogAction (KPIElement.ShopPremium.ToString ());
    }

    public void OnRestoreTransactionClick ()
    {
        if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy
            || SingletonMono<DialogManager>.instance.isHaveDialog ()
            )
        {
            return;
        }
        // Unlike the buy buttons, restore does not check connectivity first.
        SingletonMono<GUIManager>.instance.ShowLoadingIndicator (true);
        SingletonMono<AudioManager>.instance.ButtonPlay ();

        // Registers the two restore handlers plus the cancel handler, guarded on OnRestoreProduct
        // so they are added once; RestoreProductsFinished removes all three.
        if (SingletonMono<IAPManager>.instance.OnRestoreProduct == null)
        {
            SingletonMono<IAPManager>.instance.OnRestoreProduct += RestoredProduct;
            SingletonMono<IAPManager>.instance.OnRestoreProductsFinished += RestoreProductsFinished;
            SingletonMono<IAPManager>.instance.OnProductPurchaseCancelled += BuyProductCancled;
        }
        SingletonMono<IAPManager>.instance.RestoreTransactions();
        SingletonMono<KPIManager>.instance.CallLogAction (KPIElement.ShopRestoreClick.ToString ());
    }

    public void OnHomeButtonClick ()
    {
        // Unlike the purchase buttons, this works while the loading indicator is showing and hides
        // it, so the shop can be left during a pending purchase.
        if (SingletonMono<DialogManager>.instance.isHaveDialog ()) {
            return;
        }
        SingletonMono<GUIManager>.instance.HideLoadingIndicator ();
        SingletonMono<AudioManager>.instance.ButtonPlay ();
        // From a running game it resumes play and switches to EmptyView; otherwise it returns to
        // whichever view was shown before the shop.
        if (SingletonMono<DataManager>.instance.isInPlayingScene) {
            SingletonMono<GameManager>.instance.gameState = GameState.Playing;
            SingletonMono<GameManager>.instance.ShowUIControls ();
            ViewManager.SwitchView (ViewIndex.EmptyView);
        } else {
            ViewManager.SwitchToPreviousView ();
        }
    }

    /// <summary>
    /// Applies ad removal locally after either a purchase or a restore: hides its buy button, sets
    /// DataManager.RemoveAds and logs the success.
    /// </summary>
    private void RemoveAdsInGame()
    {
        btnRemoveAds.SetActive (false);
        SingletonMono<DataManager>.instance.RemoveAds = true;
        SingletonMono<KPIManager>.instance.CallLogAction (KPIElement.ShopRemoveAdsSuccess.ToString ());
    }

    /// <summary>
    /// Premium includes ad removal, so both flags are set and both buy buttons hidden, then five
    /// game mechanics are saved as unlocked.
    /// </summary>
    private void UnlockPremiumPacks()
    {
        SingletonMono<DataManager>.instance.RemoveAds = true;
        SingletonMono<DataManager>.instance.BoughtPremium = true;
        btnRemoveAds.SetActive (false);
        btnPremium.SetActive (false);

        SingletonMono<DataManager>.instance.SaveUnlockStatusOfMechanic (GameMechanic.MagicBubble, true);
        SingletonMono<DataManager>.instance.SaveUnlockStatusOfMechanic (GameMechanic.PirateWitch, true);
        SingletonMono<DataManager>.instance.SaveUnlockStatusOfMechanic (GameMechanic.SlotWheel, true);
        SingletonMono<DataManager>.instance.SaveUnlockStatusOfMechanic (GameMechanic.SweetTooth, true);
        SingletonMono<DataManager>.instance.SaveUnlockStatusOfMechanic (GameMechanic.RandomMode, true);

        SingletonMono<KPIManager>.instance.CallLogAction (KPIElement.ShopPremiumSuccess.ToString ());
    }

    /// <summary>
    /// Runs when the store reports a purchase, or directly in testing mode; pvi is unused, so the
    /// product comes from curIndex. Example: after OnBuyPremiumButtonClick curIndex is 2, so
    /// premium is unlocked locally, reported to GameService if a player profile exists, and
    /// BoughtItemFinished shows the success dialog once that report's coroutine calls back.
    /// </summary>
    public void BuyProductFinish(PurchasableVirtualItem pvi)
    {
        UnityEngine.Debug.LogError("Shop BuyProductFinish with apple");

        // Unsubscribes first so the next purchase registers again; removing a handler that was
        // never added, as in testing mode, changes nothing.
        SingletonMono<IAPManager>.instance.OnProductPurchaseFinished -= BuyProductFinish;
        SingletonMono<IAPManager>.instance.OnProductPurchaseCancelled -= BuyProductCancled;

        // When offline it already leaves the shop for gameplay, yet the grant below still runs.
        if (!GameServices.ServiceUtils.CheckInternetConnection (false)) {
            ShoppingFinished ();
        }

        switch (curIndex)
        {
        case 1:
            {
                UnityEngine.Debug.LogError ("--------> Remove ads successful");
                RemoveAdsInGame ();
                // For signed-in players the purchase is also sent to the server and the dialog
                // waits for that coroutine's callback; otherwise the dialog shows at once.
                if (UserManager.PlayerProfile != null) {
                    GameService _objService = new GameService ();
                    StartCoroutine (_objService.RemoveAds (
                        () => {
                            BoughtItemFinished (LocalizationManager.StringForKey ("Remove Ads successfully!"));
                        }
                    ));
                } else {
                    BoughtItemFinished (LocalizationManager.StringForKey ("Remove Ads successfully!"));
                }
                break;
            }
        case 2:
            {
                UnityEngine.Debug.LogError ("-----> bought premium successful");
                UnlockPremiumPacks ();
                if (UserManager.PlayerProfile != null) {
                    GameService _objService = new GameService ();
                    StartCoroutine (_objService.BoughtPremium (
                        () => {
                            BoughtItemFinished (LocalizationManager.StringForKey ("Remove Ads and unlock packages successfully!"));
                        }
                    ));
                } else {
                    BoughtItemFinished (LocalizationManager.StringForKey ("Remove Ads and unlock packages successfully!"));
                }
                break;
            }
        }
    }

    /// <summary>
    /// Handles a cancelled or failed purchase or restore, since both flows register it: removes
    /// whichever handlers are present and hides the indicator, with no dialog.
    /// </summary>
    public void BuyProductCancled(PurchasableVirtualItem pvi)
    {
        UnityEngine.Debug.LogError("Buy product failed");

        if (SingletonMono<IAPManager>.instance.OnRestoreProduct != null) {
            SingletonMono<IAPManager>.instance.OnRestoreProduct -= RestoredProduct;
            SingletonMono<IAPManager>.instance.OnRestoreProductsFinished -= RestoreProductsFinished;
        }
        if(SingletonMono<IAPManager>.instance.OnProductPurchaseFinished != null)
        {
            SingletonMono<IAPManager>.instance.OnProductPurchaseFinished -= BuyProductFinish;
        }
        
        SingletonMono<IAPManager>.instance.OnProductPurchaseCancelled -= BuyProductCancled;
        SingletonMono<GUIManager>.instance.HideLoadingIndicator ();
    }

    /// <summary>
    /// Called for a restored item and grants it by comparing ItemId with the two product ids. On
    /// its first call it removes itself and the cancel handler, leaving RestoreProductsFinished to
    /// report the outcome.
    /// </summary>
    public void RestoredProduct(PurchasableVirtualItem pvi)
    {
        SingletonMono<IAPManager>.instance.OnRestoreProduct -= RestoredProduct;
        SingletonMono<IAPManager>.instance.OnProductPurchaseCancelled -= BuyProductCancled;
        
        if (pvi.ItemId == "net.velnonix.candywitchsudoku.iap.no_ads")
        {
            UnityEngine.Debug.LogError("--------> Restore Remove ads successfully: " + pvi.ItemId);
            RemoveAdsInGame ();
        }
        else if (pvi.ItemId == "net.velnonix.candywitchsudoku.iap.premium")
        {
            UnityEngine.Debug.LogError("--------> Restore Premium successfully: " + pvi.ItemId);
            UnlockPremiumPacks();
        }
    }

    /// <summary>
    /// Ends a restore: removes all three restore-flow handlers, hides the indicator, then shows a
    /// success message in the shop dialog or a failure message in the basic OK dialog.
    /// </summary>
    public void RestoreProductsFinished(bool success)
    {
        SingletonMono<IAPManager>.instance.OnRestoreProduct -= RestoredProduct;
        SingletonMono<IAPManager>.instance.OnRestoreProductsFinished -= RestoreProductsFinished;
        SingletonMono<IAPManager>.instance.OnProductPurchaseCancelled -= BuyProductCancled;
        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        if (success) {
            DialogManager.Show (DialogIndex.ShopDialog, new BasicOKDialogParam (LocalizationManager.StringForKey ("Restore successfully!"), null));
        } else {
            DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Restore failed!"), null));
        }
    }

    /// <summary>
    /// Sets buy-button visibility from saved ownership each time the view appears: premium owners
    /// see neither buy button, remove-ads owners lose only that one, and the restore button is
    /// hidden in every case. Labels are localized here as well.
    /// </summary>
    private void CheckIfShouldShowBuyButton()
    {
        btnRestore.SetActive(false);

        if (SingletonMono<DataManager>.instance.BoughtPremium)
        {
            btnRemoveAds.SetActive(false);
            btnPremium.SetActive(false);
        }
        else if (SingletonMono<DataManager>.instance.RemoveAds)
            btnRemoveAds.SetActive(false);

        txtRemoveAds.text = LocalizationManager.StringForKey ("Remove Ads");
        txtUnlockAllPacks.text = LocalizationManager.StringForKey ("Unlock All Packs + Remove Ads");
    }

    /// <summary>
    /// Activates the view, refreshes the buttons before it becomes visible, then slides it from
    /// local x 2000 to its resting position over WalkInEffect() seconds.
    /// </summary>
    public override void WalkedIn ()
    {
        gameObject.SetActive (true);
        CheckIfShouldShowBuyButton ();
        iTween.MoveFrom (gameObject, iTween.Hash ("y", 0, "x", 2000, "islocal", true, "time", WalkInEffect (), "easetype", iTween.EaseType.linear));
    }

    public override void WalkedOut ()
    {
        // Slides out to local x -2000, the opposite side from the entry.
        iTween.MoveTo (gameObject, iTween.Hash ("y", 0, "x", -2000, "islocal", true, "time", WalkOutEffect (), "easetype", iTween.EaseType.linear));
    }

    /// <summary>
    /// Hides the indicator and, when the shop was opened from a running game, resumes play and
    /// switches to EmptyView; outside a game the shop stays open.
    /// </summary>
    private void ShoppingFinished()
    {
        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        if (SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            SingletonMono<GameManager>.instance.gameState = GameState.Playing;
            SingletonMono<GameManager> .instance.ShowUIControls();
            ViewManager.SwitchView(ViewIndex.EmptyView);
        }
    }

    public void BoughtItemFinished(string mesg)
    {
        // Common end of a successful purchase: leave or stay as ShoppingFinished decides, then
        // show the message in the shop dialog.
        ShoppingFinished();
        DialogManager.Show(DialogIndex.ShopDialog, new BasicOKDialogParam(mesg, null));
    }

    /// <summary>
    /// Facebook payment callback; obj must be the JSON result string. It removes itself from
    /// UserManager's callback, then grants the product by curIndex, with the same steps as
    /// BuyProductFinish, only when status is "completed".
    /// </summary>
    public void FaceBookBuyProductFinish(object obj)
    {
        Util.LogError("Shop BuyProductFinish with facebook");
        string obj_str = (string)obj;
        SingletonMono<UserManager>.instance.OnFacebookInAppPurchaseFinished -= FaceBookBuyProductFinish;

        // When offline it returns to gameplay first, but the JSON result is still processed.
        if (!GameServices.ServiceUtils.CheckInternetConnectionWithoutAlert (true)) {
            ShoppingFinished ();
        }

        Dictionary<string, object> FBresult = Json.Deserialize(obj_str) as Dictionary<string, object>;

        if (FBresult.ContainsKey ("status") && FBresult["status"].ToString () == "completed") {
            Util.LogError("FaceBookBuyProductFinish status: " + FBresult["status"].ToString ());

            switch (curIndex)
            {
                case 1:
                    {
                        UnityEngine.Debug.LogError("--------> Remove ads successful");
                        RemoveAdsInGame();
                        if (UserManager.PlayerProfile != null) {
                            GameService _objService = new GameService ();
                            StartCoroutine (_objService.RemoveAds (
                                () => {
                                    BoughtItemFinished(LocalizationManager.StringForKey("Remove Ads successfully!"));
                                }
                            ));
                        } else {
                            BoughtItemFinished(LocalizationManager.StringForKey("Remove Ads successfully!"));
                        }
                        break;
                    }
                case 2:
                    {
                        UnityEngine.Debug.LogError("-----> bought premium successful");
                        UnlockPremiumPacks();
                        if (UserManager.PlayerProfile != null) {
                            GameService _objService = new GameService ();
                            StartCoroutine (_objService.BoughtPremium (
                                () => {
                                    BoughtItemFinished(LocalizationManager.StringForKey("Remove Ads and unlock packages successfully!"));
                                }
                            ));
                        } else {
                            BoughtItemFinished(LocalizationManager.StringForKey("Remove Ads and unlock packages successfully!"));
                        }
                        break;
                    }
            }
        }
        else{
            // Any other result only hides the indicator: a status value is just logged, while an
            // error_code always leads to a KPI event and, for codes other than the one matched
            // below, also a dialog.
            SingletonMono<GUIManager>.instance.HideLoadingIndicator();
            if (FBresult.ContainsKey ("status")) {
                Util.LogError("FaceBookBuyProductFinish status: " + FBresult["status"].ToString ());
            } else if (FBresult.ContainsKey ("error_code")) {
                Util.LogError("---> FB BuyProductFinish status: " + FBresult ["error_message"].ToString ());
                // This code is logged as a plain cancellation with no dialog; other codes show
                // error_message and append it to the KPI action name.
                if (FBresult ["error_code"].ToString () == "1383010") {
                    SingletonMono<KPIManager>.instance.CallLogAction (KPIElement.ShopBuyCanceled.ToString ());
                } else {
                    DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(FBresult ["error_message"].ToString (), null));
                    SingletonMono<KPIManager>.instance.CallLogAction ("ShopBuyCanceled-" + FBresult ["error_message"].ToString ());
                }
            }
        }
    }
}
