/*
 * Connects Soomla store events to the game. The constructor subscribes a handler to each listed
 * StoreEvents event. Most handlers only write to the debug console. Errors, cancelled purchases
 * and good balance changes end the active purchase in MDStoreHandler, and a finished restore
 * either continues or ends it. The class keeps no state of its own.
 */
using Soomla.Store;
using IXVELIX.Debugging;

/// <summary>
/// Store event handler which gets all events from Soomla Store
/// </summary>
public class StoreEventHandler
{

    /// <summary>
    /// The events are static, so each new instance adds another full set of handlers, and every
    /// event would then be handled once per instance.
    /// </summary>
    public StoreEventHandler()
    {
        // StoreController events
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketRefund += onMarketRefund;
        StoreEvents.OnItemPurchased += onItemPurchased;
        StoreEvents.OnGoodEquipped += onGoodEquipped;
        StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
        StoreEvents.OnGoodUpgrade += onGoodUpgrade;
        StoreEvents.OnBillingSupported += onBillingSupported;
        StoreEvents.OnBillingNotSupported += onBillingNotSupported;
        StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
        StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
        StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;

        StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
        StoreEvents.OnIabServiceStarted += onIabServiceStarted;
        StoreEvents.OnIabServiceStopped += onIabServiceStopped;
    }

    /// <summary>
    /// Called when any unexpected error happens
    /// </summary>
    /// <param name="errorCode"></param>
    public void onUnexpectedStoreError(int errorCode)
    {
        DebugConsole.instance.Log("onUnexpectedStoreError: " + errorCode);
        UnityEngine.Debug.LogError("ExampleEventHandler: error with code: " + errorCode);
        // FinishOrCancelPurchase does nothing when no purchase is active, so errors outside a
        // purchase only log.
        MDStoreHandler.instance.FinishOrCancelPurchase();
    }

    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, System.Collections.Generic.Dictionary<string, string> extra)
    {
        DebugConsole.instance.Log("onMarketPurchase: " + pvi.ItemId + ", balance: " + pvi.GetBalance());
    }

    public void onMarketRefund(PurchasableVirtualItem pvi)
    {
        DebugConsole.instance.Log("onMarketRefund: " + pvi.ItemId + ", balance: " + pvi.GetBalance());
    }

    public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        DebugConsole.instance.Log("onItemPurchased: " + pvi.ItemId + ", balance: " + pvi.GetBalance());
    }

    public void onGoodEquipped(EquippableVG good)
    {
        DebugConsole.instance.Log("onGoodEquipped: " + good.ItemId + ", balance: " + good.GetBalance());
    }

    public void onGoodUnequipped(EquippableVG good)
    {
        DebugConsole.instance.Log("onGoodUnequipped: " + good.ItemId + ", balance: " + good.GetBalance());
    }

    public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade)
    {
        DebugConsole.instance.Log("onGoodUpgrade: " + good.ItemId + ", balance: " + good.GetBalance());
    }

    public void onBillingSupported()
    {
        // Billing support is only logged; no purchase flow here depends on it.
        DebugConsole.instance.Log("billing supported.");
    }

    public void onBillingNotSupported()
    {
        DebugConsole.instance.Log("billing NOT supported.");
    }

    public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        DebugConsole.instance.Log("onMarketPurchaseStarted: " + pvi.ItemId + ", balance: " + pvi.GetBalance());
    }

    public void onItemPurchaseStarted(PurchasableVirtualItem pvi)
    {
        DebugConsole.instance.Log("onItemPurchaseStarted: " + pvi.ItemId + ", balance: " + pvi.GetBalance());
    }

    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        DebugConsole.instance.Log("onMarketPurchaseCancelled: " + pvi.ItemId + ", balance: " + pvi.GetBalance());
        // A cancelled market purchase closes the dialog, but the success callback still runs if
        // the balance is above 0.
        MDStoreHandler.instance.FinishOrCancelPurchase();
    }

    public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        DebugConsole.instance.Log("onCurrencyBalanceChanged: " + balance);
    }

    public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
    {
        DebugConsole.instance.Log("onGoodBalanceChanged: " + balance);
        // Any good balance change ends the active purchase, whichever item changed. MDStoreHandler
        // checks the balance of its own item to decide success.
        MDStoreHandler.instance.FinishOrCancelPurchase();
        // Only a balance of exactly 1 is logged, for example the first unit of a lifetime good;
        // balances of 0 or 2 are not.
        if(balance == 1)
        {
            DataLog.instance.LogData("GoodPurchased:" + good.ItemId, balance);
        }
    }

    public void onRestoreTransactionsStarted()
    {
        DebugConsole.instance.Log("onRestoreTransactionsStarted.");
    }

    public void onRestoreTransactionsFinished(bool success)
    {
        DebugConsole.instance.Log("onRestoreTransactionsFinished: " + success);
        // A successful restore lets MDStoreHandler wait up to 5 seconds for the restored balance
        // before buying; a failed one ends the purchase at once.
        if (success)
        {
            MDStoreHandler.instance.PurchaseHistoryUpdated();
        }
        else
        {
            MDStoreHandler.instance.FinishOrCancelPurchase();
        }       
    }

    public void onMarketItemsRefreshFinished(System.Collections.Generic.List<MarketItem> items)
    {
        DebugConsole.instance.Log("onMarketItemsRefreshFinished, count: " + items.Count);
        // Each refreshed market item's product id is logged on its own line.
        for(int i = 0; i <items.Count; i++)
        {
            DebugConsole.instance.Log("onMarketItemsRefreshFinished, Item: " + items[i].ProductId);
        }
        // Saves StoreInfo after every market refresh, including an empty one.
        StoreInfo.Save();
    }

    public void onSoomlaStoreInitialized()
    {
        DebugConsole.instance.Log("onSoomlaStoreInitialized.");
    }

    /// <summary>
    /// Subscribed in the constructor but does nothing when called.
    /// </summary>
    public void onIabServiceStarted()
    {
        
    }

    public void onIabServiceStopped()
    {
        
    }
}
