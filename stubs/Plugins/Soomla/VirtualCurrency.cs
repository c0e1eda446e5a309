// Stand-in for the Soomla store plug-in (billing service): virtual currencies, their packs and
// store categories.

using System.Collections.Generic;

namespace Soomla.Store
{
    /// <summary>
    /// A virtual currency.
    /// </summary>
    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    /// <summary>
    /// A pack of virtual currency that can be bought.
    /// </summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>
    /// A named group of goods.
    /// </summary>
    public class VirtualCategory
    {
        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }

        public string Name { get; }

        public List<string> GoodItemIds { get; }
    }
}
