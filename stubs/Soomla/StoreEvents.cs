// Stand-in for the Soomla store (billing service): the store's events, with the signatures of the game's
// handlers (GameManager, IAPHandler). Raised only by the stand-in store (SoomlaStore, StoreInventory).
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        public static event Action OnBillingSupported;
#pragma warning disable CS0067 // the game subscribes to these; this store never raises them
        public static event Action OnBillingNotSupported;
        public static event Action OnIabServiceStarted;
        public static event Action OnIabServiceStopped;
#pragma warning restore CS0067
        public static event Action<string> OnUnexpectedErrorInStore;
        public static event Action OnMarketItemsRefreshStarted;
        public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void SoomlaStoreInitialized() => OnSoomlaStoreInitialized?.Invoke();
        internal static void BillingSupported() => OnBillingSupported?.Invoke();
        internal static void UnexpectedErrorInStore(string message) => OnUnexpectedErrorInStore?.Invoke(message);
        internal static void MarketItemsRefreshStarted() => OnMarketItemsRefreshStarted?.Invoke();
        internal static void MarketItemsRefreshFinished(List<MarketItem> items) => OnMarketItemsRefreshFinished?.Invoke(items);
        internal static void MarketPurchaseStarted(PurchasableVirtualItem item) => OnMarketPurchaseStarted?.Invoke(item);
        internal static void MarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra) => OnMarketPurchase?.Invoke(item, payload, extra);
        internal static void MarketPurchaseCancelled(PurchasableVirtualItem item) => OnMarketPurchaseCancelled?.Invoke(item);
        internal static void RestoreTransactionsStarted() => OnRestoreTransactionsStarted?.Invoke();
        internal static void RestoreTransactionsFinished(bool success) => OnRestoreTransactionsFinished?.Invoke(success);
    }
}
