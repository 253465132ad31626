/*
 * Defines the store catalog that Soomla reads through IStoreAssets: three lifetime goods sold
 * through the platform market at fixed prices, one category grouping them by item ID, plus one
 * currency and one currency pack. The goods and category are static fields shared across calls,
 * while the currency and pack are rebuilt on every getter call.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public class AndroidPurchaseHandler : IStoreAssets {

	public AndroidPurchaseHandler()
        {
        }



        /// <summary>
        /// A LifetimeVG is bought once and kept. The third string is the item ID the category
        /// refers to, and the PurchaseWithMarket string is the market product ID with its price.
        /// </summary>
        public static VirtualGood TIP_DOUBLER = new LifetimeVG(
            "Super Tip Doubler",
            "Doubles the amount of money earned for every action in the game. Does not affect leaderboard scores.",
	    "SCI_PITS_IAP_001", 
            new PurchaseWithMarket(
		"sci_pits_prod_001",
		1.99)

            );

	public static VirtualGood INGREDIENTS_PACK = new LifetimeVG(
	    "Secret Ingredients Pack",
	    "Unlocks 10 highly unhealthy toppings, including diamonds, action figures, and chocolate chip cookie crust.",
	    "SCI_PITS_IAP_002",
	    new PurchaseWithMarket(
		"sci_pits_prod_002",
		3.99)

	    );

	public static VirtualGood GOLDEN_MEGACAR = new LifetimeVG(
	    "The Golden Courier",
	    "Make your friends jealous with this solid gold chassis starship. So shiny! So conspicuous!",
	    "SCI_PITS_IAP_003",
	    new PurchaseWithMarket(
		"sci_pits_prod_00",
		2.99)

	    );

        
	/// <summary>
	/// Entries must match the goods' item IDs exactly, so renaming an item ID means editing this
	/// list too.
	/// </summary>
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
		"General", new List<string>(new string[] {"SCI_PITS_IAP_001","SCI_PITS_IAP_002","SCI_PITS_IAP_003"})
		);


        /// <summary>
        /// Soomla uses this number to tell whether stored catalog data is current; raise it after
        /// changing the catalog.
        /// </summary>
        public int GetVersion()
        {
            return 0;
        }

        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[]{
		new VirtualCurrency(
			"TEST",
			"TESTDESCRIPTION",
			"sci_pits_blank_001" 
			)


            };
        }

        public VirtualGood[] GetGoods()
        {
            return new VirtualGood[]{
		    TIP_DOUBLER,
		    INGREDIENTS_PACK,
		    GOLDEN_MEGACAR
            };
        }

        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            // Arguments are name, description, item ID, currency amount, the item ID of the
            // currency credited, and the market purchase.
            return new VirtualCurrencyPack[]{
                new VirtualCurrencyPack(
                    "TESTPACK",
                    "TESTDESCRIPTION",
                    "TESTID2",
                    1,
                    "TESTID3",
                    new PurchaseWithMarket(
                        "sci_pits_blank_002", 
                        0.99
                    )
                )
            };
        }

        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[]{
                GENERAL_CATEGORY
            };
        }
}
