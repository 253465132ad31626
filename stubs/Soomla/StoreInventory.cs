// Stand-in for the Soomla store (billing service): the player's inventory. Buying with the market never
// completes (the purchase is cancelled, nothing is granted). Balances are kept in a file in the data folder
// (store-inventory.txt, "itemId<TAB>balance" a line), as the device keeps them, so a fresh data folder owns
// nothing; only SoomlaStore.TestGive writes a balance above 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "store-inventory.txt");

        /// <summary>Starts a market purchase of the item; the market answers cancelled (unpaid).</summary>
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item = SoomlaStore.Find(itemId);
            if (item == null)
            {
                StoreEvents.UnexpectedErrorInStore("no item with id " + itemId + " in the store's catalogue");
                return;
            }
            StoreEvents.MarketPurchaseStarted(item);
            StoreEvents.MarketPurchaseCancelled(item);
        }

        public static int GetItemBalance(string itemId) =>
            itemId != null && Read().TryGetValue(itemId, out int balance) ? balance : 0;

        public static void TakeItem(string itemId, int amount) =>
            SetBalance(itemId, Math.Max(0, GetItemBalance(itemId) - amount));

        internal static void SetBalance(string itemId, int balance)
        {
            Dictionary<string, int> all = Read();
            all[itemId] = balance;
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "\t" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }

        static Dictionary<string, int> Read()
        {
            var all = new Dictionary<string, int>();
            if (!File.Exists(FilePath)) return all;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0 && int.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int b))
                    all[line.Substring(0, tab)] = b;
            }
            return all;
        }
    }
}
