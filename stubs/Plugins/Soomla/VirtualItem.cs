// Stand-in for the Soomla store plug-in (billing service): the base of every store item and
// of the items that can be bought.

namespace Soomla.Store
{
    /// <summary>
    /// An item the store knows by its id.
    /// </summary>
    public abstract class VirtualItem
    {
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }

        public string Name { get; }

        public string Description { get; }

        public string ItemId { get; }

        /// <summary>The number of this item the player holds.</summary>
        public int GetBalance()
        {
            return StoreInventory.GetItemBalance(ItemId);
        }
    }

    /// <summary>
    /// An item with a way to buy it.
    /// </summary>
    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }

        public PurchaseType PurchaseType { get; }
    }
}
