using Soomla.Store;
using System.Collections.Generic;

/// <summary>
/// StoreAssets from Soomla
/// </summary>
public class MDStore : IStoreAssets
{
    public MDStore()
    {
        // The no-ads good always occupies slot zero; skins follow in their bundle order.
        PreDefinedGoods = new VirtualGood[] { NO_ADS_LTVG };

        // Only non-persistent skins are sold, so SkinManager must hold its bundles before this
        // store is built.
        SkinBundle[] AdditionalSkins = System.Array.FindAll(SkinManager.instance.skinBundles, (item) => { return !item.persistentSkin; });

        VirtualGoodsArray = new VirtualGood[PreDefinedGoods.Length + AdditionalSkins.Length];

        for (int i = 0; i < PreDefinedGoods.Length; i++)
        {
            VirtualGoodsArray[i] = PreDefinedGoods[i];
        }

        for (int i = 0; i < AdditionalSkins.Length; i++)
        {
            VirtualGoodsArray[i + PreDefinedGoods.Length] = AdditionalSkins[i].GetVirtualItem();
        }
    }
    /// <summary>
    /// No-ads Id
    /// </summary>
    public const string NO_ADS_LIFETIME_PRODUCT_ID = "mdnoads";

    /// <summary>
    /// noads lifetime
    /// </summary>
    public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
        "No Ads",                                                       // name
        "No More Ads!",                                                 // description
        "no_ads",
        new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 1.99));      // product id, price

    /// <summary>
    /// Category in store
    /// </summary>
    public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
        "General", new List<string>() { }
        );

    private static Dialog _noAdsDialog = null;
    public static Dialog NoAdsDialog
    {
        get
        {
            if (_noAdsDialog == null)
            {
                _noAdsDialog = new Dialog(DialogType.STORE_ADFREE);
                // The price text is read once when the dialog is first built; if the market item
                // is not known yet it stays empty in the cached message.
                _noAdsDialog.Message = "If you don't like looking at ads, you can buy add-free for " + GetPriceText(GetItemIDFromDialog(DialogType.STORE_ADFREE));
                _noAdsDialog.FontSize = 20;
                _noAdsDialog.DisplayButton = true;
                _noAdsDialog.ButtonClosesDialog = false;
                _noAdsDialog.DisplayLoader = false;
                _noAdsDialog.ButtonText = "Buy/Reclaim";
                _noAdsDialog.Updatable = true;
            }
            return _noAdsDialog;
        }
    }
    private VirtualGood[] VirtualGoodsArray;

    private VirtualGood[] PreDefinedGoods;

    /// <summary>
    /// Returns the current version of the StoreAssets.  The version needs to be incremented by the
    /// developer if the StoreAssets (buy-able assets, cost, prices) should be updated.
    /// </summary>
    /// <returns>Version of the StoreAssets.</returns>
    public int GetVersion()
    {
        // Must be raised when goods or prices change, or stored store data may not be replaced.
        return 1;
    }

    /// <summary>
    /// Retrieves virtual currencies.
    /// </summary>
    /// <returns>Virtual currencies array.</returns>
    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { };
    }

    /// <summary>
    /// Retrieves virtual goods.
    /// </summary>
    /// <returns>Virtual goods array.</returns>
    public VirtualGood[] GetGoods()
    {
        return VirtualGoodsArray;
    }

    /// <summary>
    /// Retrieves virtual currency packs.
    /// </summary>
    /// <returns>Virtual currency packs array.</returns>
    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] { };
    }

    /// <summary>
    /// Retrieves virtual categories.
    /// </summary>
    /// <returns>Virtual categories array.</returns>
    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] { GENERAL_CATEGORY };
    }

    /// <summary>
    /// Gets the price at the item
    /// </summary>
    public static string GetPriceText(string itemId)
    {
        MarketItem marketItem = null;
        if (TryGetMarketItem(itemId, out marketItem))
        {
            return marketItem.MarketPriceAndCurrency;
        }
        else
        {
            return string.Empty;
        }

    }


    /// <summary>
    /// Gets the balance at the item
    /// </summary>
    public static int GetBalance(string itemId)
    {
        PurchasableVirtualItem pvi = null;
        if (TryGetPurchasableVirtualItem(itemId, out pvi))
        {
            return pvi.GetBalance();
        }
        else
        {
            // Reached only for a null or empty id, which falls back to the inventory lookup.
            return StoreInventory.GetItemBalance(itemId);
        }
    }

    /// <summary>
    /// Try to retrieve the purchasable virtual item
    /// </summary>
    /// <param name="itemID">Id of the virtual item</param>
    /// <param name="virtualItem">The reference to the virtual item</param>
    private static bool TryGetPurchasableVirtualItem(string itemID, out PurchasableVirtualItem virtualItem)
    {
        if (!string.IsNullOrEmpty(itemID))
        {
            // Any non-empty id counts as found; the cast throws if the item is not purchasable.
            virtualItem = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemID);
            return true;
        }
        else
        {
            virtualItem = null;
            return false;
        }
    }

    /// <summary>
    /// Try to retrive the marked item eg: LTVG or Items with price bound Purchase
    /// </summary>
    private static bool TryGetMarketItem(string itemID, out MarketItem marketItem)
    {
        PurchasableVirtualItem virtualItem = null;
        if (TryGetPurchasableVirtualItem(itemID, out virtualItem))
        {
            // Assumes the item is bought through the market; other purchase types make this cast
            // throw.
            marketItem = ((PurchaseWithMarket)virtualItem.PurchaseType).MarketItem;
            return true;
        }
        else
        {
            marketItem = null;
            return false;
        }
    }

    /// <summary>
    /// Gets the item if from Dialog
    /// </summary>
    public static string GetItemIDFromDialog(DialogType dialogType)
    {
        switch (dialogType)
        {
            case DialogType.STORE_ADFREE:
                return NO_ADS_LTVG.ItemId;
        }
        // Dialog types without a product map to an empty id.
        return string.Empty;
    }
}
