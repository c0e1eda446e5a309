// Stand-in for the Soomla store plug-in (billing service): how an item is bought, and the
// market (app store) product behind a market purchase.

using System.Globalization;

namespace Soomla.Store
{
    /// <summary>
    /// How an item is bought.
    /// </summary>
    public abstract class PurchaseType
    {
    }

    /// <summary>
    /// Bought with real money through the market.
    /// </summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }

        public MarketItem MarketItem { get; }
    }

    /// <summary>
    /// A market product: its id and price.
    /// </summary>
    public class MarketItem
    {
        internal MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        public string ProductId { get; }

        public double Price { get; }

        /// <summary>The price as the market shows it; empty until SoomlaStore.Initialize filled it.</summary>
        public string MarketPriceAndCurrency { get; private set; } = string.Empty;

        /// <summary>Fills MarketPriceAndCurrency from the price, as the market answers it.</summary>
        internal void FillMarketPrice()
        {
            MarketPriceAndCurrency = "$" + Price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
