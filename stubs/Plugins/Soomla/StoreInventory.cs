// Stand-in for the Soomla store plug-in (billing service): what the player holds. The stand-in
// never charges: a purchase is always cancelled, so only GiveItem makes an item owned.

using System;

namespace Soomla.Store
{
    /// <summary>
    /// Balances of the store's items, and buying.
    /// </summary>
    public static class StoreInventory
    {
        /// <summary>The number of that item the player holds (0 for an id never given).</summary>
        public static int GetItemBalance(string itemId)
        {
            return StoreInfo.GetBalance(itemId);
        }

        /// <summary>Adds amount of the registered good; raises StoreEvents.OnGoodBalanceChanged.</summary>
        public static void GiveItem(string itemId, int amount)
        {
            ChangeBalance(itemId, amount);
        }

        /// <summary>Takes amount of the registered good (not below 0); raises StoreEvents.OnGoodBalanceChanged.</summary>
        public static void TakeItem(string itemId, int amount)
        {
            ChangeBalance(itemId, -amount);
        }

        /// <summary>
        /// Starts a market purchase of the registered item, which the billing service answers
        /// unpaid: raises OnMarketPurchaseStarted, then OnMarketPurchaseCancelled.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
            StoreEvents.RaiseMarketPurchaseStarted(item);
            StoreEvents.RaiseMarketPurchaseCancelled(item);
        }

        private static void ChangeBalance(string itemId, int amount)
        {
            VirtualGood good = (VirtualGood)StoreInfo.GetItemByItemId(itemId);
            int balance = Math.Max(0, StoreInfo.GetBalance(itemId) + amount);
            StoreInfo.SetBalance(itemId, balance);
            StoreEvents.RaiseGoodBalanceChanged(good, balance, amount);
        }
    }
}
