/*
 * Declares the store catalogue: three lifetime goods, each bought through the market at a listed
 * price, and no currencies, currency packs or categories. GetGoods hands all three to the store
 * when IAPManager initializes it.
 */
using UnityEngine;
using Soomla.Store;

public class IAPAssets : IStoreAssets
{
    public const string NO_ADS_PRODUCT_ID = "net.velnonix.candywitchsudoku.iap.no_ads";
    public const string PREMIUM_PRODUCT_ID = "net.velnonix.candywitchsudoku.iap.premium";
    public const string FIFTY_GEM_PRODUCT_ID = "com.dalbeno.sei.iap.fiftygem1";
    /// <summary>
    /// Each good uses its market product ID as its item ID as well, which is why IAPManager can
    /// switch on ItemId against these constants.
    /// </summary>
    public static VirtualGood NO_ADS_PRODUCT = new LifetimeVG(
        "Remove Ads", "Remove Ads in game",
        NO_ADS_PRODUCT_ID,
        new PurchaseWithMarket(NO_ADS_PRODUCT_ID, 0.99f));

    public static VirtualGood PREMIUM_PRODUCT = new LifetimeVG(
        "Premium", "Remove Ads and unlock packages",
        PREMIUM_PRODUCT_ID,
        new PurchaseWithMarket(PREMIUM_PRODUCT_ID, 1.99f));

    public static VirtualGood FIFTY_GEM_PRODUCT = new LifetimeVG(
        "50 Gems", "Buy 50 Gems",
        FIFTY_GEM_PRODUCT_ID,
        new PurchaseWithMarket(FIFTY_GEM_PRODUCT_ID, 0.99f));

    /// <summary>
    /// Catalogue version reported to the store; it is fixed at 0.
    /// </summary>
    public int GetVersion()
    {
        return 0;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] { };
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] { };
    }

    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[] { NO_ADS_PRODUCT, PREMIUM_PRODUCT, FIFTY_GEM_PRODUCT };
    }
}
