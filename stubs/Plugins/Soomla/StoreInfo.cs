// Stand-in for the Soomla store plug-in (billing service): the store's registered items and its
// saved data (the balances), kept in a file of its own in Application.persistentDataPath.

using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Soomla.Store
{
    /// <summary>
    /// The items registered by SoomlaStore.Initialize, and the balances the store keeps.
    /// </summary>
    public static class StoreInfo
    {
        private const string DataFileName = "SoomlaStore.json";

        private static readonly Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();

        private static Dictionary<string, int> _balances;
        private static string _balancesFile;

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
        /// Writes the store data (the balances) to its file.
        /// </summary>
        public static void Save()
        {
            string file = DataFile;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(Balances));
        }

        /// <summary>Registers the goods, replacing what was registered, and reads the saved balances again.</summary>
        internal static void SetGoods(VirtualGood[] goods)
        {
            Items.Clear();
            foreach (VirtualGood good in goods)
            {
                Items[good.ItemId] = good;
            }
            _balancesFile = null;
        }

        /// <summary>The saved balance of an item id; 0 if it never had one.</summary>
        internal static int GetBalance(string itemId)
        {
            return itemId != null && Balances.TryGetValue(itemId, out int balance) ? balance : 0;
        }

        /// <summary>Sets the balance of an item id and saves the store data.</summary>
        internal static void SetBalance(string itemId, int balance)
        {
            Balances[itemId] = balance;
            Save();
        }

        private static string DataFile => Path.Combine(Application.persistentDataPath, DataFileName);

        /// <summary>The balances, read from the file of the current data folder when that changed.</summary>
        private static Dictionary<string, int> Balances
        {
            get
            {
                string file = DataFile;
                if (_balances == null || _balancesFile != file)
                {
                    _balances = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file))
                        : new Dictionary<string, int>();
                    _balancesFile = file;
                }
                return _balances;
            }
        }
    }
}
