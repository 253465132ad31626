/*
 * Drives the game's menu through the text commands of the GameTest base, and each test starts from
 * a fresh engine, save folder and seed. Tests check three things: the screen text, what landed in
 * the saves (ES2 keys and PlayerPrefs), and static GameManager fields. Several tests buy or choose
 * something in the menu, launch into scene 1, and read the Starship there to show the choice came
 * through the saves. Store tests grant items with SoomlaStore.TestGive instead of completing a
 * purchase, then compare GameManager.ActivePurchases with fixed values.
 */
using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>The menu's upgrades, store, share and options screens, and what they hand the flight through the saves.</summary>
public class MenuMoreTests : GameTest
{
    /// <summary>A device that already holds this much cash, then the menu.</summary>
    void OpenMenuWithCash(int cash)
    {
        // The cash is saved before Open, so it is already in the save data when the menu scene
        // loads and runs its first frame.
        ES2.Save(cash, "cash");
        Open(0);
        // Two seconds of game time pass before any caller taps a menu button.
        Do("wait 2");
    }

    /// <summary>
    /// Callers then expect Application.loadedLevel to be 1, so the five-second wait is the time
    /// allowed for the flight scene to load.
    /// </summary>
    void Launch() => Do("tap LaunchButton", "wait 5");

    /// <summary>
    /// The ship is looked up on every read, so it always means the Starship of the scene loaded at
    /// that moment.
    /// </summary>
    static Starship Ship => GameObject.Find("Starship").GetComponent<Starship>();

    [Fact]
    public void BoughtShieldsTankAndPassiveAreSavedAndFlyWithTheShip()
    {
        // Two shield tiers, a fuel tank and the barrel roll passive are bought from 9000, and
        // $2000 is expected to remain, so the four buys cost 7000 together.
        OpenMenuWithCash(9000);
        Do("tap UpgradesButton", "tap ShieldsSlot", "wait 1");
        Assert.Contains("ShieldsName: SHIELD MK I", Screen());

        // The first buy fits MK I, and the slot then names MK II as the next tier on sale.
        Do("tap ShieldsBuy");
        string afterFirst = Screen();
        Assert.Contains("Shield1Fitted: EQUIPPED", afterFirst);
        Assert.Contains("ShieldsName: SHIELD MK II", afterFirst);
        Assert.Contains("Shield2AvailablePick: > FOR SALE", afterFirst);

        Do("tap ShieldsBuy", "tap FuelSlot", "tap FuelBuy", "tap PassiveASlot", "tap BarrelRollA", "tap PassiveABuy");
        string screen = Screen();
        Assert.Contains("UpgradesCash: $2000", screen);
        Assert.Contains("PassiveAEquipped: EQUIPPED", screen);
        Assert.Contains("Icon_9011", Do("show ShieldsFitted"));
        Assert.Equal(2000, ES2.Load<int>("cash"));
        // This is a subset check, so the saved unlocks may hold more ids but must include all
        // five.
        Assert.Subset(ES2.LoadArray<int>("abilityUnlock").ToHashSet(), new[] { 9023, 9010, 9011, 9015, 9017 }.ToHashSet());
        // Only passive slot A was bought into, so the second entry of the two-slot array stays 0.
        Assert.Equal(new[] { 9017, 0 }, ES2.LoadArray<int>("passiveAbilities"));

        Do("tap UpgradesBack");
        Launch();
        Assert.Equal(1, Application.loadedLevel);
        // Two shield buys in the menu show up as a shieldAmount of 2 on the flight's ship.
        Assert.Equal(2, Ship.shieldAmount);
        Assert.Equal(200f, Ship.startingFuel);
        Assert.True(GameManager.BarrelRollModule);
        NoErrors();
    }

    [Fact]
    public void TheLastShieldTierOnceBoughtIsShownEquippedWhenTheMenuComesBack()
    {
        // 38500 is enough for all five shield buys below, after which ShieldLevel is expected to
        // be 5.
        OpenMenuWithCash(38500);
        Do("tap UpgradesButton", "tap ShieldsSlot", "wait 1");
        Do("tap ShieldsBuy", "tap ShieldsBuy", "tap ShieldsBuy", "tap ShieldsBuy", "tap ShieldsBuy", "tap UpgradesBack");
        Assert.Equal(5, GameManager.ShieldLevel);

        Launch();
        // The menu is loaded again from the flight, so the equipped MK V label has to come from
        // saved state.
        Do("tap MenuButton", "wait 3", "tap UpgradesButton", "tap ShieldsSlot", "wait 1");
        string shields = Screen();
        Assert.Contains("ShieldsName: SHIELD MK V", shields);
        Assert.Contains("ShieldsEquipped: EQUIPPED", shields);
        NoErrors();
    }

    [Fact]
    public void ChoicesTheCashOrThePrerequisiteDoNotCoverAreNotSold()
    {
        // 2500 is enough for the barrel roll alone, and 500 is left afterwards, so that passive
        // costs 2000 here.
        OpenMenuWithCash(2500);
        Do("tap UpgradesButton", "tap WarpSlot", "wait 1", "tap Warp1");
        string warp = Screen();
        Assert.Contains("WarpName: NO WARP", warp);
        Assert.Contains("Warp1Locked: LOCKED", warp);

        // No warp goes past sector three: the level has no start for a fourth sector.
        Assert.Equal("no active object named Warp3\n", Do("tap Warp3"));

        Do("tap PassiveASlot", "tap ReconstitutorA");
        Assert.Contains("PassiveATooDearLabel: NOT ENOUGH CASH", Screen());
        // A choice that is too dear hides its buy button, and the command reader then reports that
        // no active object has that name.
        Assert.Equal("no active object named PassiveABuy\n", Do("tap PassiveABuy"));

        // A passive fitted in one slot cannot be chosen in the other.
        Do("tap BarrelRollA", "tap PassiveABuy", "tap PassiveBSlot", "tap BarrelRollB");
        // With the barrel roll fitted in slot A, choosing it in slot B shows the other slot's
        // letter and does not make it slot B's pick.
        string passiveB = Screen();
        Assert.Contains("BarrelRollBOtherSlot: A", passiveB);
        Assert.DoesNotContain("PassiveBName: BARREL ROLL MODULE", passiveB);

        Do("tap ShieldsSlot", "tap Shield3");
        Assert.Contains("Shield3Locked: LOCKED", Screen());
        Assert.Equal(500, GameManager.UserMoney);
        // The locked warp and shield choices change nothing, so their levels stay 0 and only the
        // passive buy is charged.
        Assert.Equal(0, GameManager.SectorSkipActive);
        Assert.Equal(0, GameManager.ShieldLevel);
        NoErrors();
    }

    [Fact]
    public void StorePurchaseIsCancelledUnpaidAndRestoreFindsNothing()
    {
        Open(0);
        Do("wait 2", "tap StoreButton");
        Assert.Contains("DoublerPrice: PURCHASE $1.99", Screen());

        // With nothing granted, buying ends in the not-completed dialog and the purchase overlay
        // is gone.
        Do("tap BuyGoldShip");
        string failed = Screen();
        Assert.Contains("DialogTitle: PURCHASE NOT COMPLETED", failed);
        Assert.DoesNotContain("PurchaseOverlay", failed);
        Do("tap DialogOK");
        Assert.DoesNotContain("DialogTitle", Screen());

        Do("tap RestoreButton");
        string restored = Screen();
        Assert.Contains("DialogTitle: PURCHASES RESTORED", restored);
        Assert.DoesNotContain("RestoreOverlay", restored);
        // 4010 is the ActivePurchases value when nothing is owned, and later tests use it as the
        // baseline.
        Assert.Contains("GoldShipPrice: PURCHASE $2.99", restored);
        Assert.Equal(4010, GameManager.ActivePurchases);
        Assert.DoesNotContain(9026, GameManager.AbilityUnlock);
        NoErrors();
    }

    [Fact]
    public void BoughtGoldShipIsEquippedInTheMenuAndFlies()
    {
        Open(0);
        Do("wait 2", "tap StoreButton");
        // TestGive grants the item at once, so the store screen shows it bought without any tap.
        SoomlaStore.TestGive("SCI_PITS_IAP_003");
        Assert.Equal(4022, GameManager.ActivePurchases);
        Assert.Contains(9026, GameManager.AbilityUnlock);
        Assert.Contains("GoldShipBought: PURCHASED", Screen());

        SoomlaStore.TestGive("SCI_PITS_IAP_002");
        Assert.Equal(4780, GameManager.ActivePurchases);
        Assert.Contains("IngredientsBought: PURCHASED", Screen());
        // Owning the other two items leaves the doubler still on sale.
        Assert.Contains("DoublerPrice: PURCHASE $1.99", Screen());

        Do("tap StoreBack", "tap UpgradesButton", "tap SkinSlot", "wait 1");
        Assert.Contains("GoldShipOwned: OWNED", Screen());
        Do("tap GoldShip");
        Assert.Contains("SkinBuyLabel: EQUIP", Screen());
        Do("tap SkinBuy");
        Assert.Contains("Ship_Gold", Do("show ShipPreview"));
        // Equipping saves the skin id under skinSlot, and the flight ship then takes the gold
        // sprite.
        Assert.Equal(9026, ES2.Load<int>("skinSlot"));

        Do("tap UpgradesBack");
        Launch();
        // StartsWith is used because the ship's sprite name may carry more after the skin prefix.
        Assert.StartsWith("Ship_Gold", GameObject.Find("Starship").GetComponent<tk2dBaseSprite>().CurrentSprite.name);
        NoErrors();
    }

    [Fact]
    public void RevokeAllAndResetPutsEveryOfferBackOnSale()
    {
        Open(0);
        Do("wait 2", "tap StoreButton");
        SoomlaStore.TestGive("SCI_PITS_IAP_001");
        Assert.Equal(4056, GameManager.ActivePurchases);
        Assert.Contains("DoublerBought: PURCHASED", Screen());

        // Revoke returns ActivePurchases to the 4010 baseline and empties the store balance of the
        // revoked item.
        Do("tap RevokeButton");
        Assert.Equal(4010, GameManager.ActivePurchases);
        Assert.Equal(0, StoreInventory.GetItemBalance("SCI_PITS_IAP_001"));
        Assert.Contains("DoublerPrice: PURCHASE $1.99", Screen());
        NoErrors();
    }

    [Fact]
    public void GameManagersRestoreAddsEachOwnedItemToThePurchaseCode()
    {
        // In scene 1 the grants alone leave ActivePurchases at 4010, and only RestoreTransactions
        // folds the owned items into it.
        Open(1);
        SoomlaStore.TestGive("SCI_PITS_IAP_001");
        SoomlaStore.TestGive("SCI_PITS_IAP_003");
        Assert.Equal(4010, GameManager.ActivePurchases);

        SoomlaStore.RestoreTransactions();
        Assert.Equal(4570, GameManager.ActivePurchases);
        Assert.True(GameManager.DoublerActive);
        Assert.Contains(9026, GameManager.AbilityUnlock);
        // The restored value is also written to the activePurchases save.
        Assert.Equal(4570, ES2.Load<int>("activePurchases"));
        NoErrors();
    }

    [Fact]
    public void ShareCardsCycleAndTheFirstShareSavesTheChosenCardToTheGallery()
    {
        Open(0);
        Do("wait 2", "tap ShareButton");
        int first = PlayerPrefs.GetInt("Share");
        // HasKey shows the menu actually wrote the card choice, since GetInt would also return 0
        // for a missing key.
        Assert.True(PlayerPrefs.HasKey("Share"));
        string card = Screen();
        Assert.Contains("GENERICO'S", card);

        Do("tap ShareFacebook");
        // The first share writes image number 0 into the gallery inside this test's data folder,
        // and ScreenshotNum becomes 1.
        string png = Path.Combine(DataFolder, "gallery", "PieInTheSky_Share_0.png");
        Assert.True(File.Exists(png));
        Assert.Equal(1, PlayerPrefs.GetInt("ScreenshotNum"));
        // After sharing, the share controls are shown again and the ad frame stays hidden.
        Assert.Contains("ShareControls: active", Do("show ShareControls"));
        Assert.Contains("AdFrame: inactive", Do("show AdFrame"));

        Do("tap ShareCard");
        // A tap on the card always moves to a different saved index, so the screen text changes
        // too.
        Assert.NotEqual(first, PlayerPrefs.GetInt("Share"));
        Assert.NotEqual(card, Screen());
        Do("tap ShareTwitter");
        Assert.True(File.Exists(Path.Combine(DataFolder, "gallery", "PieInTheSky_Share_1.png")));
        NoErrors();
    }

    [Fact]
    public void CardsNameTheShopAndListThePizzaAsTheirLayoutsDo()
    {
        Open(0);
        // Presetting Share to 0 fixes which card opens first, and the bullet layout is expected.
        PlayerPrefs.SetInt("Share", 0);
        Do("wait 2", "tap ShareButton");
        string bullet = Screen();
        Assert.Contains("BulletShop: GENERICO'S", bullet);
        Assert.Contains("BulletCalloutName: PEPPERONI", bullet);
        Assert.Contains("BulletTopping0: + MOZZARELLA", bullet);
        Assert.Contains("BulletTopping2: + BREAD CRUST", bullet);

        // Four toppings and three places: the slash card ends its list with AND MORE.
        string slash = TapUntilShown("SlashShop");
        // TapUntilShown returns an empty string after twenty taps without a match, so these checks
        // fail instead of passing on a missing card.
        Assert.Contains("SlashTopping0: MOZZARELLA / TOMATO SAUCE", slash);
        Assert.Contains("SlashTopping1: BREAD CRUST / AND MORE", slash);

        // The menu layout writes the toppings as one sentence rather than as a list.
        Assert.Contains("MenuToppings: Pepperoni and mozzarella over tomato sauce on our bread crust", TapUntilShown("MenuShop"));
        NoErrors();
    }


    [Fact]
    public void OptionsStepInAndOutAndCreditsOpenTheirLinks()
    {
        // Opening a link prints an OpenURL line to the console, so output is captured here and
        // restored in finally even when an assert throws.
        var printed = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(printed);
        try
        {
            Open(0);
            Do("wait 2", "tap OptionsGear", "wait 0.5");
            string options = Screen();
            Assert.Contains("OptionsTitle: OPTIONS", options);
            Assert.DoesNotContain("UpgradesLabel", options);

            Do("tap DevModeToggle", "tap GameCenterButton", "tap CreditsButton", "wait 0.5");
            Assert.True(GameObject.Find("DevModeToggle").GetComponent<UIToggle>().value);
            Assert.Contains("CreditsStudioLabel", Screen());
            // Each credit link is expected to print two lines in order, an app address first and
            // then a web address.
            Do("tap CreditsDevOne", "wait 1.5", "tap CreditsFacebook", "wait 1.5");
            Assert.Equal(new[]
            {
                "OpenURL: twitter:///user?screen_name=dev_one", "OpenURL: http://www.twitter.com/dev_one",
                "OpenURL: fb://profile/100000000000001", "OpenURL: http://www.facebook.com/100000000000001",
            }, printed.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));

            Do("tap CreditsClose", "wait 1");
            Assert.DoesNotContain("CreditsTitle", Screen());
            Do("tap OptionsBack", "wait 0.5");
            string menu = Screen();
            Assert.Contains("UpgradesLabel: UPGRADES", menu);
            Assert.DoesNotContain("OptionsTitle", menu);
        }
        finally
        {
            Console.SetOut(console);
        }
        NoErrors();
    }

    [Fact]
    public void SoundAndMusicMutedInTheOptionsAreSavedAndMutedAtTheNextSceneLoad()
    {
        // Music was muted on an earlier start.
        PlayerPrefs.SetInt("music", 1);
        Open(0);
        Do("wait 2", "tap OptionsGear", "wait 0.5");
        // The music check reads the saved value 1, and the sound check is absent because no sfx
        // value was saved.
        Assert.Contains("MuteMusicCheck: ON", Screen());
        Assert.DoesNotContain("MuteSoundCheck", Screen());

        Do("tap MuteSoundToggle", "tap OptionsBack", "wait 0.5");
        // Muting sound saves sfx as 1, and the next scene load mutes every sound bus from it.
        Assert.Equal(1, PlayerPrefs.GetInt("sfx"));
        Launch();
        Assert.All(new[] { "sfx", "UI", "proj", "destroy" }, bus => Assert.True(MasterAudio.GrabBusByName(bus).isMuted));
        // The music saved as muted at the start also mutes the playlists in the flight scene.
        Assert.True(MasterAudio.PlaylistsMuted);
        NoErrors();
    }

    [Fact]
    public void PauseMenuSwitchesTheScreenClearingShieldAndSavesIt()
    {
        Open(1);
        // These taps take the flight from its title through liftoff to the pause menu.
        Do("wait 1", "tap Title", "wait 2", "tap LiftoffButton", "wait 2", "tap PauseButtonFinal");
        Assert.Contains("ClearingShieldLabel: SCREEN-CLEARING SHIELD", Screen());

        Do("tap ClearingShieldToggle");
        Assert.True(Ship.screenClearingShield);
        // Each toggle writes the new value to the shieldClearScreen save at once, not only when
        // the pause menu closes.
        Assert.True(ES2.Load<bool>("shieldClearScreen"));
        Do("tap ClearingShieldToggle");
        Assert.False(Ship.screenClearingShield);
        Assert.False(ES2.Load<bool>("shieldClearScreen"));
        NoErrors();
    }
}
