/*
 * Checks each ship ability and passive upgrade, plus sector changes, warp, standstill mines,
 * clouds, the mega reset and the level end, by driving the flight scene with scripted taps, holds
 * and tilts. Each test sets its ability or passive on GameManager before OpenFlight loads scene 1.
 * OpenFlight stores the standstill mine prefab and sector 1's chunk list, and CalmLevel, OnlyChunk
 * and Mine read those stored values, so OpenFlight must run first. CalmLevel then rewrites every
 * sector to a single chunk label so nothing random reaches the ship. Liftoff taps through the
 * title. Assertions read HUD lines through Screen and Line, ship fields and pool contents, and
 * each test ends with NoErrors.
 */
using System.Linq;
using PathologicalGames;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The flight's abilities, equipped through the saves the menu writes: the active ability, the passive
/// upgrades, sectors and the warp, freeway and clouds, standstill prevention, the mega reset, the level end.
/// </summary>
public class FlightAbilitiesTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so TipsSeen runs before each one.
    /// </summary>
    public FlightAbilitiesTests() => TipsSeen();

    /// <summary>
    /// Both shortcuts read GameManager on every access, so after a scene load they point at the
    /// current level and ship rather than stale ones.
    /// </summary>
    static LevelManager Level => GameManager.LevelManagerRef;
    static Starship Ship => GameManager.StarShip;
    /// <summary>
    /// Mine prefab stored by OpenFlight; CalmLevel can replace the level's list with an empty
    /// array, and this stored copy is still what Mine spawns.
    /// </summary>
    Transform mine;
    /// <summary>
    /// Sector 1's handlers, stored before CalmLevel overwrites every sector, so labels such as
    /// "open", "clouds" and "freeway" can still be found afterwards.
    /// </summary>
    LevelManager.ChunkHandler[] chunks;

    /// <summary>The title tapped away, then liftoff, as on a first load.</summary>
    void Liftoff() => Do("wait 1", "tap Title", "tap LiftoffButton");

    /// <summary>The test's own level: only the chunk of that label (from the later sectors' lists) in every sector,
    /// no delivery chunks, and no mine for a still ship unless asked for.</summary>
    void CalmLevel(string label = "open", bool mines = false)
    {
        // Reads the stored list, not the sectors being rewritten; First throws if no handler has
        // the label.
        Chunk chunk = chunks.First(h => h.label == label).chunk;
        foreach (LevelManager.SECTOR s in Level.sectors)
        {
            // One handler at rate 1 leaves this chunk as the sector's only choice.
            s.chunks = new[] { new LevelManager.ChunkHandler { name = chunk.name, chunk = chunk, rate = 1, label = label } };
            s.labels = new[] { new LevelManager.LabelHandler { label = label } };
            // Both delivery bounds at 1e6 seconds keep delivery lanes away for the length of any
            // test here.
            s.minTimeBetweenDeliveries = s.maxTimeBetweenDeliveries = 1e6f;
        }
        // With mines left false, a ship holding still draws no mine; tests that want the mine pass
        // mines: true.
        if (!mines) Level.standstillEnemies = new Transform[0];
    }

    /// <summary>From now on the current sector sends only the chunk of that label (from the later sectors' lists).</summary>
    void OnlyChunk(string label)
    {
        Chunk chunk = chunks.First(h => h.label == label).chunk;
        // Only the sector the ship is in now changes; the other sectors keep what CalmLevel gave
        // them.
        LevelManager.SECTOR s = Level.sectors[Level.CurrentSector];
        s.chunks = new[] { new LevelManager.ChunkHandler { name = chunk.name, chunk = chunk, rate = 1, label = label } };
        s.labels = new[] { new LevelManager.LabelHandler { label = label } };
    }

    /// <summary>Opens the flight scene; keeps its standstill mine to drop in the ship's way and its chunks.</summary>
    void OpenFlight()
    {
        Open(1);
        // Index 0 is read here, before CalmLevel can empty the array.
        mine = Level.standstillEnemies[0];
        // Taken from sector 1 because the labels the tests use come from the later sectors' lists.
        chunks = Level.sectors[1].chunks;
    }

    /// <summary>The level's standstill mine, dropped so far above the ship (0: on it).</summary>
    Transform Mine(float above) =>
        PoolManager.Pools["Enemies"].Spawn(mine, Ship.transform.position + new Vector3(0f, above, 1.94f), Quaternion.identity);

    /// <summary>
    /// Returns "" when no screen line has the prefix, so equality asserts compare against whole
    /// lines such as "Temperature: 1000 K".
    /// </summary>
    string Line(string start) => Screen().Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? "";

    /// <summary>
    /// Substring(7) skips the seven characters of "Speed: "; int.Parse drops the leading zeros, so
    /// "Speed: 00112928" gives 112928.
    /// </summary>
    int Speed() => int.Parse(Line("Speed: ").Substring(7));

    static bool Lit(int pip) => GameObject.Find("PizzaChargeLit" + pip).GetComponent<UISprite>().enabled;

    [Fact]
    public void BlasterBlastsTheMineDroppedOnAStillShipAndBurnsFuel()
    {
        // Set before OpenFlight, so the scene loads with the blaster equipped.
        GameManager.ActiveStarshipAbility = FlightScene.BlasterAbility;
        OpenFlight();
        CalmLevel(mines: true);
        Liftoff();
        // 5.5 s without steering leaves the ship still long enough for the standstill mine to be
        // active.
        Do("wait 5.5");
        Assert.Contains("StandstillMine: active", Do("show StandstillMine"));

        Do("hold FlightActionButton 0.5", "wait 0.5");
        Assert.Contains("StandstillMine: inactive", Do("show StandstillMine"));
        // 1000 K is the starting heat, so the mine was blasted before it hit; fuel starts at 100,
        // and half a second of firing leaves it between 85 and 95.
        Assert.Equal("Temperature: 1000 K", Line("Temperature"));
        Assert.InRange(Ship.CurrentFuel, 85f, 95f);
        NoErrors();
    }

    [Fact]
    public void WithTheFuelSpentTheActionButtonFiresNothing()
    {
        GameManager.ActiveStarshipAbility = FlightScene.BlasterAbility;
        OpenFlight();
        CalmLevel();
        Liftoff();
        // Holding 5.5 s spends the whole tank, so fuel reads exactly 0 before the empty-tank hold.
        Do("hold FlightActionButton 5.5");
        Assert.Equal(0f, Ship.CurrentFuel);

        Do("hold FlightActionButton 1");
        Assert.Contains("ShipBullet: inactive", Do("show ShipBullet"));
        Assert.False(Ship.FlightActionActive);
        NoErrors();
    }

    [Fact]
    public void PhaseShiftCarriesTheShipThroughAMineUnharmed()
    {
        GameManager.ActiveStarshipAbility = FlightScene.PhaseShiftAbility;
        OpenFlight();
        CalmLevel();
        Liftoff();
        Do("wait 1");
        // 150 units above, the mine reaches the ship during the one-second hold, and the heat
        // stays 1000 K.
        Mine(150f);
        Do("hold FlightActionButton 1");
        Assert.Equal("Temperature: 1000 K", Line("Temperature"));
        // One second of phase shift takes about 30 of the 100 fuel.
        Assert.InRange(Ship.CurrentFuel, 65f, 75f);

        // With the button released, the same mine lands: 1000 K drops to 700 K, so one mine hit
        // costs 300.
        Mine(150f);
        Do("wait 1");
        Assert.Equal("Temperature: 700 K", Line("Temperature"));
        NoErrors();
    }

    [Fact]
    public void BarrelRollModuleRollsTheShipOnAHardTiltAndItPassesUnharmed()
    {
        GameManager.SetPassive(9017, 0);
        OpenFlight();
        CalmLevel();
        Liftoff();
        Do("wait 4");
        UISprite feather = GameObject.Find("Feather").GetComponent<UISprite>();
        Assert.True(feather.enabled && feather.alpha == 1f);

        // A full tilt starts the roll; while rolling, the ship shows frame Ship_Default01 or 02,
        // the feather fades to alpha 0, and a mine dropped right on the ship (0 above) costs no
        // heat.
        Do("tilt 1", "wait 0.2");
        Assert.True(Ship.ExecutingBarrelRoll);
        Assert.Matches("Starship: active .* Ship_Default0[12]", Do("show Starship"));
        Mine(0f);
        Do("wait 0.2");
        Assert.Equal("Temperature: 1000 K", Line("Temperature"));
        Assert.Equal(0f, feather.alpha);

        // Four seconds level again end the roll and bring the feather back at full alpha.
        Do("tilt 0", "wait 4");
        Assert.False(Ship.ExecutingBarrelRoll);
        Assert.True(feather.enabled && feather.alpha == 1f);
        NoErrors();
    }

    [Fact]
    public void EmergencyMatterReconstitutorTradesHitsInTimeForAShield()
    {
        GameManager.SetPassive(9005, 1);
        OpenFlight();
        CalmLevel();
        Liftoff();
        Do("wait 1");
        // Four mines 600 apart; at 300 a hit, three take 1000 K down to 100 K and the fourth takes
        // the rest, starting EMR.
        foreach (float above in new[] { 100f, 700f, 1300f, 1900f }) Mine(above);
        Do("wait 5");
        Assert.True(Level.EmrModeActive);
        Assert.Contains("HEAT LOST", Screen());
        // The countdown must read like "countdown: 4.37s", one digit, a point, two digits.
        Assert.Matches(@"countdown: \d\.\d\ds", Line("countdown"));

        // Three quick hits while EMR runs restore one shield, end EMR and keep the run in
        // flyingNormal.
        foreach (float above in new[] { 100f, 250f, 400f }) Mine(above);
        Do("wait 3");
        Assert.Equal(1, Ship.CurrentShields);
        Assert.DoesNotContain("HEAT LOST", Screen());
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);

        // Losing the shield and the heat again starts a new EMR with its whole time.
        Ship.HitShip(100f, 0f, false, "rock", false, 0);
        // The 1.1 s gap lets the first hit's immunity lapse: that hit takes the shield, and the
        // second takes the remaining heat.
        Do("wait 1.1");
        Ship.HitShip(100f, 0f, false, "rock", false, 0);
        Assert.True(Level.EmrModeActive);
        // 4.5 s later EMR still runs and the run goes on, so the new EMR has not inherited the old
        // one's spent time.
        Do("wait 4.5");
        Assert.True(Level.EmrModeActive);
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);
        NoErrors();
    }

    [Fact]
    public void EmrRunOutOfTimeEndsTheRun()
    {
        GameManager.SetPassive(9005, 0);
        OpenFlight();
        CalmLevel();
        Liftoff();
        Do("wait 1");
        foreach (float above in new[] { 100f, 700f, 1300f, 1900f }) Mine(above);
        Do("wait 5");
        Assert.True(Level.EmrModeActive);

        // Eight seconds with no hits run out the EMR, so the run reaches gameOver and the HEAT
        // LOST banner is gone.
        Do("wait 8");
        Assert.Equal(GameManager.GAMESTATES.gameOver, GameManager.GameState);
        Assert.Contains("GAME OVER", Screen());
        Assert.DoesNotContain("HEAT LOST", Screen());
        NoErrors();
    }

    [Fact]
    public void ScreenClearingShieldClearsTheScreenWhenAShieldIsLost()
    {
        GameManager.AddToAbilityUnlocks(9010);
        GameManager.SetPassive(9001, 0);
        OpenFlight();
        CalmLevel();
        Liftoff();
        Do("wait 1");
        // The near mine hits first and spends the shield; the far one, 500 up, must be cleared
        // from the pool before it arrives.
        Transform far = Mine(500f);
        Mine(100f);
        Do("wait 0.5");
        // Heat stays 1000 K: the shield took the hit instead of the heat.
        Assert.Equal(0, Ship.CurrentShields);
        Assert.Equal("Temperature: 1000 K", Line("Temperature"));
        Assert.False(PoolManager.Pools["Enemies"].IsSpawned(far));
        Assert.Contains("HypershieldBubble: active", Do("show HypershieldBubble"));
        NoErrors();
    }

    [Fact]
    public void DemolitionLicencePaysForTheBlastAndTheAttractorPullsItsScrapIn()
    {
        GameManager.ActiveStarshipAbility = FlightScene.BlasterAbility;
        GameManager.SetPassive(9004, 0);
        GameManager.SetPassive(9002, 1);
        OpenFlight();
        CalmLevel(mines: true);
        Liftoff();
        Do("wait 5.5");
        // The mine's height is kept so the ship's distance from the blast can be checked when the
        // magnet appears.
        float blast = GameObject.Find("StandstillMine").transform.position.y;
        Do("hold FlightActionButton 0.5", "wait 0.3");
        // Fuel is read after the blast, so the later rise measures only the scrap the attractor
        // pulls in.
        float fuel = Ship.CurrentFuel;
        Assert.Contains("+$20", Screen());

        // Polls up to 20 times at 0.1 s for the magnet to show, so the distance check runs as soon
        // as the pull starts.
        for (int i = 0; i < 20 && GameObject.Find("FuelMagnet") == null; i++) Do("wait 0.1");
        // More than 150 units short of the blast point when the magnet shows, so the pull began
        // from a distance.
        Assert.True(Ship.transform.position.y < blast - 150f, "the scrap homes in from afar, the magnet glows");
        Assert.True(WaitUntil(() => Ship.CurrentFuel > fuel + 20f, 2f));
        Do("wait 4");
        // The +$20 shown on the HUD is banked a few seconds later; money started at 0, so it reads
        // exactly 20.
        Assert.Equal(20, GameManager.UserMoney);
        NoErrors();
    }

    [Fact]
    public void MultiDeliveryChargerHeldInALaneLightsItsPipsAndThrowsTheVolley()
    {
        GameManager.SetPassive(9024, 0);
        OpenFlight();
        CalmLevel();
        // A finite level ending at 2000 brings a delivery lane within 10 s even though CalmLevel
        // pushed the timed deliveries away.
        Level.endlessLevel = false;
        Level.levelEndPoint = 2000f;
        Liftoff();
        Assert.True(WaitUntil(() => GameManager.GameState == GameManager.GAMESTATES.flyingDelivery, 10f));

        GameObject button = GameObject.Find("FlightActionButton");
        // The button is held through UICamera for 3 s so all three pips have time to light before
        // the release.
        UICamera.Press(button, true);
        Host.Run(3f);
        Assert.True(Lit(1) && Lit(2) && Lit(3));
        UICamera.Press(button, false);
        Do("wait 0.5");
        // Releasing throws the whole charge: the cannon is left with no pizzas, the first pip goes
        // dark and the action stops.
        Assert.Equal(0, GameManager.Cannon.NumPizzas);
        Assert.False(Lit(1));
        Assert.False(Ship.FlightActionActive);
        NoErrors();
    }

    [Fact]
    public void SectorTwoIsAnnouncedAtItsDistanceAndItsReachIsSaved()
    {
        OpenFlight();
        CalmLevel();
        Liftoff();
        // Up to 70 s of calm flight for the announcement; CurrentSector counts from 0, so sector
        // two reads 1.
        Assert.True(WaitUntil(() => Screen().Contains("SECTOR TWO"), 70f));
        Assert.Equal(1, Level.CurrentSector);
        Assert.InRange(Ship.AttemptTime, 20000f, 22000f);
        // The reached sector is saved under "sectorReached" with the same zero-based number.
        Assert.Equal(1, ES2.Load<int>("sectorReached"));
        Do("wait 2");
        Assert.Equal("Sector2", GameManager.MusicManagerRef.GetComponent<AudioSource>().clip.name);
        NoErrors();
    }

    [Fact]
    public void WarpUpgradeFliesStraightToSectorTwo()
    {
        // The expression evaluates to 1.
        GameManager.SectorSkipActive = 9006 - 9005;
        OpenFlight();
        CalmLevel();
        Liftoff();
        Do("wait 2.5");
        Assert.Equal(Starship.SPEEDSTATE.inWarp, Ship.speedState);
        bool lines = false;
        // The loop checks first and steps after, so up to 30 steps pass while it looks for a warp
        // line.
        for (int i = 0; i < 30 && !lines; i++, Host.Step()) lines = GameObject.Find("WarpLine") != null;
        Assert.True(lines, "warp lines fall past");
        Assert.True(WaitUntil(() => Screen().Contains("SECTOR TWO"), 10f));
        // The warp reaches sector two within 10 s, against up to 70 s of normal flight, and the
        // attempt time is already past 20000.
        Assert.True(Ship.AttemptTime >= 20000f);
        Assert.Equal("Sector2", GameManager.MusicManagerRef.GetComponent<AudioSource>().clip.name);
        NoErrors();
    }

    [Fact]
    public void StandingStillBringsAMineThatTheFreewaysRestClearsBeforeItSpeedsTheShipUp()
    {
        OpenFlight();
        CalmLevel(mines: true);
        Liftoff();
        Do("wait 5.2");
        Assert.Contains("StandstillMine: active", Do("show StandstillMine"));
        // Base speed is read while the mine waits, before the freeway changes it.
        int speed = Speed();

        // From here the current sector sends only freeway chunks, so the next chunk the ship
        // enters is one.
        OnlyChunk("freeway");
        Assert.True(WaitUntil(() => Ship.StandstillPaused, 5f));
        Assert.Contains("StandstillMine: inactive", Do("show StandstillMine"));
        Do("wait 0.6");
        // 0.6 s after the pause, speed is three to four times the reading taken before the
        // freeway.
        Assert.InRange(Speed(), speed * 3, speed * 4);
        Assert.Equal("Temperature: 1000 K", Line("Temperature"));
        NoErrors();
    }

    [Fact]
    public void AStillShipIsHitByTheMineUnlessItMoves()
    {
        OpenFlight();
        CalmLevel(mines: true);
        Liftoff();
        // Eight still seconds bring one mine hit: 1000 K drops to 700 K.
        Do("wait 8");
        Assert.Equal("Temperature: 700 K", Line("Temperature"));
        // Alternating tilts every 3 s keep the ship moving, so no second mine hits and the heat
        // stays at 700 K.
        Do("tilt 0.2", "wait 3", "tilt -0.2", "wait 3", "tilt 0.2", "wait 3", "tilt -0.2", "wait 3");
        Assert.Equal("Temperature: 700 K", Line("Temperature"));
        NoErrors();
    }

    [Fact]
    public void CloudBankShakesTheViewAndItsBalloonPopsWhenShot()
    {
        GameManager.ActiveStarshipAbility = FlightScene.BlasterAbility;
        OpenFlight();
        CalmLevel("clouds");
        Liftoff();
        // The follow camera starts at x 0; any other x means the cloud bank has begun shaking the
        // view.
        Assert.True(WaitUntil(() => GameManager.FollowCam.transform.position.x != 0f, 6f));
        Transform cloud = GameObject.Find("Cloud1").transform;
        float x = cloud.position.x;
        Renderer balloon = GameObject.Find("WeatherBalloon").GetComponent<Renderer>();
        Assert.True(WaitUntil(() => balloon.isVisible, 3f));
        Do("hold FlightActionButton 0.8", "wait 0.5");
        Assert.True(cloud.position.x < x, "the cloud drifts left");
        Assert.False(balloon.enabled);
        // The balloon is still over 80 units above the ship when its renderer goes off, so the
        // shots popped it, not the ship.
        Assert.True(Ship.transform.position.y < balloon.transform.position.y - 80f, "popped by the shots before the ship got there");
        NoErrors();
    }

    [Fact]
    public void FarUpTheMegaResetShiftsTheWorldDownAndTheRunGoesOn()
    {
        OpenFlight();
        CalmLevel();
        // Lowered so the mega reset comes within seconds instead of far into the run.
        Ship.megaResetHeight = 5000f;
        Liftoff();
        Assert.True(WaitUntil(() => Ship.transform.position.y < 0f, 20f));
        // The world shifts down by 150000: a ship between 5000 and 7000 when the reset fires lands
        // between -145000 and -143000.
        Assert.InRange(Ship.transform.position.y, 5000f - 150000f, 7000f - 150000f);
        Do("wait 10");
        float y = Ship.transform.position.y;
        // Ten seconds later a chunk still spans the ship's height and the camera trails at most
        // 300 below, so streaming and the camera carried on after the shift.
        Assert.Contains(PoolManager.Pools["Chunks"].GetComponentsInChildren<Chunk>(),
            c => c.transform.position.y <= y && c.ChunkTopY > y);
        Assert.InRange(GameManager.FollowCam.transform.position.y, y - 300f, y);
        NoErrors();
    }

    [Fact]
    public void WhereTheLevelEndsTheLastLaneLeadsToLevelCompleteAndBackToThePad()
    {
        OpenFlight();
        CalmLevel();
        Level.endlessLevel = false;
        Level.levelEndPoint = 2000f;
        Liftoff();
        Assert.True(WaitUntil(() => GameManager.GameState == GameManager.GAMESTATES.flyingDelivery, 10f));
        Assert.True(WaitUntil(() => Screen().Contains("LEVEL COMPLETE"), 10f));
        Assert.Equal(GameManager.GAMESTATES.levelComplete, GameManager.GameState);
        // Once the level is complete, the HUD's speed line is gone.
        Assert.DoesNotContain("Speed:", Screen());

        Do("wait 2.5");
        Assert.Contains("ContinueLabel: CONTINUE", Screen());
        Do("wait 2");
        // After the CONTINUE label shows, two more seconds bring the ship back to onGround.
        Assert.Equal(GameManager.GAMESTATES.onGround, GameManager.GameState);
        Do("tap ContinueButton", "wait 1");
        Assert.Contains("LiftoffLabel: LIFTOFF", Screen());
        Assert.DoesNotContain("LEVEL COMPLETE", Screen());
        Do("tap LiftoffButton", "wait 3");
        // The next liftoff climbs more than 500 above the pad within 3 s, so the ship flies again
        // after the level end.
        Assert.True(Ship.transform.position.y > FlightScene.PadHeight + 500f);
        NoErrors();
    }
}
