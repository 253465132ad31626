/*
 * Drives the menu scene's pizza builder, ingredient shop, pizza-name editor, pizzeria sign and
 * pizza-box dialog through taps, waits and typed text, then checks the screen text, the live
 * GameManager values and what ES2 saved. OpenMenu prepares a device before the scene opens, and
 * every test calls it first. The stored cash and unlocked toppings are therefore what the menu
 * reads on load. Each test ends with NoErrors, so a logged error fails a test even when all its
 * assertions hold.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The pizza builder, buying an ingredient, naming the pizza, naming the pizzeria and its pizza box.</summary>
public class MenuPizzaTests : GameTest
{
    /// <summary>The menu on a device holding this much cash, and, when given, these unlocked toppings.</summary>
    void OpenMenu(int cash = 0, int[] unlocked = null)
    {
        TipsSeen();
        // Cash and unlocks are saved before Open so that the scene starts from them.
        ES2.Save(cash, "cash");
        if (unlocked != null)
        {
            // The unlock array is sized to the whole topping table, so every slot after the given
            // IDs stays 0.
            var all = new int[Tables.Toppings.Length];
            unlocked.CopyTo(all, 0);
            ES2.Save(all, "ingredientUnlock");
        }
        Open(0);
        Do("wait 1");
    }

    /// <summary>
    /// These six toppings are unlocked on every device these tests prepare, and Unlock adds any
    /// others to them.
    /// </summary>
    static readonly int[] Defaults = { 3001, 3002, 3003, 3060, 3063, 3077 };

    static int[] Unlock(params int[] more) => Defaults.Concat(more).ToArray();

    [Fact]
    public void TappedTilesGoIntoTheRecipeAndOutAgainWhileCountersTickerPreviewAndInfoFollow()
    {
        // The extra unlocks let the test reach a meat, a veggie and a cheese beyond the defaults.
        OpenMenu(unlocked: Unlock(3018, 3051, 3005));
        Do("tap PizzaButton");
        string before = Screen();
        Assert.Contains("MeatCount: 1 / 3", before);
        Assert.Contains("BonusTicker: THE CLASSIC +5% DELIVERY CASH", before);

        // The taps mix adds and removals: the last tap takes an ingredient off, and the info panel
        // still names that ingredient.
        Do("tap Tile_3002", "tap Tile_3018", "tap Tile_3051", "tap Tile_3003", "wait 1");
        string after = Screen();
        Assert.Contains("MeatCount: 2 / 3", after);
        Assert.Contains("VeggieCount: 1 / 3", after);
        Assert.Contains("SauceCount: 0 / 1", after);
        Assert.Contains("CheeseCount: 1 / 1", after);
        // Without its sauce and cheese the pizza makes no combo any more.
        Assert.Contains("BonusTicker: CHEDDAR +5% DELIVERY CASH   RED ONIONS +5% DELIVERY CASH\n", after);
        // Two +5% tile bonuses make 0.05 + 0.05 = 0.1, so single-topping bonuses add up when no
        // combo is active.
        Assert.Equal(0.1f, GameManager.PizzaBoost_DeliveryCash, 3);
        Assert.Equal(0, ES2.Load<int>("activeComboBonus"));
        Assert.Contains("InfoName: Tomato Sauce", after);
        Assert.Contains("InfoDescription: The red base every pizza in the galaxy starts from.", after);
        // Meats sit in three fixed slots, and an empty slot is 0.
        Assert.Equal(new[] { 3001, 3002, 0 }, ES2.LoadArray<int>("activeMeats"));
        Assert.Equal(new[] { 3018, 0, 0 }, ES2.LoadArray<int>("activeVeggies"));
        Assert.Equal(3051, ES2.Load<int>("activeCheese"));
        Assert.Equal(0, ES2.Load<int>("activeSauce"));
        PizzaToppingViewer preview = MenuManager.Instance.toppingScreenViewer;
        Assert.Equal("Cheese_3051", preview.cheeseLayer.sprite2D.name);
        Assert.False(preview.sauceLayer.enabled);
        // The preview's enabled 2D layers must come in exactly this order, with the latest veggie
        // ahead of the meats.
        Assert.Equal(new[] { "Topping2d_3018", "Topping2d_3002", "Topping2d_3001" },
            preview.twoDLayers.Where(l => l.enabled).Select(l => l.sprite2D.name).ToArray());

        Do("tap Tile_3018", "tap Tile_3001");
        Assert.Contains("MeatCount: 1 / 3", Screen());
        Assert.Contains("VeggieCount: 0 / 3", Screen());
        // Removing the first meat zeroes its own slot and does not shift 3002 down, so the slot
        // positions stay stable.
        Assert.Equal(new[] { 0, 3002, 0 }, ES2.LoadArray<int>("activeMeats"));

        // Putting 3001 back and adding 3005 completes a combo, which replaces the ticker and saves
        // combo ID 403.
        Do("tap Tile_3001", "tap Tile_3005");
        Assert.Contains("MEAT LOVER'S +10% EXTRA FUEL", Screen());
        Assert.Equal(403, ES2.Load<int>("activeComboBonus"));
        NoErrors();
    }

    [Fact]
    public void AFullCategoryOrALockedTileLeavesTheRecipeAsItIs()
    {
        // Only 3004 and 3005 are added, so 3006 stays locked for the second half of the test.
        OpenMenu(unlocked: Unlock(3004, 3005));
        // With 3001 already set, 3002 and 3004 fill the three meat slots, and the 3005 tap is
        // turned away.
        Do("tap PizzaButton", "tap Tile_3002", "tap Tile_3004", "tap Tile_3005");
        Assert.Contains("MeatCount: 3 / 3", Screen());
        Assert.Contains("InfoName: Bacon", Screen());
        Assert.Equal(new[] { 3001, 3002, 3004 }, GameManager.ActiveMeats);

        // A tap on a locked tile must change neither the info panel nor the saved meats.
        Do("tap Tile_3006");
        Assert.Contains("InfoName: Bacon", Screen());
        Assert.Equal(new[] { 3001, 3002, 3004 }, ES2.LoadArray<int>("activeMeats"));
        NoErrors();
    }

    [Fact]
    public void OneOfACategorySwapsForAnotherAndOnlyTheCrustCannotBeLeftOff()
    {
        OpenMenu(unlocked: Unlock(3061, 3031));
        // Tapping the current crust again leaves it selected, unlike the other categories, where a
        // second tap removes the item.
        Do("tap PizzaButton", "tap Tile_3063");
        Assert.Equal(3063, GameManager.ActiveCrust);

        // 3061 takes the crust's place, 3031 takes the sauce's place, and two taps on 3077 put the
        // extra on and take it off again.
        Do("tap Tile_3061", "tap Tile_3031", "tap Tile_3077", "tap Tile_3077");
        Assert.Equal(3061, ES2.Load<int>("activeCrust"));
        Assert.Equal(3031, ES2.Load<int>("activeSauce"));
        Assert.Equal(0, ES2.Load<int>("activeExtra"));
        Assert.Contains("ExtraCount: 0 / 1", Screen());

        // The crust given up is a choice again.
        Do("tap Tile_3063");
        Assert.Equal(3063, GameManager.ActiveCrust);
        NoErrors();
    }

    [Fact]
    public void BuyingUnlocksARandomToppingTakesThePriceAndStepsItUpUntilTheCashRunsOut()
    {
        // Cash of 1500 covers the 500 and 595 buys but not the third at 708.
        OpenMenu(cash: 1500);
        Do("tap PizzaButton");
        Assert.Contains("BuyIngredientLabel: BUY INGREDIENT $500", Screen());
        int lockedBefore = GameManager.LockedIngredients.Count(i => i > 0);

        // The first buy takes 500 from 1500, leaving 1000, raises the price to 595 and marks the
        // random topping as new.
        Do("tap BuyIngredientButton", "wait 0.5");
        string first = Screen();
        Assert.Contains("BuyIngredientLabel: BUY INGREDIENT $595", first);
        Assert.Contains("BuilderCash: $1000", first);
        int bought = GameManager.NewUnlockIngredients.Single(i => i > 0);
        Assert.Contains("New_" + bought + ": NEW!", first);
        Assert.Contains(bought, ES2.LoadArray<int>("ingredientUnlock"));
        Assert.Equal(595, ES2.Load<int>("ingredientCost"));

        // Of these three buys only the one at 595 succeeds (1000 − 595 = 405), because 405 cannot
        // cover the next price of 708; the refresh then brings the unlock list up to date.
        Do("tap BuyIngredientButton", "tap BuyIngredientButton", "tap RefreshUnlocksButton");
        string second = Screen();
        Assert.Contains("BuyIngredientLabel: BUY INGREDIENT $708", second);
        Assert.Contains("BuilderCash: $405", second);
        // Two buys went through, so exactly two more toppings are unlocked than at the start.
        Assert.Equal(lockedBefore - 2, GameManager.LockedIngredients.Count(i => i > 0));
        Assert.Contains(Tables.Toppings.Single(t => t.toppingID == bought).toppingName + ",", second);
        Assert.Equal(405, ES2.Load<int>("cash"));
        Assert.Equal(708, ES2.Load<int>("ingredientCost"));

        Do("tap PizzaBack", "wait 0.5");
        string menu = Screen();
        // The main menu's new count shows both bought toppings.
        Assert.Contains("NewCount: 2", menu);
        Assert.Contains("MenuCash: 405", menu);
        NoErrors();
    }

    [Fact]
    public void TheBuyLabelGreyedForWantOfCashTakesItsColourBackOnceTheCashCovers()
    {
        OpenMenu(cash: 0);
        Do("tap PizzaButton");
        // The label is fetched once and checked again after the builder reopens, so it is the same
        // object that must change colour.
        UILabel label = GameObject.Find("BuyIngredientLabel").GetComponent<UILabel>();
        Assert.Equal(Color.gray, label.color);
        // After leaving the builder, this pad sequence is followed by a tap on FreeMoney, which
        // the test expects to raise cash from 0 to 1000.
        Do("tap PizzaBack", "tap PadUp", "tap PadUp", "tap PadDown", "tap PadDown", "tap PadLeft", "tap PadRight", "tap PadLeft", "tap PadRight", "tap PadB", "tap PadA");
        Do("tap FreeMoney", "tap PizzaButton");
        Assert.Equal(1000, GameManager.UserMoney);
        Assert.Equal(Color.white, label.color);
        NoErrors();
    }

    [Fact]
    public void ANewToppingIsRevealedOnItsFirstTapAndJoinsThePizza()
    {
        // Every topping except 3030 and the defaults is unlocked, so 3030 is the only locked
        // topping, and 500 cash pays exactly for one buy.
        OpenMenu(cash: 500, unlocked: Unlock(Tables.Toppings.Select(t => t.toppingID).Where(id => id != 3030 && !Defaults.Contains(id)).ToArray()));
        Do("tap PizzaButton", "tap BuyIngredientButton", "wait 0.5");
        Assert.Equal(3030, ES2.LoadArray<int>("newUnlockIngredients")[0]);
        // The last locked topping sits far down its row: the row moves to centre it, and the button goes.
        Assert.True(GameObject.Find("RowVeggie").transform.localPosition.x < -1000f);
        Assert.DoesNotContain("BuyIngredientLabel", Screen());

        // The first tap on a new topping plays a timed reveal; the waits step through the "YOU
        // GOT" text, then the name, then the normal counters.
        Do("tap Tile_3030", "wait 0.3");
        Assert.Contains("YouGot: YOU GOT", Screen());
        Do("wait 0.5");
        string reveal = Screen();
        Assert.Contains("RevealName: Sun-Dried Tomatoes!", reveal);
        Assert.DoesNotContain("VeggieCount", reveal);

        Do("wait 1");
        string after = Screen();
        Assert.DoesNotContain("RevealName", after);
        Assert.Contains("VeggieCount: 1 / 3", after);
        Assert.Contains("Name_3030: Sun-Dried Tomatoes", after);
        Assert.DoesNotContain("New_3030", after);
        // The first slot of the saved new-unlock list goes back to 0 once the topping has been
        // revealed.
        Assert.Equal(0, ES2.LoadArray<int>("newUnlockIngredients")[0]);
        NoErrors();
    }

    [Fact]
    public void ThePriceStopsAtItsCapAndIsKeptForTheNextVisit()
    {
        // 20000 cash is enough for ten buys, so the price can reach its cap.
        OpenMenu(cash: 20000);
        Do("tap PizzaButton");
        int[] prices = new int[10];
        for (int i = 0; i < 10; i++)
        {
            Do("tap BuyIngredientButton");
            prices[i] = ES2.Load<int>("ingredientCost");
        }
        // Each entry is the price after a buy. It rises from 595 to 1683 over the first seven
        // buys, then stays at 2000 from the eighth buy on.
        Assert.Equal(new[] { 595, 708, 842, 1001, 1190, 1415, 1683, 2000, 2000, 2000 }, prices);
        // The amounts paid are the starting 500 plus the first nine recorded prices, because each
        // buy costs the price in force before it: 20000 − 11934 = 8066.
        Assert.Equal(20000 - 500 - 595 - 708 - 842 - 1001 - 1190 - 1415 - 1683 - 2000 - 2000, GameManager.UserMoney);

        Do("tap PizzaBack", "tap PizzaButton");
        Assert.Contains("BuyIngredientLabel: BUY INGREDIENT $2000", Screen());
        NoErrors();
    }

    [Fact]
    public void ThePizzaNameIsTypedWithItsCountSavedAndShown()
    {
        OpenMenu();
        Do("tap PizzaButton");
        Assert.Contains("PizzaName: THE CLASSIC", Screen());

        Do("tap EditPizzaNameButton");
        UIInput input = GameObject.Find("PizzaNameInput").GetComponent<UIInput>();
        // Setting the value without submitting updates only the live count (6 of 30) and hides the
        // topping names while editing.
        input.value = "Meteor";
        Do("wait 0.1");
        Assert.Contains("PizzaNameCount: 6 / 30", Screen());
        Assert.DoesNotContain("Name_3001", Screen());

        // Submitting saves the name as typed and shows it in capitals on the label.
        Do("type PizzaNameInput Meteor Melt");
        string shown = Screen();
        Assert.Contains("PizzaName: METEOR MELT", shown);
        Assert.DoesNotContain("PizzaNameCount", shown);
        Assert.Contains("Name_3001", shown);
        Assert.Equal("Meteor Melt", ES2.Load<string>("pizzaName"));
        NoErrors();
    }

    [Fact]
    public void AnEmptyPizzaNameKeepsTheOldOneAndTheCountTurnsRedAtTheLimit()
    {
        OpenMenu();
        Do("tap PizzaButton", "tap EditPizzaNameButton");
        // A 36-character value is cut to the 30-character limit, and the count turns red at the
        // limit.
        GameObject.Find("PizzaNameInput").GetComponent<UIInput>().value = new string('x', 36);
        Do("wait 0.1");
        Assert.Contains("PizzaNameCount: 30 / 30", Screen());
        Assert.Equal(Color.red, GameObject.Find("PizzaNameCount").GetComponent<UILabel>().color);

        // Submitting an empty name keeps the previous one.
        Do("type PizzaNameInput");
        Assert.Contains("PizzaName: THE CLASSIC", Screen());
        Assert.Equal("The Classic", GameManager.PizzaName);
        NoErrors();
    }

    [Fact]
    public void ThePizzeriaSignSavesTheTypedNameAndANewMotto()
    {
        OpenMenu();
        Do("tap PizzeriaButton", "wait 0.5");
        string open = Screen();
        Assert.DoesNotContain("PizzaButtonLabel", open);
        Assert.Contains("ShopName: GENERICO'S", open);
        string motto = GameManager.ShopTagline;
        Assert.Contains("ShopMotto: \"" + motto.ToUpper() + "\"", open);

        // The 33-character name is cut to 25 characters ("LUIGIS LAUNCHPAD PIZZA EM") and saved in
        // capitals; the trailing "\n" proves nothing follows on the label line.
        Do("type ShopNameInput Luigis Launchpad Pizza Emporium", "wait 0.1");
        Assert.Contains("ShopName: LUIGIS LAUNCHPAD PIZZA EM\n", Screen());
        Assert.Equal("LUIGIS LAUNCHPAD PIZZA EM", ES2.Load<string>("shopName"));

        // Editing again replaces the saved name, and the new-motto button must save a motto
        // different from the first one.
        Do("tap ShopNameEdit", "type ShopNameInput Orbit Oven", "tap NewMottoButton", "wait 0.1");
        Assert.Equal("ORBIT OVEN", ES2.Load<string>("shopName"));
        Assert.NotEqual(motto, ES2.Load<string>("shopTagline"));
        Assert.Contains("ShopMotto: \"" + ES2.Load<string>("shopTagline").ToUpper() + "\"", Screen());

        Do("tap ShopConfirmButton", "wait 0.5");
        string closed = Screen();
        Assert.DoesNotContain("ShopName:", closed);
        Assert.Contains("PizzaButtonLabel: BUILD PIZZA", closed);
        NoErrors();
    }

    [Fact]
    public void ThePizzaBoxOffersADefaultNameRefusesBadOnesAndSavesAGoodOne()
    {
        OpenMenu();
        Do("tap PizzaBoxButton", "wait 0.1");
        // The offered name and tagline must come from the handler's own lists.
        var handler = GameObject.Find("ShopBoxField").GetComponent<PizzariaNameHandler>();
        string offered = GameObject.Find("ShopBoxName").GetComponent<UILabel>().text;
        Assert.Contains(offered, handler.defaultShopNames);
        Assert.Contains(GameObject.Find("ShopBoxTagline").GetComponent<UILabel>().text, handler.tagLineList);

        Do("type ShopBoxField AB", "wait 0.1");
        Assert.Contains("ShopBoxTooShort: AT LEAST 3 CHARACTERS", Screen());
        // Do returns its error text, which proves the submit button is hidden while the name is
        // too short.
        Assert.Contains("no active object named ShopBoxSubmit", Do("tap ShopBoxSubmit"));
        // "!!!" passes the length check but fails the letters-or-numbers check, and the too-short
        // message must clear.
        Do("type ShopBoxField !!!", "wait 0.1");
        Assert.Contains("ShopBoxNoLetters: USE SOME LETTERS OR NUMBERS", Screen());
        Assert.DoesNotContain("ShopBoxTooShort", Screen());
        // An empty name falls back to the one offered.
        Do("type ShopBoxField", "wait 0.1");
        Assert.Contains("ShopBoxName: " + offered + "\n", Screen());
        Assert.Contains("ShopBoxOK: LOOKS DELICIOUS!", Screen());

        // The 33-character name is cut to 25 characters and, unlike the sign, keeps its case when
        // saved.
        Do("type ShopBoxField Orbit Slice Intergalactic Express", "wait 0.1");
        Assert.Contains("ShopBoxOK: LOOKS DELICIOUS!", Screen());
        Do("tap ShopBoxSubmit", "wait 0.1");
        Assert.DoesNotContain("ShopBoxName", Screen());
        Assert.Equal("Orbit Slice Intergalactic", ES2.Load<string>("shopName"));
        Assert.Contains(ES2.Load<string>("shopTagline"), handler.tagLineList);
        NoErrors();
    }
}
