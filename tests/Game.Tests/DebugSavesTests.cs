/*
 * Scenario tests that drive the game through text commands passed to Do (taps, typing, waits,
 * show) and then check the screen text, the live components, and the values stored through ES2 and
 * PlayerPrefs. In scene 1 the debug menu is reached by tapping Title and then DebugButton. In
 * scene 0 the debug panel appears only after the pad code. The progress tests act in one session,
 * call Restart, and check that the saved state shows again on the next start. FollowerOn and
 * FlyToGameOver bundle the longer step sequences that several tests share.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The debug tools of both scenes, the controller pad's code, and the progress kept across runs.</summary>
public class DebugSavesTests : GameTest
{
    /// <summary>
    /// The full pad sequence, ending B then A. The controller pad test shows that only this exact
    /// order opens the debug panel.
    /// </summary>
    static readonly string[] Code = { "Up", "Up", "Down", "Down", "Left", "Right", "Left", "Right", "B", "A" };

    /// <summary>
    /// Each button name becomes one tap command, so "Up" turns into "tap PadUp", and all of them go
    /// to Do in a single call.
    /// </summary>
    void EnterCode(params string[] buttons) => Do(buttons.Select(b => "tap Pad" + b).ToArray());

    /// <summary>
    /// Looked up again at every access, so after a scene reload it gives the new ship rather than
    /// the one found earlier.
    /// </summary>
    static Starship Ship => GameObject.Find("Starship").GetComponent<Starship>();

    /// <summary>The app ends (quit, or killed with nothing flushed) and starts again on the same data folder: a fresh process, the menu opened.</summary>
    void Restart(bool quit = true, int scene = 0)
    {
        // With quit false, Host.Quit is skipped, so the next start sees only what was stored
        // before that point, such as what the "pause" step saved in the background test.
        if (quit) Host.Quit();
        Fresh();
        Open(scene);
        Do("wait 1");
    }

    [Fact]
    public void FlightDebugMenuAppliesTheTypedTuningAndShieldsOnceTheSpeedIsANumber()
    {
        Open(1);
        Do("wait 1", "tap Title", "wait 1", "tap DebugButton", "wait 1");
        string menu = Screen();
        // The defaults show before anything is typed, and no speed error is shown yet.
        Assert.Contains("VertSpeedEntryValue: 400", menu);
        Assert.Contains("TiltFactorEntryValue: 450", menu);
        Assert.Contains("FPSLabel: FPS: 60.00", menu);
        Assert.DoesNotContain("SpeedError", menu);

        // The error appears only once the entry is tapped after a non-number is typed. Typing a
        // number and tapping again clears it.
        Do("type VertSpeedEntry fast", "tap VertSpeedEntry");
        Assert.Contains("SpeedError: NOT A NUMBER", Screen());
        Do("type VertSpeedEntry 520", "tap VertSpeedEntry");
        Assert.DoesNotContain("SpeedError", Screen());

        // The minus button starts disabled. The taps below take shields 0 to 1 to 2 and back to 1,
        // so the confirmed amount is 1, and it is also saved as shieldSlot.
        Assert.Contains("DisabledButtonTemplate", Do("show ShieldMinus"));
        Do("type RotateSpeedEntry 8", "type TiltFactorEntry 600", "type KernelWidthEntry 0.5",
            "tap ShieldPlus", "tap ShieldPlus", "tap ShieldMinus", "tap DebugConfirm");
        Assert.Equal(1, Ship.shieldAmount);
        Assert.Equal(1, ES2.Load<int>("shieldSlot"));
        Assert.Equal(8f, Ship.rotateSpeed);
        Assert.Equal(600f, Ship.GetComponent<TiltControl>().tiltFactor);
        Assert.Equal(0.5f, Ship.GetComponent<TiltControl>().LowPassKernelWidthInSeconds);

        // A second after confirming, the menu has closed and the button shows its DEBUG label
        // again.
        Do("wait 1");
        string after = Screen();
        Assert.DoesNotContain("DebugMenuTitle", after);
        Assert.Contains("DebugButtonLabel: DEBUG", after);
        Do("tap LiftoffButton");
        // The shield amount chosen in the menu becomes the ship's current shields at liftoff.
        Assert.Equal(1, Ship.CurrentShields);
        NoErrors();
    }

    [Fact]
    public void MenuDebugPanelGivesMoneyAndUnlocksThenLocksTheIngredients()
    {
        Open(0);
        Do("wait 1");
        EnterCode(Code);
        Assert.Contains("UnlockAllLabel: Unlock All  Ingredients", Screen());
        // After two taps the saved cash must be 2000, and the builder later shows the same amount.
        Do("tap FreeMoney", "tap FreeMoney");
        Assert.Equal(2000, ES2.Load<int>("cash"));

        // The panel stays over the screens; the builder's list of unlocks shows what it did.
        Do("tap UnlockAllButton", "tap PizzaButton", "tap RefreshUnlocksButton");
        string all = Screen();
        Assert.Contains("UnlockAllLabel: Lock All  Ingredients", all);
        Assert.Contains("Space Ice Cream, ", all);
        Assert.Contains("BuilderCash: $2000", all);
        // With everything unlocked, no zero remains in the saved unlock array.
        Assert.DoesNotContain(0, ES2.LoadArray<int>("ingredientUnlock"));

        // Locked again: the six defaults and ten at random, as on a first start.
        Do("tap UnlockAllButton", "tap RefreshUnlocksButton");
        Assert.Contains("UnlockAllLabel: Unlock All  Ingredients", Screen());
        // Each name on the BuilderUnlocks line ends with ", ", so splitting gives one piece more
        // than there are names, hence the minus one. The 16 is the six defaults plus the ten
        // random ones.
        Assert.Equal(16, Screen().Split('\n').First(l => l.StartsWith("BuilderUnlocks:")).Split(", ").Length - 1);
        Assert.Equal(16, ES2.LoadArray<int>("ingredientUnlock").Count(i => i > 0));
        NoErrors();
    }

    [Fact]
    public void ControllerPadSwapsItsSpritesAndOnlyTheFullCodeRevealsTheDebugPanel()
    {
        Open(0);
        Do("wait 1");
        // Pressing enables the pressed sprite and hides the idle one, and releasing swaps them
        // back.
        UICamera.Press(Host.Find("PadUp"), true);
        Assert.True(Host.Find("PadUpPressed").GetComponent<UISprite>().enabled);
        Assert.False(Host.Find("PadUpIdle").GetComponent<UISprite>().enabled);
        UICamera.Press(Host.Find("PadUp"), false);
        Assert.False(Host.Find("PadUpPressed").GetComponent<UISprite>().enabled);
        Assert.True(Host.Find("PadUpIdle").GetComponent<UISprite>().enabled);

        // B and A swapped: the panel stays hidden; the code typed again right after still works.
        EnterCode("Up", "Down", "Down", "Left", "Right", "Left", "Right", "A", "B");
        Assert.Contains("DebugPanel: inactive", Do("show DebugPanel"));
        EnterCode(Code);
        Assert.Contains("DebugTitle: DEBUG", Screen());
        NoErrors();
    }

    [Fact]
    public void DebugButtonTurnsOnTheReadoutsAndTheTestObjects()
    {
        Open(1);
        Do("wait 1", "tap Title", "wait 1", "tap DebugButton", "tap DebugConfirm", "wait 1");
        // Compared to one decimal place: TestUp at y 201, and TestReposition at the exact midpoint
        // on x.
        Assert.Equal(201f, Host.Find("TestUp").transform.position.y, 1);
        Assert.Equal(GameManager.ExactMidPoint, Host.Find("TestReposition").transform.position.x, 1);
        // Turned once, at its start, to point its up axis at the ship standing level with it to its left.
        Assert.Equal(90f, Host.Find("TestLookat").transform.eulerAngles.z, 1);
        float followerY = Host.Find("TestFollower").transform.position.y;

        // Two seconds after liftoff the follower must have climbed more than 100 units above where
        // it stood on the pad.
        Do("tap LiftoffButton", "wait 2");
        Assert.True(Host.Find("TestFollower").transform.position.y > followerY + 100f);
        Assert.Contains("FPSLabel: FPS: 60.00", Screen());
        // A hit of 10 heat from a rock; a tenth of a second later the readout must name the
        // immunity kind.
        Ship.HitShip(10f, 0f, false, "Rock", false, 0);
        Do("wait 0.1");
        Assert.Contains("ImmunityLabel: FrameImmune", Screen());
        NoErrors();
    }

    [Fact]
    public void TheTestFollowerClimbsAtTheShipsPaceAlongAStraightPathAndRunsOnAlongALevelOne()
    {
        // The path climbs from (150, 0) to (750, 1200). Over the next half second the follower's
        // rise must stay within 1 unit of the ship's rise.
        Transform follower = FollowerOn(new Vector3(150f, 0f), new Vector3(750f, 1200f));
        float y = follower.position.y, shipY = Ship.transform.position.y;
        Do("wait 0.5");
        Assert.InRange(follower.position.y - y, Ship.transform.position.y - shipY - 1f, Ship.transform.position.y - shipY + 1f);

        // On the level path, the follower must lie strictly between the two ends on x and stay at
        // pad height.
        Fresh();
        follower = FollowerOn(new Vector3(150f, 0f), new Vector3(750f, 0f));
        Assert.InRange(follower.position.x, 151f, 749f);
        Assert.Equal(FlightScene.PadHeight, follower.position.y, 1);
        NoErrors();
    }

    /// <summary>The flight's test follower on a path through the given points, half a second after liftoff.</summary>
    Transform FollowerOn(params Vector3[] points)
    {
        Open(1);
        // The control points are set right after opening, before any wait or tap of the scene.
        Host.FindAny("TestSpline").GetComponent<BezierSplineComponent>().SetControlPoints(points);
        Do("wait 1", "tap Title", "wait 1", "tap DebugButton", "tap DebugConfirm", "wait 1", "tap LiftoffButton", "wait 0.5");
        return Host.Find("TestFollower").transform;
    }

    [Fact]
    public void ReloadComesThreeSecondsAfterItsTapAndTheDirectLoadOpensTheMenu()
    {
        Open(1);
        // At 2.5 seconds the reload has not happened yet: the menu still shows, and the ship found
        // here is the old one.
        Do("wait 1", "tap Title", "wait 1", "tap DebugButton", "tap ReloadButton", "wait 2.5");
        GameObject ship = Host.Find("Starship");
        Assert.Contains("DebugMenuTitle", Screen());
        // One more second passes the three-second mark, so a different Starship object now exists.
        Do("wait 1");
        Assert.NotEqual(ship, Host.Find("Starship"));
        Assert.Contains("LiftoffLabel: LIFTOFF", Screen());

        Do("tap DebugButton", "tap LoadMenuButton", "wait 1");
        // LoadMenuButton goes straight to level 0 and its launch screen.
        Assert.Equal(0, Application.loadedLevel);
        Assert.Contains("LaunchLabel: LAUNCH", Screen());
        NoErrors();
    }

    [Fact]
    public void ProgressSurvivesQuitAndShowsAgainOnTheNextStart()
    {
        Open(0);
        Do("wait 1");
        // The pizza tip and the scrap tip seen, as their OK buttons (events 7001, 7004) mark them.
        PlayerPrefs.SetInt("PizzaTutorial", 1);
        PlayerPrefs.SetInt("ScrapTutorial", 1);
        GameManager.GainMoney(6000, true);
        Do("tap PizzaButton", "tap BuyIngredientButton", "wait 0.5", "tap Tile_3002",
            "tap EditPizzaNameButton", "type PizzaNameInput The Nebula", "tap PizzaBack", "wait 0.5");
        // The single ingredient just bought, kept so that its NEW! tag and its name can be checked
        // after the restart.
        int bought = GameManager.NewUnlockIngredients.Single(i => i > 0);
        Do("tap PizzeriaButton", "wait 0.5", "type ShopNameInput Luigis Orbit", "tap NewMottoButton", "tap ShopConfirmButton", "wait 0.5");
        // Kept so it can be compared, upper-cased, with the motto shown after the restart.
        string motto = GameManager.ShopTagline;
        Do("tap UpgradesButton", "tap ShieldsSlot", "wait 1", "tap ShieldsBuy", "tap PassiveASlot", "tap BarrelRollA", "tap PassiveABuy", "tap UpgradesBack");
        Do("tap StoreButton");
        // The store item is given directly; after the restart it must show as purchased.
        Soomla.Store.SoomlaStore.TestGive("SCI_PITS_IAP_001");
        // As the level does on reaching sector two.
        GameManager.SectorReached = 1;
        Do("tap StoreBack", "tap ShareButton");
        Assert.Contains("MenuShop: LUIGIS ORBIT", TapUntilShown("MenuShop"));

        Restart();
        Do("tap ShareButton");
        string card = Screen();
        Assert.Contains("MenuShop: LUIGIS ORBIT", card);
        Assert.Contains("MenuPizza: The Nebula", card);
        Assert.Contains("Pepperoni, italian sausage and mozzarella", card);

        Do("tap ShareBack", "wait 0.5");
        string menu = Screen();
        Assert.Contains("MenuCash: 2500", menu);
        Assert.Contains("NewCount: 1", menu);
        Do("tap PizzeriaButton", "wait 0.5");
        Assert.Contains("ShopName: LUIGIS ORBIT", Screen());
        Assert.Contains("ShopMotto: \"" + motto.ToUpper() + "\"", Screen());
        Do("tap ShopConfirmButton", "wait 0.5", "tap PizzaButton", "tap RefreshUnlocksButton");
        string builder = Screen();
        Assert.Contains("PizzaName: THE NEBULA", builder);
        Assert.Contains("MeatCount: 2 / 3", builder);
        Assert.Contains("BuyIngredientLabel: BUY INGREDIENT $595", builder);
        Assert.Contains("New_" + bought + ": NEW!", builder);
        Assert.Contains(Tables.Toppings.Single(t => t.toppingID == bought).toppingName + ", ", builder);

        Do("tap PizzaBack", "tap StoreButton");
        Assert.Contains("DoublerBought: PURCHASED", Screen());
        Do("tap StoreBack", "tap UpgradesButton");
        Assert.Contains("UpgradesCash: $2500", Screen());
        Assert.Contains("Icon_9010", Do("show ShieldsFitted"));
        Assert.Contains("Icon_9017", Do("show PassiveAFitted"));
        Do("tap WarpSlot", "wait 1", "tap Warp1");
        Assert.Contains("Warp1AvailablePick: > FOR SALE", Screen());
        Assert.True(GameManager.HasCheckedScrap);
        Assert.Equal(1, PlayerPrefs.GetInt("PizzaTutorial"));
        NoErrors();
    }

    /// <summary>Off the pad, then hits until the heat is gone and the game-over screen has counted up.</summary>
    string FlyToGameOver(int cashEarned)
    {
        Do("tap Title", "wait 1", "tap LiftoffButton", "wait 1");
        // The cash earned in this run is the amount the game-over screen compares with the best
        // run.
        GameManager.GainMoney(cashEarned);
        // At most ten hits. Each hit takes the whole current heat and is followed by 1.1 seconds
        // of waiting, and the loop stops as soon as the state is gameOver.
        for (int i = 0; i < 10 && GameManager.GameState != GameManager.GAMESTATES.gameOver; i++)
        {
            Ship.HitShip(Ship.CurrentHeat, 0f, false, "Asteroid", false, 0);
            Do("wait 1.1");
        }
        Do("wait 4");
        return Screen();
    }

    [Fact]
    public void TheBestRunIsKeptForTheGameOverScreenOfTheNextStart()
    {
        Open(1);
        Do("wait 1");
        Assert.Contains("HighScore: NEW BEST RUN!", FlyToGameOver(700));

        Restart(scene: 1);
        // The first run set 700 as the best. This run earns only 300, so the next game-over screen
        // must still show the kept 700.
        Assert.Contains("HighScore: BEST RUN: $700", FlyToGameOver(300));
        NoErrors();
    }

    [Fact]
    public void GoingToTheBackgroundSavesTheTipsSeenThatAKillWouldLose()
    {
        Open(0);
        Do("wait 1");
        PlayerPrefs.SetInt("ShieldTutorial", 1);
        // The app goes to the background, and then the process ends without a quit. The tip flag
        // must still be read back as 1.
        Do("pause");
        Restart(quit: false);
        Assert.Equal(1, PlayerPrefs.GetInt("ShieldTutorial"));
        NoErrors();
    }
}
