// Stand-in for the Soomla store plug-in (billing service): starting the store and restoring
// purchases. The stand-in billing service has no purchases to restore.

using System.Collections;

namespace Soomla.Store
{
    /// <summary>
    /// Starts the store and asks the billing service for the player's purchases.
    /// </summary>
    public static class SoomlaStore
    {
        /// <summary>
        /// Registers the goods of the assets, fills the market prices
        /// and raises StoreEvents.OnSoomlaStoreInitialized.
        /// </summary>
        public static void Initialize(IStoreAssets storeAssets)
        {
            VirtualGood[] goods = storeAssets.GetGoods();
            StoreInfo.SetGoods(goods);
            foreach (VirtualGood good in goods)
            {
                if (good.PurchaseType is PurchaseWithMarket market)
                {
                    market.MarketItem.FillMarketPrice();
                }
            }
            StoreEvents.RaiseSoomlaStoreInitialized();
        }

        /// <summary>
        /// Raises StoreEvents.OnRestoreTransactionsStarted now and, as the billing service answers
        /// later, OnRestoreTransactionsFinished(true) in the next frame; nothing is restored.
        /// </summary>
        public static void RefreshInventory()
        {
            StoreEvents.RaiseRestoreTransactionsStarted();
            StoreCallbacks.Run(FinishRestore());
        }

        private static IEnumerator FinishRestore()
        {
            yield return null;
            StoreEvents.RaiseRestoreTransactionsFinished(true);
        }
    }
}
