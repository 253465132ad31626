// Stand-in for the Soomla store (billing service): the catalogue classes a game hands to the store
// (IStoreAssets with its goods, currencies, currency packs and categories, each good bought with the market).
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store
{
    /// <summary>The game's catalogue, given to SoomlaStore.Initialize.</summary>
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            ItemId = itemId;
        }

        public string Name { get; }
        public string ItemId { get; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    /// <summary>An item that is bought; here always with the market (real money).</summary>
    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }

        public PurchaseWithMarket PurchaseType { get; }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    /// <summary>A good bought once and owned for good.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCategory
    {
        public VirtualCategory(string name, List<string> goodItemIds) { }
    }

    /// <summary>Bought with the market: the market's product id and the catalogue's price.</summary>
    public class PurchaseWithMarket
    {
        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }

        public MarketItem MarketItem { get; }
    }

    /// <summary>A product of the market. Its title and price text are filled when the store refreshes the
    /// market's details (the stand-in market answers with the catalogue's own name and price).</summary>
    public class MarketItem
    {
        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public string ProductId { get; }
        public string MarketTitle { get; internal set; } = "";
        public string MarketPriceAndCurrency { get; internal set; }
    }
}
