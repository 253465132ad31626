// Stand-in for the Soomla store (billing service). It answers as a store where nothing is ever paid:
// Initialize says the store is ready and billing is supported; refreshing the market details lists the
// catalogue's market items (titles and prices from the catalogue); every market purchase starts and ends
// cancelled (StoreInventory.BuyItem); a restore starts and finishes with nothing owned; every balance is 0.
// The one way to own something is a test's own call, SoomlaStore.TestGive(itemId); nothing in the game calls it.
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        /// <summary>The purchasable items of the catalogue last given to Initialize, in catalogue order.</summary>
        static readonly List<PurchasableVirtualItem> items = new List<PurchasableVirtualItem>();

        public static void Initialize(IStoreAssets storeAssets)
        {
            items.Clear();
            if (storeAssets != null)
            {
                foreach (VirtualGood good in storeAssets.GetGoods() ?? new VirtualGood[0]) Add(good);
                foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0]) Add(pack);
            }
            StoreEvents.SoomlaStoreInitialized();
            StoreEvents.BillingSupported();
        }

        static void Add(PurchasableVirtualItem item)
        {
            if (item == null) return;
            item.PurchaseType.MarketItem.MarketTitle = item.Name;
            items.Add(item);
        }

        /// <summary>Asks the market for its products' details: the catalogue's market items, in catalogue order.</summary>
        public static void RefreshMarketItemsDetails()
        {
            StoreEvents.MarketItemsRefreshStarted();
            var list = new List<MarketItem>();
            foreach (PurchasableVirtualItem item in items) list.Add(item.PurchaseType.MarketItem);
            StoreEvents.MarketItemsRefreshFinished(list);
        }

        /// <summary>Asks the market for what this account bought: nothing.</summary>
        public static void RestoreTransactions()
        {
            StoreEvents.RestoreTransactionsStarted();
            StoreEvents.RestoreTransactionsFinished(true);
        }

        /// <summary>Test side only: the market reports a paid purchase of the item; its balance becomes 1 and
        /// OnMarketPurchase is raised for it. Nothing in the game may call this.</summary>
        public static void TestGive(string itemId)
        {
            StoreInventory.SetBalance(itemId, 1);
            PurchasableVirtualItem item = Find(itemId)
                ?? new LifetimeVG(itemId, "", itemId, new PurchaseWithMarket(itemId, 0));
            StoreEvents.MarketPurchase(item, "", new Dictionary<string, string>());
        }

        internal static PurchasableVirtualItem Find(string itemId) => items.Find(i => i.ItemId == itemId);
    }
}
