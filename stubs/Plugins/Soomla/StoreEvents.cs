// Stand-in for the Soomla store plug-in (billing service): the store's events.

using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    /// <summary>
    /// The store's events. The stand-in raises the balance, purchase-started/cancelled, restore
    /// and initialized events; the others come only from a real billing service.
    /// </summary>
    public static class StoreEvents
    {
#pragma warning disable CS0067 // raised only by a real billing service
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketRefund;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<EquippableVG> OnGoodEquipped;
        public static event Action<EquippableVG> OnGoodUnEquipped;
        public static event Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
        public static event Action OnBillingSupported;
        public static event Action OnBillingNotSupported;
        public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<int> OnUnexpectedStoreError;
        public static event Action OnIabServiceStarted;
        public static event Action OnIabServiceStopped;
#pragma warning restore CS0067

        /// <summary>(good, new balance, amount added).</summary>
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        /// <summary>
        /// This stub raises it right after OnMarketPurchaseStarted on every BuyItem, so it is the
        /// only outcome a purchase has here; the real Soomla store raises it only when the player
        /// cancels the market's purchase flow.
        /// </summary>
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action OnRestoreTransactionsStarted;
        /// <summary>(success).</summary>
        public static event Action<bool> OnRestoreTransactionsFinished;
        public static event Action OnSoomlaStoreInitialized;

        internal static void RaiseGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
        {
            OnGoodBalanceChanged?.Invoke(good, balance, amountAdded);
        }

        internal static void RaiseMarketPurchaseStarted(PurchasableVirtualItem item)
        {
            OnMarketPurchaseStarted?.Invoke(item);
        }

        internal static void RaiseMarketPurchaseCancelled(PurchasableVirtualItem item)
        {
            OnMarketPurchaseCancelled?.Invoke(item);
        }

        internal static void RaiseRestoreTransactionsStarted()
        {
            OnRestoreTransactionsStarted?.Invoke();
        }

        internal static void RaiseRestoreTransactionsFinished(bool success)
        {
            OnRestoreTransactionsFinished?.Invoke(success);
        }

        internal static void RaiseSoomlaStoreInitialized()
        {
            OnSoomlaStoreInitialized?.Invoke();
        }
    }
}
