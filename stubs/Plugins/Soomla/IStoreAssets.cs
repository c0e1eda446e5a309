// Stand-in for the Soomla store plug-in (billing service): the store's asset description,
// which the game implements (MDStore) and hands to SoomlaStore.Initialize.

namespace Soomla.Store
{
    /// <summary>
    /// What the game sells: its goods, currencies, currency packs and categories.
    /// </summary>
    public interface IStoreAssets
    {
        /// <summary>The version of these assets.</summary>
        int GetVersion();

        /// <summary>The virtual currencies.</summary>
        VirtualCurrency[] GetCurrencies();

        /// <summary>The virtual goods; SoomlaStore.Initialize registers these.</summary>
        VirtualGood[] GetGoods();

        /// <summary>The packs of virtual currency.</summary>
        VirtualCurrencyPack[] GetCurrencyPacks();

        /// <summary>The store categories.</summary>
        VirtualCategory[] GetCategories();
    }
}
