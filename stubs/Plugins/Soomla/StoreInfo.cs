// Stand-in for the Soomla store plug-in (billing service): the store's registered items and the balances, kept in
// memory for the run.

using System.Collections.Generic;

namespace Soomla.Store
{
    /// <summary>
    /// The items registered by SoomlaStore.Initialize, and the balances the store keeps for the run.
    /// </summary>
    public static class StoreInfo
    {
        private static readonly Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();

        private static readonly Dictionary<string, int> Balances = new Dictionary<string, int>();

        /// <summary>
        /// The registered item with that id; throws KeyNotFoundException for an id the store does not know.
        /// </summary>
        public static VirtualItem GetItemByItemId(string itemId)
        {
            if (itemId != null && Items.TryGetValue(itemId, out VirtualItem item))
            {
                return item;
            }
            throw new KeyNotFoundException("The store has no item with the id '" + itemId + "'.");
        }

        /// <summary>
        /// Saves the store data; the balances are kept in memory for the run only, so nothing is written.
        /// </summary>
        public static void Save()
        {
        }

        /// <summary>Registers the goods, replacing what was registered.</summary>
        internal static void SetGoods(VirtualGood[] goods)
        {
            Items.Clear();
            foreach (VirtualGood good in goods)
            {
                Items[good.ItemId] = good;
            }
        }

        /// <summary>The balance of an item id; 0 if it never had one.</summary>
        internal static int GetBalance(string itemId)
        {
            return itemId != null && Balances.TryGetValue(itemId, out int balance) ? balance : 0;
        }

        /// <summary>Sets the balance of an item id.</summary>
        internal static void SetBalance(string itemId, int balance)
        {
            Balances[itemId] = balance;
        }
    }
}
