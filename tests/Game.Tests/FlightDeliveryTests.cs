/*
 * Tests delivery lanes, their money and the screens after the run. LiftOff loads the flight, gives
 * every sector one calm-sky chunk, sets deliveries to a fixed 3 s and removes the standstill mine
 * before lifting off. NextLane steps until the ship is in a delivery lane of the wanted name, and
 * Serve and ServeAll tilt and tap to throw pizzas at its customers. Money is checked twice: first
 * on the HUD pop-up, then a few seconds later in GameManager.UserMoney and the ES2 "cash" save
 * once it is banked. RunOutOfHeat brings the game-over screens; tests that preload saves call
 * ES2.Save before LiftOff.
 */
using System.Linq;
using PathologicalGames;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Deliveries and their cash, the game-over screen, the next run from the pad and the way back to the menu.</summary>
public class FlightDeliveryTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so TipsSeen runs before each one.
    /// </summary>
    public FlightDeliveryTests() => TipsSeen();

    static Starship Ship => GameManager.StarShip;

    /// <summary>
    /// The first load of the flight on the test's own level: open sky only (nothing to dodge) and a delivery
    /// lane as soon as 3 s of flight have passed; the title is tapped away and the ship lifts off.
    /// </summary>
    void LiftOff()
    {
        Open(1);
        LevelManager level = GameManager.LevelManagerRef;
        // One chunk prefab built at the shared scene height is given to every sector, so the ship
        // meets nothing but this sky and the lanes.
        Chunk sky = FlightScene.ChunkPrefab("CalmSky", CommonScene.Height);
        foreach (LevelManager.SECTOR s in level.sectors)
        {
            s.chunks = new[] { new LevelManager.ChunkHandler { name = "Calm Sky", chunk = sky, rate = 1, label = "calm" } };
            s.labels = new[] { new LevelManager.LabelHandler { label = "calm" } };
            // Equal bounds leave no random spread in the time between deliveries.
            s.minTimeBetweenDeliveries = s.maxTimeBetweenDeliveries = 3f;
        }
        // An empty list, so a ship holding still while lining up a throw draws no mine.
        level.standstillEnemies = new Transform[0];
        Do("wait 1", "tap Title", "tap LiftoffButton");
    }

    /// <summary>Flies on until the ship enters the lane of a delivery chunk of that name; the chunk.</summary>
    Transform NextLane(string name)
    {
        // Bounded at 1800 steps so a lane that never comes fails with a message instead of hanging
        // the test.
        for (int frame = 0; frame < 60 * 30; frame++)
        {
            Host.Step();
            DeliveryTracker tracker = GameManager.LevelManagerRef.DeliveryTrackerRef;
            // tracker is null-checked before its parent is read; the name is matched by prefix, so
            // a chunk name with anything appended still counts, and the chunk is the tracker's
            // parent.
            if (GameManager.GameState == GameManager.GAMESTATES.flyingDelivery && tracker != null && tracker.transform.parent.name.StartsWith(name))
                return tracker.transform.parent;
        }
        throw new Xunit.Sdk.XunitException("no " + name + " lane came");
    }

    void LeaveLane()
    {
        // Steps at most 600 times while the lane lasts, then requires flyingNormal, so a run that
        // ended inside the lane fails here.
        for (int frame = 0; frame < 60 * 10 && GameManager.GameState == GameManager.GAMESTATES.flyingDelivery; frame++) Host.Step();
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);
    }

    /// <summary>What the customer waits for: a person shows its bubble, a house its order.</summary>
    static int Order(DeliveryTarget t) => t.isHumanoid ? (t.humanoidBubble.enabled ? t.orderTotal : 0) : t.orderTotal;

    /// <summary>
    /// Pizzas fly toward the far side from the ship: the player tilts to the side away from the customer,
    /// then taps once a pizza as the customer comes alongside.
    /// </summary>
    void Serve(DeliveryTarget target, int pizzas)
    {
        // A customer left of the midpoint is served by tilting right (positive tilt), so the pizza
        // flies back across toward it.
        bool left = target.transform.position.x < GameManager.ExactMidPoint;
        Do(left ? "tilt 0.2" : "tilt -0.2");
        while (Ship.YHeight + 40f < target.transform.position.y - 20f) Host.Step();
        // Checks the ship ended on the side opposite the customer before any tap.
        Assert.Equal(left, Ship.transform.position.x > GameManager.ExactMidPoint);
        // One tap per pizza, 0.03 s apart.
        for (int i = 0; i < pizzas; i++) Do("tap FlightActionButton", "wait 0.03");
    }

    /// <summary>Every order of the lane, nearest first; the number of pizzas delivered.</summary>
    int ServeAll(Transform lane)
    {
        int delivered = 0;
        // Customers with nothing to order (a person with its bubble hidden) are left out; ordering
        // by height serves them nearest first as the ship climbs.
        foreach (DeliveryTarget t in lane.GetComponentsInChildren<DeliveryTarget>().Where(t => Order(t) > 0).OrderBy(t => t.transform.position.y))
        {
            Serve(t, Order(t));
            // Counts what each order asked for; the money checks of the callers rest on every
            // throw landing.
            delivered += Order(t);
        }
        return delivered;
    }

    /// <summary>Hits until the heat is gone (each shield takes one first).</summary>
    void RunOutOfHeat()
    {
        // Each hit asks for all the remaining heat, and a shield takes one hit first; the 1.1 s
        // wait outlasts the immunity after a hit, and at most 10 hits are tried.
        for (int i = 0; i < 10 && GameManager.GameState != GameManager.GAMESTATES.gameOver; i++)
        {
            Ship.HitShip(Ship.CurrentHeat, 0f, false, "Asteroid", false, 0);
            Do("wait 1.1");
        }
        Assert.Equal(GameManager.GAMESTATES.gameOver, GameManager.GameState);
    }

    [Fact]
    public void PizzasThatHitAHouseFillItsOrderAndTheCashIsBanked()
    {
        LiftOff();
        Transform lane = NextLane("Rooftops");
        // Before any throw, the right house's panel reads 0 of 2.
        Assert.Contains("OrderRight: 0 / 2", Screen());

        Serve(lane.Find("HouseRight").GetComponent<DeliveryTarget>(), 2);
        Do("wait 0.3");
        string screen = Screen();
        // Each pizza pays 100 and the Classic's 5% delivery cash; the order panel shows the base.
        Assert.Contains("MoneyLabel: +$210", screen);
        Assert.Contains("HUDText entry: +$100", screen);
        Assert.Matches("OrderRight: (ORDER COMPLETE|DELIVERED|ENJOY YOUR PIZZA)", screen);
        Assert.StartsWith("HappyContainer: active", Do("show HappyContainer"));
        // Nothing is banked yet, so UserMoney is still 0 while the pop-up shows.
        Assert.Equal(0, GameManager.UserMoney);

        Do("wait 4");
        Assert.Contains("RunCash: $210", Screen());
        // After 4 s the 210 is banked into UserMoney and the "cash" save alike.
        Assert.Equal(210, GameManager.UserMoney);
        Assert.Equal(210, ES2.Load<int>("cash"));
        LeaveLane();
        NoErrors();
    }

    [Fact]
    public void ServingEveryOrderWithoutAMissPaysThePerfectBonus()
    {
        LiftOff();
        int pizzas = ServeAll(NextLane("Rooftops"));
        LeaveLane();
        Assert.Contains("BonusLabel: PERFECT!", Screen());
        Do("wait 4");
        // Every order served with no miss: 105 a pizza plus a bonus of 100; four pizzas would bank
        // 520.
        Assert.Equal(pizzas * 105 + 100, GameManager.UserMoney);
        NoErrors();
    }

    [Fact]
    public void APizzaThatMissesLeavesOnlyTheAllTargetsBonus()
    {
        LiftOff();
        Transform lane = NextLane("Rooftops");
        // A tap at lane entry, with no customer alongside, throws a pizza that misses.
        Do("tap FlightActionButton", "wait 1");
        int pizzas = ServeAll(lane);
        LeaveLane();
        Assert.Contains("BonusLabel: ALL TARGETS!", Screen());
        Do("wait 4");
        // With one miss the bonus drops to 50, the ALL TARGETS! one, on top of 105 a pizza.
        Assert.Equal(pizzas * 105 + 50, GameManager.UserMoney);
        NoErrors();
    }

    [Fact]
    public void APizzaThrownLeftSplatsMirrored()
    {
        LiftOff();
        Serve(NextLane("Rooftops").Find("HouseLeft").GetComponent<DeliveryTarget>(), 1);
        Transform splat = null;
        for (int i = 0; i < 60 && splat == null; i++)
        {
            Host.Step();
            // The splat is looked for among active children of the Particles pool, up to 60 steps.
            splat = PoolManager.Pools["Particles"].transform.Cast<Transform>().FirstOrDefault(t => t.name == "PizzaSplat" && t.gameObject.activeSelf);
        }
        Assert.NotNull(splat);
        // A negative x scale mirrors the splat to face left.
        Assert.True(splat.localScale.x < 0f, "the splat of a pizza flying left faces left");
        NoErrors();
    }

    [Fact]
    public void FlyingIntoACustomerCostsCash()
    {
        // Starting cash of 500 so the 10 lost to the customer shows as 490.
        ES2.Save(500, "cash");
        LiftOff();
        Transform lane = NextLane("Rooftops");
        // A full right tilt steers the ship into the right-hand customer; the loop runs until the
        // ship reaches that customer's height.
        Do("tilt 1");
        while (Ship.YHeight < lane.Find("RoofCustomers").Find("CustomerRight").position.y) Host.Step();
        string screen = Screen();
        Assert.Contains("MoneyLabel: -$10", screen);
        Assert.Contains("HUDText entry: -$10", screen);

        Do("wait 4");
        Assert.Equal(490, GameManager.UserMoney);
        Assert.Equal(490, ES2.Load<int>("cash"));
        NoErrors();
    }

    [Fact]
    public void ThePizzasDeliveryCashAndTheDoublerRaiseWhatIsBanked()
    {
        // Saved before LiftOff so the scene reads these purchases and meats as it loads.
        ES2.Save(4056, "activePurchases");
        ES2.Save(new[] { 3001, 3004, 3010 }, "activeMeats");
        LiftOff();
        Serve(NextLane("Rooftops").Find("HouseRight").GetComponent<DeliveryTarget>(), 2);
        Do("wait 0.3");
        // Ham and salami add 5% each to the Classic's 5% (the pepperoni stays on): 115 a pizza, doubled when banked.
        Assert.Contains("MoneyLabel: +$230", Screen());
        Do("wait 4");
        Assert.Equal(460, GameManager.UserMoney);
        NoErrors();
    }

    [Fact]
    public void ABlockInFrontOfACustomerTakesTwoPizzasBeforeTheThirdIsDelivered()
    {
        LiftOff();
        Transform lane = NextLane("Spacewalk");
        DeliveryTarget satellite = lane.Find("Satellite").GetComponent<DeliveryTarget>();
        Serve(satellite, 1);
        // The first pizza only cracks the block in front of the satellite, so no money is shown.
        Do("wait 0.25");
        Assert.Contains("Block_Cracked", Do("show PizzaBlock"));
        Assert.DoesNotContain("MoneyLabel", Screen());
        Do("tap FlightActionButton", "wait 0.03", "tap FlightActionButton", "wait 0.3");
        Assert.False(lane.Find("PizzaBlock").GetComponent<Renderer>().enabled);
        // The second pizza breaks the block and the third reaches the satellite for 105.
        Assert.Contains("MoneyLabel: +$105", Screen());
        NoErrors();
    }

    [Fact]
    public void WithTheChargerEachTapSpendsAShotsEnergyAndAnEmptyCannonThrowsNothing()
    {
        // Saved before LiftOff so the charger is on when the scene loads.
        ES2.Save(new[] { 9024, 0 }, "passiveAbilities");
        LiftOff();
        NextLane("Rooftops");
        // Eight taps, but with 100 energy and 25 a shot only four boxes are in flight.
        for (int i = 0; i < 8; i++) Do("tap FlightActionButton");
        // 100 energy pays for four boxes at 25 each.
        Assert.Equal(4, PoolManager.Pools["Projectiles"].transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        // The cannon is not left pressed down after the taps.
        Assert.False(GameManager.Cannon.DownState);
        NoErrors();
    }

    [Fact]
    public void ABackdropThatFadesOnDeliveryStaysFadedThroughTheLaneAndComesBackAfter()
    {
        LiftOff();
        // The first background prefab of sector 0 is changed on the prefab itself, so the copy
        // spawned below fades on delivery down to 0.3.
        Transform planet = GameManager.LevelManagerRef.sectors[0].bgObjectList[0];
        BackgroundObject fading = planet.GetComponent<BackgroundObject>();
        fading.fadeOnDelivery = true;
        fading.minAlpha = 0.3f;
        NextLane("Rooftops");
        // Spawned after the lane starts, 600 ahead of the ship, so it already appears within a
        // delivery.
        tk2dBaseSprite sprite = PoolManager.Pools["Ambient"].Spawn(planet, Ship.transform.position + new Vector3(0f, 600f, 0f), Quaternion.identity).GetComponent<tk2dBaseSprite>();
        Do("wait 1.5");
        // Still 0.3 a second later, so the alpha holds for the rest of the lane.
        Assert.Equal(0.3f, sprite.color.a);
        Do("wait 1");
        Assert.Equal(0.3f, sprite.color.a);
        LeaveLane();
        Do("wait 1.5");
        // 1.5 s after the lane ends, the backdrop is back to full alpha.
        Assert.Equal(1f, sprite.color.a);
        NoErrors();
    }

    [Fact]
    public void ZeroHeatEndsTheRunInTheGameOverScreenWhoseButtonSkipsThenReturnsToThePad()
    {
        // Saved cash of 400 is the total the game-over screen reports.
        ES2.Save(400, "cash");
        LiftOff();
        Do("wait 2");
        RunOutOfHeat();
        string screen = Screen();
        Assert.Contains("GameOverHeader: GAME OVER", screen);
        Assert.Contains("FailureLabel: MISSION FAILED", screen);
        Assert.DoesNotContain("Temperature", screen);
        // The first game-over screen shows no OK label yet; the button's first tap shows the
        // totals.
        Assert.DoesNotContain("OkLabel", screen);

        Do("tap GameOverButton");
        screen = Screen();
        Assert.Contains("OkLabel: OK", screen);
        Assert.Contains("TotalCount: $400", screen);
        Assert.Contains("RunBanked: CASH BANKED", screen);

        // The second tap leaves the game-over screen for the pad.
        Do("tap GameOverButton", "wait 1.5");
        screen = Screen();
        Assert.DoesNotContain("GAME OVER", screen);
        Assert.Contains("LiftoffLabel: LIFTOFF", screen);
        Assert.Equal(GameManager.GAMESTATES.onGround, GameManager.GameState);
        // Back on the pad, the ship sits at pad height with its starting heat, and the ground
        // chunk is back at the origin.
        Assert.Equal(FlightScene.PadHeight, Ship.transform.position.y);
        Assert.Equal(Ship.startingHeat, Ship.CurrentHeat);
        Assert.StartsWith("GroundChunk: active at (0, 0, 0)", Do("show GroundChunk"));
        NoErrors();
    }

    [Fact]
    public void TheScreenCountsTheCashAndListsTheUpgradesTheCashAffords()
    {
        ES2.Save(2600, "cash");
        LiftOff();
        RunOutOfHeat();
        Do("wait 4");
        string screen = Screen();
        // The count of upgrades shown is worked out from the 2600 of saved cash.
        Assert.Contains("CAN AFFORD 6 UPGRADES!", screen);
        Assert.Contains("TotalCount: $2600", screen);
        Assert.Contains("OkLabel: OK", screen);
        NoErrors();
    }

    [Fact]
    public void TheRestartButtonAlsoPutsTheShipBackAndTheNextGameOverPlaysAgain()
    {
        LiftOff();
        RunOutOfHeat();
        Do("wait 1");
        // One second after the run ends, the game-over screen invites a tap.
        Assert.Contains("TapToContinue: TAP TO CONTINUE", Screen());
        Do("tap RestartButton", "wait 0.2");
        Assert.Contains("LiftoffLabel: LIFTOFF", Screen());
        Assert.DoesNotContain("GAME OVER", Screen());
        Assert.Equal(GameManager.GAMESTATES.onGround, GameManager.GameState);

        // A second run after the restart gets a fresh game-over screen: header only, no OK or
        // restart label yet.
        Do("tap LiftoffButton", "wait 2");
        RunOutOfHeat();
        string screen = Screen();
        Assert.Contains("GameOverHeader: GAME OVER", screen);
        Assert.DoesNotContain("OkLabel", screen);
        Assert.DoesNotContain("RestartLabel", screen);
        NoErrors();
    }

    [Fact]
    public void TheNextRunKeepsTheUpgradesAndTheBankedCashAndTheMenuShowsIt()
    {
        ES2.Save(300, "cash");
        // Saved before LiftOff, so this run starts with the unlocks and the charger.
        ES2.Save(new[] { 9023, 9010, 9011 }, "abilityUnlock");
        ES2.Save(new[] { 9024, 0 }, "passiveAbilities");
        LiftOff();
        Serve(NextLane("Rooftops").Find("HouseRight").GetComponent<DeliveryTarget>(), 2);
        LeaveLane();
        Do("wait 4");
        RunOutOfHeat();
        // 210 banked from two pizzas beats the saved best and is stored under "highScore".
        Assert.Contains("HighScore: NEW BEST RUN!", Screen());
        Assert.Equal(210, ES2.Load<int>("highScore"));
        Do("tap GameOverButton", "tap GameOverButton", "wait 1.5");

        Do("tap LiftoffButton", "wait 1");
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);
        // The next run from the pad keeps the two shields and the charger.
        Assert.Equal(2, Ship.CurrentShields);
        Assert.True(GameManager.MultiDeliveryCharger);
        Assert.Contains("RunCash: $0", Screen());
        // Run cash starts again at 0, while the bank holds 300 + 210 = 510.
        Assert.Equal(510, GameManager.UserMoney);

        RunOutOfHeat();
        // Through both game-over taps to the menu, scene 0, where the 510 is still in UserMoney
        // and the save.
        Do("tap GameOverButton", "tap GameOverButton", "wait 1.5", "tap MenuButton", "wait 3");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(510, GameManager.UserMoney);
        Assert.Equal(510, ES2.Load<int>("cash"));
        NoErrors();
    }
}
