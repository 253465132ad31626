/*
 * Runs the flight tutorial through its tilt, dodge, delivery, throw, energy and heat lessons, then
 * the menu tutorial and the one-time tips, reading progress from the screen and from
 * GameManager.TutorialManagerRef. TiltLesson is shared setup that carries a fresh start up to the
 * dodging lesson. Orders counts the open customer orders from the screen text. PlayerPrefs flags
 * and ES2's "levelToLoad" record which tips have been seen and which scene comes next.
 */
using System.IO;
using System.Linq;
using PathologicalGames;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The flight tutorial, the menu tutorial and the one-time tips.</summary>
public class TutorialTests : GameTest
{
    static TutorialManager Tutorial => GameManager.TutorialManagerRef;

    /// <summary>Customers' orders still open on the screen.</summary>
    int Orders() => Screen().Split('\n').Count(l => l.EndsWith(": 0 / 1"));

    /// <summary>The flight tutorial from a fresh start: off the pad, then both hover zones held until the dodging lesson shows.</summary>
    void TiltLesson()
    {
        // With no arguments, Program.FirstScene gives the scene a fresh start opens, which is the
        // flight tutorial here.
        Open(Program.FirstScene(new string[0]));
        Do("wait 1", "tap Title", "tap LiftoffButton", "wait 4");
        Assert.Contains("TiltLessonText: TILT YOUR PHONE TO STEER. HOLD THE SHIP IN EACH ZONE.", Screen());
        // Tilting left, then right, for five seconds each holds the ship in both hover zones, and
        // every phase-one check must then be lit.
        Do("tilt -0.25", "wait 5", "tilt 0.25", "wait 5");
        Assert.True(Tutorial.phase1checks.All(c => c.enabled));
        Assert.True(WaitUntil(() => Screen().Contains("DodgeLessonText"), 4f));
        Assert.DoesNotContain("TiltLessonText", Screen());
    }

    [Fact]
    public void FlightTutorialTeachesTiltDodgingAndDeliveringThenItsGameOverOpensTheMenuTutorial()
    {
        TiltLesson();
        Do("tilt -0.25");
        Assert.True(WaitUntil(() => Screen().Contains("DeliveryLessonText: DELIVERY LANE AHEAD!"), 14f));
        // Heat still at 1000 shows that the ship was not hit on the way to the delivery lane.
        Assert.Equal(1000f, GameManager.StarShip.CurrentHeat);

        // Stopped beside the house: a throw goes on, then the energy is shown until its OK.
        Assert.True(WaitUntil(() => Screen().Contains("ThrowLessonText: TAP THE BUTTON TO THROW A PIZZA TO THE CUSTOMER."), 6f));
        Assert.Equal(2, Orders());
        float stopped = GameManager.StarShipHeight;
        Do("wait 1");
        // The height stays the same across a second, so the ship is stopped beside the house.
        Assert.Equal(stopped, GameManager.StarShipHeight);
        Do("tap FlightActionButton", "wait 1");
        Assert.Contains("EnergyLessonText: EVERY PIZZA USES ENERGY. THE BAR REFILLS AS YOU FLY.", Screen());
        Assert.Equal(1, Orders());
        Assert.Contains("MoneyLabel: +$", Screen());
        Assert.True(Tutorial.phase3EnergyFlash.enabled && Tutorial.phase3EnergyFlash.fillAmount < 1f);
        // After the energy OK, a slight tilt and a wait line up the second throw, which fills the
        // last order.
        Do("tap EnergyOK", "tilt 0.1", "wait 1.8", "tap FlightActionButton", "wait 3");
        Assert.Equal(0, Orders());
        Assert.Contains("HeatLessonText: NICE FLYING!", Screen());

        Do("tap HeatOK");
        Assert.True(WaitUntil(() => GameManager.GameState == GameManager.GAMESTATES.gameOver, 8f));
        Do("wait 3");
        string over = Screen();
        Assert.Contains("YOUR HOUR HAS COME AT LAST, GRASSHOPPER. TAP THE BUTTON BELOW TO LAUNCH THE MENU AND ACCEPT YOUR DESTINY.", over);
        Assert.Contains("HighScore: $$$$$$$$$", over);
        Assert.Contains("MenuTutorialLabel: LAUNCH MENU", over);
        Assert.True(Object.FindObjectOfType<GameOverConsoleText>().Complete);
        Assert.DoesNotContain("RESTART", over);
        // The game over saves scene 4 as the next level, and the menu-tutorial button then opens
        // it.
        Assert.Equal(4, ES2.Load<int>("levelToLoad"));
        Assert.Equal(0, GameManager.HighScore);
        Assert.True(GameManager.UserMoney > 200);

        NoErrors();
        Do("tap MenuTutorialButton", "wait 3");
        Assert.Equal(4, Application.loadedLevel);
        Assert.Contains("BuyPizzeriaButtonLabel: BUY IT", Screen());
        NoErrors();
    }

    [Fact]
    public void ForASecondAfterTheThrowLessonShowsItsBlockCatchesTheThrow()
    {
        TiltLesson();
        Do("tilt -0.25");
        Assert.True(WaitUntil(() => Screen().Contains("ThrowLessonText"), 20f));
        // A throw 0.2 seconds after the lesson appears is caught by the block and fills no order,
        // while a throw a second later counts.
        Do("wait 0.2", "tap FlightActionButton", "wait 1");
        Assert.Equal(2, Orders());
        Assert.DoesNotContain("EnergyLessonText", Screen());
        Do("tap FlightActionButton", "wait 1");
        Assert.Equal(1, Orders());
    }

    [Fact]
    public void MenuTutorialSellsThePizzeriaWalksToTheUpgradesAndGivesTheMenuBack()
    {
        Open(4);
        Do("wait 1");
        // 100025 cash covers the 100000 pizzeria and leaves exactly 25.
        Assert.Equal(100025, GameManager.UserMoney);
        string start = Screen();
        Assert.Contains("BuyPizzeriaPanelText: A PIZZERIA OF YOUR OWN IS FOR SALE: $100,000.", start);
        Assert.DoesNotContain("UpgradesLabel", start);

        // Taps beside the highlighted control do nothing.
        Do("tap LaunchButton", "tap OptionsGear", "wait 1");
        Assert.Equal(4, Application.loadedLevel);
        Assert.Equal(start, Screen());

        Do("tap BuyPizzeriaButton", "wait 1", "type ShopNameInput Pie Oneer", "tap ShopConfirmButton", "wait 1");
        Assert.Equal(25, GameManager.UserMoney);
        Assert.Equal("PIE ONEER", ES2.Load<string>("shopName"));
        Assert.Contains("GoToUpgradesHintText: NOW FIT OUT YOUR SHIP: TAP UPGRADES.", Screen());
        // Leaving for the store or the builder does not clear the upgrades hint.
        Do("tap StoreButton", "tap PizzaButton");
        Assert.Contains("GoToUpgradesHintText", Screen());

        Do("tap UpgradesButton", "wait 1");
        Assert.Contains("UpgradeTipSlotText: EACH SLOT HOLDS ONE KIND OF UPGRADE. TAP SHIELDS.", Screen());
        // A tap on a slot other than shields, followed by going back, still leaves the slot tip
        // waiting for shields.
        Do("tap FuelSlot", "tap UpgradesBack", "wait 1");
        Assert.Contains("UpgradeTipSlotText", Screen());
        Do("tap ShieldsSlot", "wait 1");
        Assert.Contains("UpgradeTipChoiceText", Screen());
        Assert.DoesNotContain("UpgradeTipSlotText", Screen());
        Do("tap Shield1", "wait 1");
        Assert.Contains("ShieldsTooDearLabel: NOT ENOUGH CASH", Screen());
        Assert.Contains("UpgradeTipCashText: UPGRADES COST CASH.", Screen());
        // "levelToLoad" is written only when the cash tip's OK is tapped, and it then sends the
        // next launch to scene 1.
        Assert.False(ES2.Exists("levelToLoad"));

        Do("tap UpgradeTipOK", "wait 1");
        Assert.Equal(1, ES2.Load<int>("levelToLoad"));
        Assert.DoesNotContain("UpgradeTip", Screen());
        Do("tap UpgradesBack", "wait 1", "tap StoreButton", "wait 1");
        Assert.Contains("StoreTitle: STORE", Screen());
        Do("tap StoreBack", "wait 1", "tap LaunchButton", "wait 5");
        Assert.Equal(1, Application.loadedLevel);
        NoErrors();
    }

    [Fact]
    public void PizzaTipShowsItsTwoPagesTheFirstTimeTheBuilderOpensOnly()
    {
        Open(0);
        Do("wait 1", "tap PizzaButton", "wait 0.5");
        Assert.Contains("PizzaTipText: THIS IS YOUR PIZZA.", Screen());
        // While the tip is showing, the tiles are hidden, so Do reports that no active object has
        // that name.
        Assert.Contains("no active object named Tile_3002", Do("tap Tile_3002"));

        Do("tap PizzaTipNext", "wait 0.5");
        Assert.Contains("PizzaTipTwoText: TAP A TOPPING TO PUT IT ON", Screen());
        Do("tap PizzaTipOK", "wait 1");
        Assert.DoesNotContain("PizzaTip", Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("PizzaTutorial"));
        Assert.Equal(0.2509804f, Tutorial.overlayRef.alpha);
        Assert.DoesNotContain("no active object", Do("tap Tile_3002"));

        Do("tap PizzaBack", "wait 1", "tap PizzaButton", "wait 1");
        Assert.DoesNotContain("PizzaTip", Screen());
        NoErrors();
    }

    [Fact]
    public void AbilityTipHoldsTheRunAtTheFirstUseUntilItsOK()
    {
        // The ability is chosen before the flight scene opens so that the action button uses it.
        GameManager.ActiveStarshipAbility = FlightScene.BlasterAbility;
        Open(1);
        Do("wait 1", "tap Title", "tap LiftoffButton", "wait 3", "hold FlightActionButton 0.3");
        Assert.Contains("AbilityTipText: YOUR SHIP'S ABILITY RUNS WHILE YOU HOLD THE BUTTON. IT BURNS FUEL.", Screen());
        float held = GameManager.StarShipHeight;
        Do("wait 2");
        // A frozen height together with the flyingPause state shows that the tip holds the run.
        Assert.Equal(held, GameManager.StarShipHeight);
        Assert.Equal(GameManager.GAMESTATES.flyingPause, GameManager.GameState);

        Do("tap AbilityTipOK", "wait 1");
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);
        Assert.True(GameManager.StarShipHeight > held + 300f);
        Assert.Equal(1, PlayerPrefs.GetInt("AbilityTutorial"));
        // With the flag saved, a second hold runs the ability without the tip.
        Do("hold FlightActionButton 0.3", "wait 1");
        Assert.DoesNotContain("AbilityTip", Screen());
        NoErrors();
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void AHitDuringTheDodgingLessonCrossesItAndStartsTheCountOver()
    {
        TiltLesson();
        // Tilt 0 keeps the ship centred and lets it be hit, which crosses the lesson, costs heat
        // and drops the first bar back under 0.2.
        Do("tilt 0");
        Assert.True(WaitUntil(() => Tutorial.phase2Ex.enabled, 6f));
        Assert.True(GameManager.StarShip.CurrentHeat < 1000f);
        Assert.True(Tutorial.phase2Bars[0].fillAmount < 0.2f);
        Do("tilt -0.25", "wait 8");
        // Eight seconds of dodging after the hit still leaves phase 2, because the count starts
        // over.
        Assert.Equal(2, Tutorial.Phase);
        Assert.Contains("DodgeLessonText", Screen());
        NoErrors();
    }

    [Fact]
    public void FlightTipsShowOnceEachNeverInTheTutorialAndTheScrapTipWaitsForTheAbilityTip()
    {
        // Scene 3 must not start tutorial 6002 or show the shield tutorial object.
        Open(3);
        Do("wait 1");
        Assert.False(Tutorial.CheckTutorialState(6002));
        Assert.False(Tutorial.shieldTutorialObject.activeSelf);

        Open(1);
        Do("wait 1", "tap Title", "tap LiftoffButton", "wait 3");
        Transform scrap = PoolManager.Pools["Helpers"].prefabs.First(t => t.name == "LeftoverHeat");
        // Scrap spawned before the ability tip has been seen must not show its own tip.
        PoolManager.Pools["Helpers"].Spawn(scrap, GameManager.StarShip.transform.position + new Vector3(150f, 300f, 0f), Quaternion.identity);
        Do("wait 0.2");
        Assert.DoesNotContain("ScrapTip", Screen());

        // Marking the ability tip as seen lets the next scrap show the scrap tip.
        PlayerPrefs.SetInt("AbilityTutorial", 1);
        PoolManager.Pools["Helpers"].Spawn(scrap, GameManager.StarShip.transform.position + new Vector3(-150f, 300f, 0f), Quaternion.identity);
        Do("wait 0.2");
        Assert.Contains("ScrapTipText: SCRAP!", Screen());
        Assert.True(GameManager.HasCheckedScrap);
        Do("tap ScrapTipOK", "wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("ScrapTutorial"));
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);

        // Closing the scrap tip starts tutorial 6006, and its OK closes it and puts the time scale
        // back to 1.
        Assert.True(Tutorial.CheckTutorialState(6006));
        Do("tap EMRTipOK", "wait 0.5");
        Assert.False(Tutorial.CheckTutorialState(6006));
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }
}
