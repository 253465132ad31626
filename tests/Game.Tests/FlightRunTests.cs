/*
 * Tests the run itself: steering, streaming chunks, obstacles and enemies, pickups, pause, and the
 * ship's rules on immunity, shields and zones. Liftoff loads the flight, taps the title, pushes
 * deliveries out to 1e6 seconds and, with quietSky, keeps only open-sky chunks in sector 0 and
 * removes the standstill enemies. Prefab finds a prefab by name in four pools' prefab lists, then
 * inside sector 0's chunk spawners; Ahead and ChunkAhead spawn it relative to the ship so a test
 * decides what the ship meets. Several tests edit a prefab's fields before spawning, which changes
 * every later copy within that test.
 */
using System.Linq;
using PathologicalGames;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The run: steering through the streaming level, obstacles and enemies, pickups, pause, and the end at zero
/// heat; then the ship's rules they rest on (immunity, shields, zones).
/// </summary>
public class FlightRunTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so TipsSeen runs before each one.
    /// </summary>
    public FlightRunTests() => TipsSeen();

    /// <summary>The flight from the title screen to liftoff. Deliveries are held back: their chunks are another job.</summary>
    void Liftoff(bool quietSky = false)
    {
        Open(1);
        // The title is tapped and 2 s pass before the sectors are edited, so the edits are made on
        // the loaded level.
        Do("wait 1", "tap Title", "wait 2");
        LevelManager level = GameManager.LevelManagerRef;
        foreach (LevelManager.SECTOR s in level.sectors)
            s.minTimeBetweenDeliveries = s.maxTimeBetweenDeliveries = 1e6f;
        if (quietSky)
        {
            // Open sky only, and no mine dropped on a ship holding still: nothing ends the climb early.
            foreach (LevelManager.ChunkHandler c in level.sectors[0].chunks)
                if (c.label != "open") c.rate = 0;
            level.standstillEnemies = null;
        }
        Do("tap LiftoffButton", "wait 2");
    }

    static Starship Ship => GameManager.StarShip;

    /// <summary>A prefab the sector's chunks spawn, or one a pool spawns by name.</summary>
    static Transform Prefab(string name)
    {
        // Pools are searched in this order, and the first name match wins.
        foreach (string pool in new[] { "Helpers", "Enemies", "Particles", "Ambient" })
            foreach (Transform t in PoolManager.Pools[pool].prefabs)
                if (t.name == name) return t;
        // Then sector 0's chunks: SpawnerNew prefab lists, each SpawnerBasic prefab, and each
        // SpawnArea's enemy prefabs with its replacement spawner; unset entries are skipped by the
        // null check. Returns null when nothing matches.
        foreach (LevelManager.ChunkHandler c in GameManager.LevelManagerRef.sectors[0].chunks)
        {
            Transform root = c.chunk.transform;
            var all = root.GetComponentsInChildren<SpawnerNew>().SelectMany(s => s.prefabList)
                .Concat(root.GetComponentsInChildren<SpawnerBasic>().Select(s => s.prefabToSpawn))
                .Concat(root.GetComponentsInChildren<SpawnArea>().SelectMany(a => a.enemyPrefabs.Select(g => g.transform).Append(a.replacementSpawner)));
            Transform found = all.FirstOrDefault(t => t != null && t.name == name);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>Puts a copy of the prefab in the ship's path, the given distance ahead.</summary>
    static Transform Ahead(string pool, string prefab, float distance, float dx = 0f) =>
        PoolManager.Pools[pool].Spawn(Prefab(prefab), Ship.transform.position + new Vector3(dx, distance, 0f), Quaternion.identity);

    /// <summary>Puts a copy of the sector's chunk the given distance ahead of the ship.</summary>
    static Transform ChunkAhead(string name, float distance) => PoolManager.Pools["Chunks"].Spawn(
        ChunkPrefab(name), new Vector3(0f, Ship.transform.position.y + distance, 0f), Quaternion.identity);

    /// <summary>
    /// Looks the chunk up by handler name in sector 0; First throws if the name is absent.
    /// </summary>
    static Transform ChunkPrefab(string name) => GameManager.LevelManagerRef.sectors[0].chunks.First(c => c.name == name).chunk.transform;

    /// <summary>
    /// Only active children count; inactive ones are despawned copies the pool keeps for reuse.
    /// </summary>
    static string[] Spawned(string pool) =>
        PoolManager.Pools[pool].transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

    [Fact]
    public void TiltSteersTheClimbingShipWithinTheClampAndTheHudFollows()
    {
        Liftoff();
        string hud = Screen();
        // Starting HUD: speed 112928, heat 1000 K, fuel 100.
        Assert.Contains("Speed: 00112928", hud);
        Assert.Contains("Temperature: 1000 K", hud);
        Assert.Contains("CurrentFuel: 100", hud);
        Assert.Contains("TickerDefaultText: PIZZA STARSHIP NEWS", hud);

        Do("tilt 0.25", "wait 5.5");
        // 5.5 s at a 0.25 tilt puts the ship at x 424 to 426, and it is drawn upright there.
        Assert.InRange(Ship.transform.position.x, 424f, 426f);
        Assert.Contains("Ship_Default00", Do("show Starship"));
        Do("tilt -0.25", "wait 0.3");
        // A left lean is drawn by mirroring the lean frame, so the sprite's x scale goes negative.
        Assert.True(Ship.ShipSprite.scale.x < 0f, "leaning left mirrors the lean frame");
        Assert.NotEqual("Ship_Default00", Ship.ShipSprite.CurrentSprite.name);
        Do("wait 5");
        // 5 s at -0.25 bring the ship back to x 200.5 to 203.
        Assert.InRange(Ship.transform.position.x, 200.5f, 203f);

        // A tilt past the clamp steers no further than the clamp.
        Do("tilt 2", "wait 6");
        Assert.InRange(Ship.transform.position.x, 424f, 426f);
        // The follow camera's y is the ship's height above the pad, equal to one decimal place.
        Assert.Equal(Ship.transform.position.y - FlightScene.PadHeight, GameManager.FollowCam.transform.position.y, 1);
        NoErrors();
    }

    [Fact]
    public void SpeedStepsUpEveryTenThousandUnitsClimbed()
    {
        Liftoff(quietSky: true);
        Do("wait 23");
        // 23 s of open sky are not yet enough for a step, so the speed still reads 112928.
        Assert.Contains("Speed: 00112928", Screen());
        Do("wait 4");
        Assert.Equal(425f, Ship.FullVertSpeed);
        // Four seconds more bring the step: FullVertSpeed 425 and the HUD reads 119986.
        Assert.Contains("Speed: 00119986", Screen());
        NoErrors();
    }

    [Fact]
    public void TheLevelStreamsChunksAheadWithTheirContentAndDropsThemBehindWhileTheTickerRuns()
    {
        Liftoff();
        // The lowest streamed chunk and its height are kept to check later that it was dropped.
        Transform first = StreamedChunks().OrderBy(c => c.position.y).First();
        float firstY = first.position.y;
        string screens = "";
        // Sixteen one-second screens are joined so a ticker line that shows for only part of the
        // time is still caught.
        for (int i = 0; i < 16; i++) screens += Do("wait 1", "screen");
        Assert.Matches("Ticker(Traffic|Weather)Text: ", screens);
        // Either despawned, or despawned and reused higher up, which lifts its y above where it
        // started.
        Assert.True(!first.gameObject.activeSelf || first.position.y > firstY, "the first chunk went back to the pool once passed");
        Transform[] chunks = StreamedChunks();
        Assert.NotEmpty(chunks);
        // Every active chunk still reaches above the ship's height minus the destroy offset, so
        // chunks behind that line are gone.
        Assert.All(chunks, c => Assert.True(c.GetComponent<Chunk>().ChunkTopY > Ship.YHeight - GameManager.DestroyYOffset));
        Assert.True(GameManager.LevelManagerRef.TopChunkPoint > Ship.YHeight);
        Assert.NotEmpty(Spawned("Enemies"));
        Assert.Contains("SkyTile", Spawned("Ambient"));
        Assert.Contains(Spawned("Particles"), n => n.StartsWith("Star"));
        NoErrors();
    }

    /// <summary>The chunks the level spawned (not the ground chunk placed on the pad).</summary>
    static Transform[] StreamedChunks() => PoolManager.Pools["Chunks"].transform.Cast<Transform>()
        .Where(t => t.gameObject.activeSelf && t.GetComponent<PreRuntimePoolItem>() == null).ToArray();

    [Fact]
    public void AnAsteroidHitCostsHeatAndBlowsItUpThenItsHeatHomesInAndRefuels()
    {
        Liftoff();
        Ahead("Enemies", "Asteroid", 250f);
        Do("wait 0.8");
        // The asteroid 250 ahead hits within 0.8 s: 1000 K drops to 850 K.
        Assert.Contains("Temperature: 850 K", Screen());
        Assert.Contains("Explosion", Spawned("Particles"));
        Do("wait 1");
        // The regex needs 110 to 199 fuel, up at least 10 from 100, and the leftover heat is no
        // longer active in the Helpers pool once taken.
        Assert.Matches(@"CurrentFuel: 1[1-9]\d", Screen());
        Assert.DoesNotContain("LeftoverHeat", Spawned("Helpers"));
        NoErrors();
    }

    [Fact]
    public void TheBlasterBlowsUpAnAsteroidBeforeItHits()
    {
        GameManager.ActiveStarshipAbility = FlightScene.BlasterAbility;
        Liftoff(quietSky: true);
        Transform rock = Ahead("Enemies", "Asteroid", 400f);
        // Half a second of fire reaches the rock 400 ahead before it reaches the ship.
        Do("hold FlightActionButton 0.5");
        Assert.False(rock.gameObject.activeSelf);
        Assert.Contains("Explosion", Spawned("Particles"));
        Assert.Contains("Temperature: 1000 K", Screen());
        NoErrors();
    }

    [Fact]
    public void AZoneBurnsHeatEachSecondAndTheWarningMeterWarnsPastTheThreshold()
    {
        Liftoff();
        RadialWarningMeter meter = Object.FindObjectOfType<RadialWarningMeter>();
        Ahead("Enemies", "RadiationZone", 250f);
        Do("wait 0.6");
        // In the zone 250 ahead, the meter shows caution and its fill drops below its start value
        // while the heat falls below 1000.
        Assert.True(meter.radialBar.enabled && meter.cautionSprite.enabled, "the meter shows caution in the zone");
        Assert.True(meter.radialBar.fillAmount < meter.startValue);
        Assert.InRange(Ship.CurrentHeat, 800f, 999f);
        Do("wait 2");
        // Two seconds later the ship is through and the meter fades.
        Assert.False(meter.radialBar.enabled, "the meter fades once the ship is out");

        // The zone counts the share of heat taken since entry; past the threshold the meter warns.
        float entry = Ship.CurrentHeat;
        for (int i = 0; i < 60; i++)
        {
            // Sixty steps of zone hits each asking for 90% of the entry heat still leave 10%: with
            // entry 900 the heat ends near 90 and the tally reads 0.9.
            Ship.HitShip(entry * 0.9f, 0f, true, "zone", false, 0);
            Host.Step();
        }
        Assert.InRange(Ship.CurrentHeat, entry * 0.1f - 1f, entry * 0.1f + 1f);
        Assert.Equal(0.9f, Ship.ZoneDamageAmount, 2);
        Assert.True(meter.warningSprite.enabled && !meter.cautionSprite.enabled, "past the threshold the meter warns");
        Host.Step();
        // A step with no zone hit resets the tally to 0.
        Assert.Equal(0f, Ship.ZoneDamageAmount);
        NoErrors();
    }

    [Fact]
    public void AZoneBlownUpWithTheShipInsideBurnsNothingOnceReused()
    {
        Liftoff(quietSky: true);
        // Set on the prefab, so the zone is removed when the ship flies into it.
        Prefab("RadiationZone").GetComponent<Obstacle>().blowUpOnCollide = true;
        Transform zone = Ahead("Enemies", "RadiationZone", 250f);
        Do("wait 0.6");
        Assert.False(zone.gameObject.activeSelf);
        float heat = Ship.CurrentHeat;
        // Same instance from the pool, checking the reused copy does not keep burning heat from
        // its earlier contact.
        Assert.Same(zone, Ahead("Enemies", "RadiationZone", 1500f));
        Do("wait 0.5");
        Assert.Equal(heat, Ship.CurrentHeat);
        NoErrors();
    }

    [Fact]
    public void ATurretWithNoTargetFiresAlongItsFacing()
    {
        Liftoff(quietSky: true);
        // On the prefab, so this turret copy has no player to aim at and fires along its facing.
        Prefab("Turret").GetComponent<ShootAt>().destinationIsPlayer = false;
        // 1400 ahead and 150 to the side.
        Ahead("Enemies", "Turret", 1400f, 150f);
        Do("wait 3.2");
        Assert.Contains(PoolManager.Pools["Projectiles"].transform.Cast<Transform>(), t => t.name == "EnemyBullet");
        NoErrors();
    }

    [Fact]
    public void ARadiationTintHoldsTheCameraFilterWhileAnotherTintIsOutOfRange()
    {
        Liftoff(quietSky: true);
        GameObject tint = ChunkPrefab("RadiationBelt").GetComponentsInChildren<PhotoFilterDistance>(true)[0].gameObject;
        // Two copies made outside any pool: one 100 ahead that the ship enters, one 20000 ahead
        // and out of range.
        Object.Instantiate(tint, Ship.transform.position + new Vector3(0f, 100f, 0f), Quaternion.identity);
        Object.Instantiate(tint, Ship.transform.position + new Vector3(0f, 20000f, 0f), Quaternion.identity);
        Do("wait 0.5");
        CC_PhotoFilter filter = GameManager.FollowCam.photoFilterRef;
        Assert.True(filter.enabled, "the tint the ship is in keeps the filter on");
        // The filter stays on at the near tint's 0.5 density; the far tint does not switch it off.
        Assert.Equal(0.5f, filter.density);
        NoErrors();
    }

    [Fact]
    public void ACrateGivesANewToppingAndTheMenuButtonCountsItAfterTheRun()
    {
        // The demolition licence pays for an asteroid first; its pop-up is banked before the crate.
        GameManager.SetPassive(9004, 0);
        Liftoff();
        Ahead("Enemies", "Asteroid", 250f);
        Do("wait 0.8");
        // The asteroid pays +$20 and 4 s are allowed for it to bank, so the crate's screen shows
        // no money label.
        Assert.Contains("MoneyLabel: +$20", Screen());
        Do("wait 4");
        Ahead("Helpers", "Crate", 200f);
        Do("wait 0.8");
        string screen = Screen();
        Assert.Contains("BonusLabel: NEW TOPPING!", screen);
        Assert.DoesNotContain("MoneyLabel", screen);
        Assert.Contains("NewToppingPopUpText: NEW TOPPING", screen);
        Do("wait 4");
        Assert.DoesNotContain("NewToppingPopUpText", Screen());

        // A 5000 hit is far over the 1000 starting heat, so the run ends; after the restart the
        // menu button counts one new topping.
        Ship.HitShip(5000f, 0f, false, "test", false, 0);
        Do("wait 2", "tap RestartButton", "wait 2");
        Assert.Contains("NewIngredientNumber: 1", Screen());
        NoErrors();
    }

    [Fact]
    public void OnceEveryToppingIsUnlockedACrateGivesCash()
    {
        Open(1);
        // Buys toppings until PurchaseTopping returns null, so none is left for a crate to give.
        while (GameManager.PurchaseTopping(0) != null) { }
        Liftoff();
        Ahead("Helpers", "Crate", 200f);
        Do("wait 0.8");
        string screen = Screen();
        Assert.DoesNotContain("NEW TOPPING", screen);
        // The regex accepts any amount from $10 to $25.
        Assert.Matches(@"MoneyLabel: \+\$(1\d|2[0-5])\b", screen);
        NoErrors();
    }

    [Fact]
    public void LeftoverHeatHomesInFromWithinItsRangeOnlyEvenWhenReused()
    {
        Liftoff();
        // Children are searched including inactive ones, since the magnet is hidden until
        // something homes in.
        GameObject magnet = Ship.GetComponentsInChildren<FuelMagnetEffect>(true)[0].gameObject;
        // Left just behind the climbing ship, it still catches up.
        Transform heat = Ahead("Helpers", "LeftoverHeat", -60f, 40f);
        bool magnetShown = false;
        // Steps up to 60 times while the heat is active, noting whether the magnet ever showed.
        for (int i = 0; i < 60 && heat.gameObject.activeSelf; i++) { Host.Step(); magnetShown |= magnet.activeSelf; }
        Assert.True(magnetShown, "the magnet shows while the heat homes in");
        // Fuel 115, 15 more than the starting 100.
        Assert.Contains("CurrentFuel: 115", Screen());

        // The same pooled object again, placed 300 ahead and 250 right, outside its homing range.
        Transform reused = Ahead("Helpers", "LeftoverHeat", 300f, 250f);
        Assert.Same(heat, reused);
        Do("wait 1");
        Assert.True(reused.position.x > Ship.transform.position.x + 200f, "heat out of range drifts on");
        // Fuel stays at 115, so the reused heat did not home in.
        Assert.Contains("CurrentFuel: 115", Screen());
        NoErrors();
    }

    [Fact]
    public void ATugHangsItsCrateOnItsTrailingSide()
    {
        Liftoff();
        // The tug 150 right moves left and the one 150 left moves right; 0.2 s later each crate
        // hangs over 60 units to the trailing side.
        Transform left = Ahead("Enemies", "TowShip", 600f, 150f);
        Transform right = Ahead("Enemies", "TowShip", 900f, -150f);
        Do("wait 0.2");
        Assert.True(left.GetComponentInChildren<Crate>().transform.position.x > left.position.x + 60f, "moving left, the crate trails on the right");
        Assert.True(right.GetComponentInChildren<Crate>().transform.position.x < right.position.x - 60f, "moving right, the crate trails on the left");
        NoErrors();
    }

    [Fact]
    public void ASwooperKeepsToALevelPathAndStartsAtItsFirstPaceWhenReused()
    {
        Liftoff(quietSky: true);
        // The prefab's path is set to a straight line from x -40 to 700 at height 300.
        ChunkPrefab("SwoopPath").GetComponentInChildren<BezierSplineComponent>().SetControlPoints(new Vector3(-40f, 300f), new Vector3(700f, 300f));
        // Along the level path it runs at half the ship's pace at first.
        Transform swooper = SwoopFor(0.5f, 0.5f);
        Do("wait 1.5");
        // Past x 280 after 1.5 s more, further than half pace would carry it, so it sped up past
        // 300 along the path.
        Assert.True(swooper.position.x > 280f, "past 300 along, it speeds up");

        // Reused, it starts at half the ship's pace again.
        Assert.True(WaitUntil(() => !swooper.gameObject.activeSelf, 5f));
        // The reused copy again covers half the ship's pace at first.
        Assert.Same(swooper, SwoopFor(0.5f, 0.5f));

        // A spawner carrying its own controller hands its pace on to each copy.
        GameObject spawnerObject = Make.Object("GliderSpawner", null, 0f, Ship.transform.position.y + 300f);
        BezierController pace = spawnerObject.AddComponent<BezierController>();
        pace.percentOfStarshipSpeed = 0.25f;
        pace.spline = Make.Child<BezierSplineComponent>("GlidePath", spawnerObject.transform);
        pace.spline.SetControlPoints(Vector3.zero, new Vector3(700f, 0f));
        SpawnerNew glide = spawnerObject.AddComponent<SpawnerNew>();
        glide.prefabList = new[] { Make.Prefab(new GameObject("Glider")).transform };
        glide.poolName = "Enemies";
        // Create runs by hand and one step follows, so the Glider copy is in the Enemies pool
        // before its pace is measured.
        glide.Create();
        Host.Step();
        // At 0.25 share for 0.5 s: with FullVertSpeed 425, 53.1 units.
        Covers(PoolManager.Pools["Enemies"].transform.Find("Glider"), 0.5f, 0.25f);
        NoErrors();
    }

    /// <summary>Spawns the swoop path ahead; its swooper covers the given share of the ship's pace in the given time.</summary>
    Transform SwoopFor(float seconds, float share)
    {
        ChunkAhead("SwoopPath", 300f);
        // One step lets the chunk's spawner put the swooper in the Enemies pool.
        Host.Step();
        Transform swooper = PoolManager.Pools["Enemies"].transform.Cast<Transform>().First(t => t.name == "Swooper" && t.gameObject.activeSelf);
        Covers(swooper, seconds, share);
        return swooper;
    }

    /// <summary>Runs the given time and checks the mover went right by the given share of the ship's pace.</summary>
    void Covers(Transform mover, float seconds, float share)
    {
        // run is the expected distance, FullVertSpeed × share × seconds; the check allows 3 units
        // either way.
        float x = mover.position.x, run = Ship.FullVertSpeed * share * seconds;
        Do("wait " + seconds);
        Assert.InRange(mover.position.x - x, run - 3f, run + 3f);
    }

    [Fact]
    public void ASwooperTurningLeftAndBackCarriesItsFinOnTheSideItFaces()
    {
        Liftoff(quietSky: true);
        Transform swoop = Prefab("Swooper");
        BasicShipObstacle mover = swoop.GetComponent<BasicShipObstacle>();
        mover.flipSprite = true;
        // A fin child 20 to the right of the swooper.
        FlightScene.Sprite("SwooperFin", swoop, "fin", 10f, 10f, 20f);
        // Right, back left, then right again.
        ChunkPrefab("SwoopPath").GetComponentInChildren<BezierSplineComponent>().SetControlPoints(
            new Vector3(-40f, 300f), new Vector3(400f, 600f), new Vector3(100f, 900f), new Vector3(500f, 1200f));
        ChunkAhead("SwoopPath", 300f);
        Host.Step();
        // The first chunk spawned with the prefab's own setting; the second spawns with a
        // left-drawn sprite, so the two swoopers differ.
        mover.spriteIsDefaultRight = false;
        ChunkAhead("SwoopPath", 300f);
        Host.Step();
        Transform[] swoopers = PoolManager.Pools["Enemies"].transform.Cast<Transform>().Where(t => t.name == "Swooper" && t.gameObject.activeSelf).ToArray();
        Assert.Equal(2, swoopers.Length);
        Do("wait 4");
        // Heading right at the end, a sprite drawn facing right is as drawn, one drawn facing left is mirrored, its fin too.
        foreach (Transform s in swoopers)
        {
            bool drawnRight = s.GetComponent<BasicShipObstacle>().spriteIsDefaultRight;
            tk2dSprite fin = s.Find("SwooperFin").GetComponent<tk2dSprite>();
            Assert.Equal(!drawnRight, s.GetComponent<tk2dSprite>().FlipX);
            Assert.Equal(!drawnRight, fin.FlipX);
            // A right-drawn swooper keeps its fin at +20; a left-drawn one, mirrored, carries it
            // at -20.
            Assert.Equal(drawnRight ? 20f : -20f, fin.transform.localPosition.x, 1);
        }
        NoErrors();
    }

    [Fact]
    public void AShipThatFledTheStarshipTurnsAtTheEdgeAgainWhenReused()
    {
        Liftoff(quietSky: true);
        BasicShipObstacle shy = Prefab("CargoShip").GetComponent<BasicShipObstacle>();
        shy.moverType = BasicShipObstacle.MOVERTYPE.avoidShip;
        shy.moveDirection = BasicShipObstacle.MOVEDIR.left;
        shy.avoidanceRange = 300f;
        // Set on the prefab, so both copies below flee the starship and head left at 100 to 200.
        shy.minSpeed = 100f; shy.maxSpeed = 200f;
        // Spawned near the starship, it flees to the edge and stops there; left behind, it goes back to the pool.
        Transform fled = Ahead("Enemies", "CargoShip", 150f, -200f);
        // Spawned 150 ahead and 200 to the left, it runs to the edge; left behind, it goes back to
        // the pool within 5 s.
        Assert.True(WaitUntil(() => !fled.gameObject.activeSelf, 5f));

        // Reused far from the starship, it creeps to the edge and turns there.
        Transform reused = Ahead("Enemies", "CargoShip", 600f, 90f - Ship.transform.position.x);
        Assert.Same(fled, reused);
        Do("wait 0.5");
        // Still right of 75 after 0.5 s heading left, so it reached the edge and turned.
        Assert.True(reused.position.x > 75f, "it turned at the edge");
        NoErrors();
    }

    [Fact]
    public void ABlockTheShipCrackedTakesItsFullHitsAgainWhenItsChunkIsReused()
    {
        Liftoff(quietSky: true);
        Transform chunk = ChunkAhead("RadiationBelt", 200f);
        tk2dSprite block = chunk.Find("PizzaBlock").GetComponent<tk2dSprite>();
        Do("wait 3.5");
        // 3.5 s after spawning the chunk 200 ahead, the ship has hit the block once and cracked
        // it.
        Assert.Equal("block_cracked", block.CurrentSprite.name);
        Assert.True(WaitUntil(() => !chunk.gameObject.activeSelf, 8f));

        Assert.Same(chunk, ChunkAhead("RadiationBelt", 200f));
        // The reused chunk's block is back to the uncracked sprite.
        Assert.Equal("block", block.CurrentSprite.name);
        Do("wait 3.5");
        Assert.Equal("block_cracked", block.CurrentSprite.name);
        // One hit cracks it again, and it still shows.
        Assert.True(block.renderer.enabled, "one hit cracks it again, and it stands");
        NoErrors();
    }

    [Fact]
    public void AFlippingConveyorStepsEveryOtherFlipAndACounterClockwiseSatelliteOrbitsThatWay()
    {
        Liftoff(quietSky: true);
        Transform yard = ChunkPrefab("Scrapyard");
        // Both changes are on the prefab, so the yard spawned 150 below the ship has them.
        yard.GetComponentInChildren<Conveyor>().useFlipMovement = true;
        yard.GetComponentInChildren<BasicOrbit>().direction = BasicOrbit.DIR.counterClockwise;
        yard = ChunkAhead("Scrapyard", -150f);
        Transform belt = yard.GetComponentInChildren<Conveyor>().transform, satellite = yard.GetComponentInChildren<BasicOrbit>().transform;
        ConveyorBeltPiece piece = belt.GetComponentInChildren<ConveyorBeltPiece>();

        float x = belt.position.x;
        int steps = 0, flips = 0;
        bool flipped = false;
        for (int i = 0; i < 60; i++)
        {
            Host.Step();
            // Counts each change of the belt's x as a step and each change of the first piece's
            // FlipX as a flip, over 60 steps.
            if (belt.position.x != x) { steps++; x = belt.position.x; }
            if (piece.mySprite.FlipX != flipped) { flips++; flipped = !flipped; }
        }
        Assert.InRange(flips, 4, 7);
        // Integer division gives the range: with 5 flips, 2 or 3 steps are allowed.
        Assert.InRange(steps, (flips - 1) / 2, (flips + 1) / 2);

        // At 50 degrees a second, a fifth of a second turns it 10 degrees counter-clockwise about its hub.
        Vector3 hub = satellite.parent.position;
        float angle = Mathf.Atan2(satellite.position.y - hub.y, satellite.position.x - hub.x) * Mathf.Rad2Deg;
        Do("wait 0.2");
        // Compared to 0 decimal places, so the angle must match to within half a degree after
        // rounding.
        Assert.Equal(angle + 10f, Mathf.Atan2(satellite.position.y - hub.y, satellite.position.x - hub.x) * Mathf.Rad2Deg, 0);
        NoErrors();
    }

    [Fact]
    public void ACargoShipsAntennaRattlesInItsPlace()
    {
        Liftoff(quietSky: true);
        Transform antenna = Ahead("Enemies", "CargoShip", 2000f).Find("CargoAntenna");
        Vector3 place = antenna.localPosition;
        // Across 180 steps the antenna never strays more than 1.01 from its rest position on
        // either axis.
        for (int i = 0; i < 180; i++)
        {
            Host.Step();
            Assert.InRange(antenna.localPosition.x, place.x - 1.01f, place.x + 1.01f);
            Assert.InRange(antenna.localPosition.y, place.y - 1.01f, place.y + 1.01f);
        }
        NoErrors();
    }

    [Fact]
    public void APulsingGlowFadesOutAndBackInAgain()
    {
        Open(1);
        Starglow prefab = Prefab("Starglow").GetComponent<Starglow>();
        // Randomness is turned off on the prefab so the glow only pulses in place.
        prefab.randomDist = prefab.randomMovement = prefab.randomBlink = false;
        prefab.movePattern = Starglow.MOVEPATTERN.unmoving;
        prefab.blink = Starglow.BLINK.pulse;
        tk2dSprite glow = PoolManager.Pools["Ambient"].Spawn(prefab.transform, new Vector3(300f, 600f, 0f), Quaternion.identity).GetComponent<tk2dSprite>();
        // From 0.8 it pulses down to 0.2 and up to 1, each way within 5 s, and goes on pulsing.
        Do("wait 10");
        float alpha = glow.color.a;
        Do("wait 0.5");
        // 10 s covers a full pulse down and up; a different alpha half a second later shows it is
        // still pulsing.
        Assert.NotEqual(alpha, glow.color.a);
        NoErrors();
    }

    [Fact]
    public void ABobbingBalloonsShadowShrinksAsItRisesAndGrowsBackAsItFalls()
    {
        Open(1);
        Do("wait 1");
        Transform balloon = PoolManager.Pools["Ambient"].Spawn(Prefab("Balloon"), new Vector3(300f, 600f, 0f), Quaternion.identity);
        Transform shadow = balloon.Find("BalloonShadow");
        float last = shadow.localScale.x, least = last;
        for (int i = 0; i < 60 * 4; i++)
        {
            Host.Step();
            // The shadow's scale changes by at most 0.05 per step, so it shrinks and grows
            // smoothly.
            Assert.InRange(shadow.localScale.x - last, -0.05f, 0.05f);
            last = shadow.localScale.x;
            least = Mathf.Min(least, last);
        }
        // Over 240 steps the smallest scale reached is 0.7, to two decimal places.
        Assert.Equal(0.7f, least, 2);
        NoErrors();
    }

    [Fact]
    public void PauseStopsTheRunAndResumeBringsBackTheSameState()
    {
        Liftoff();
        Do("tap PauseButtonFinal");
        float y = Ship.YHeight;
        Do("wait 1");
        Assert.Contains("PausedLabel: PAUSED", Screen());
        // While paused, time scale is 0, the ship's height does not change, and a 100 hit costs no
        // heat.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(y, Ship.YHeight);
        Ship.HitShip(100f, 0f, false, "test", false, 0);
        Assert.Equal(1000f, Ship.CurrentHeat);

        Do("tap ResumeButton", "wait 1");
        Assert.DoesNotContain("PAUSED", Screen());
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);
        // One second after resuming, the ship has climbed over 300.
        Assert.True(Ship.YHeight > y + 300f);

        // The app going to the background pauses too; a delivery lane comes back as a delivery lane.
        GameManager.GameState = GameManager.GAMESTATES.flyingDelivery;
        Do("pause", "resume", "wait 1");
        Assert.Contains("PausedLabel: PAUSED", Screen());
        Do("tap ResumeButton");
        Assert.Equal(GameManager.GAMESTATES.flyingDelivery, GameManager.GameState);
        Assert.Equal(1f, Time.timeScale);

        // Quitting from the pause menu leaves a menu that launches the next flight.
        Do("tap PauseButtonFinal", "tap QuitButton", "wait 3", "tap LaunchButton", "wait 6");
        Assert.Equal(1, Application.loadedLevel);
        NoErrors();
    }

    [Fact]
    public void TheLevelSendsTheLastChunkByItsRateAndItsBeaconWithOneAnimatorLightsAtATouch()
    {
        Liftoff(quietSky: true);
        // The props chunk, last in the list, gets rate 1 so it comes within 30 s.
        GameManager.LevelManagerRef.sectors[0].chunks.First(c => c.label == "props").rate = 1;
        AnimationTrigger beacon = ChunkPrefab("Scrapyard").GetComponentInChildren<AnimationTrigger>();
        // The beacon's first animator becomes its single animator, and the animator list is
        // emptied.
        beacon.animator = beacon.animators[0];
        beacon.animators = new tk2dSpriteAnimator[0];
        // The level's count under "Sector0props" shows a props chunk was sent.
        Assert.True(WaitUntil(() => PlayerPrefs.GetInt("Sector0props") > 0, 30f), "the scrapyard, last in the list, comes");

        Transform yard = PoolManager.Pools["Chunks"].transform.Cast<Transform>().First(t => t.gameObject.activeSelf && t.name.StartsWith("Scrapyard"));
        tk2dSpriteAnimator light = yard.GetComponentInChildren<AnimationTrigger>().animator;
        bool lit = false;
        // Steps until the ship is 100 past the light, at most 600 steps, noting whether the light
        // ever played.
        for (int frame = 0; frame < 60 * 10 && Ship.YHeight < light.transform.position.y + 100f; frame++) { Host.Step(); lit |= light.Playing; }
        Assert.True(lit, "the beacon's light plays as the ship touches it");
        NoErrors();
    }

    [Fact]
    public void TheLegacySpawnerPicksEveryVariantAndAChoiceEnablesOneOfItsSpawnersEachTime()
    {
        Open(1);
        Do("wait 1");
        // The debris spawner with a second variant, an asteroid (the names given whole).
        PoolManager.Pools["Enemies"].prefabs.Add(Prefab("Asteroid"));
        Spawner legacy = ChunkAhead("ShippingLane", 6000f).GetComponentInChildren<Spawner>();
        // The empty prefix makes the variant names the full prefab names.
        legacy.spawnEditorViews[0].spawnPrefix = "";
        legacy.variantList = new[] { "DebrisSmall", "Asteroid" };
        // Ten calls to Create give each of the two variants room to come up.
        for (int i = 0; i < 10; i++) legacy.Create();
        Assert.Contains("DebrisSmall", Spawned("Enemies"));
        Assert.Contains("Asteroid", Spawned("Enemies"));

        // Crates or mines: each spawn of the chunk enables one of the two.
        for (int i = 0; i < 6; i++)
        {
            Transform swoop = ChunkAhead("SwoopPath", 6000f);
            SpawnerChoice choice = swoop.GetComponentInChildren<SpawnerChoice>();
            // Exactly one choice is enabled, whether it holds a spawner or a spawn area.
            Assert.Single(choice.choices, c => c.spawner != null ? c.spawner.enabled : c.spawnArea.enabled);
            // Despawned so the next pass reuses it and the choice is made anew.
            PoolManager.Pools["Chunks"].Despawn(swoop);
        }
        NoErrors();
    }

    [Fact]
    public void SpawnersKeepTheirSplineTheirStoredColliderAndTakeAPointEvenWhenNoneIsClear()
    {
        Open(1);
        Do("wait 1");
        // The zone spawner keeps a box collider for its copies and has no spawn points to choose from.
        SpawnerNew zone = ChunkPrefab("RadiationBelt").GetComponentsInChildren<SpawnerNew>().First(s => s.name == "ZoneSpawner");
        zone.hasCollider = true;
        zone.colliderType = SpawnerNew.COLLIDERTYPE.box;
        zone.colliderIsTrigger = true;
        zone.colliderBoxSize = new Vector3(100f, 100f, 50f);
        // With random choice and no spawn points, the spawner still has to take a point.
        zone.positionType = SpawnerNew.POSITIONTYPE.randChoice;
        // Every lane point lies near the lane spawner's own last point.
        SpawnerNew lane = ChunkPrefab("ShippingLane").GetComponentInChildren<SpawnerNew>();
        lane.avoidSamePointAsPrev = true;
        lane.previousSpawners = new[] { lane };
        // Each lane point is kept within 1000 of the spawner's own last point.
        lane.previousVariance = 1000f;

        Transform path = ChunkAhead("SwoopPath", 6000f);
        ChunkAhead("RadiationBelt", 6000f);
        ChunkAhead("ShippingLane", 6000f);
        Do("wait 0.1");
        // A second Create on the swoop spawner, so two swoopers share the path.
        path.GetComponentsInChildren<SpawnerNew>().First(s => s.name == "SwoopSpawner").Create();
        Do("wait 0.1");

        Transform[] swoopers = PoolManager.Pools["Enemies"].transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name == "Swooper").ToArray();
        Assert.Equal(2, swoopers.Length);
        // Each swooper has exactly one controller, and it uses the path chunk's spline.
        Assert.All(swoopers, s => Assert.Same(path.GetComponentInChildren<BezierSplineComponent>(), Assert.Single(s.GetComponents<BezierController>()).spline));
        Transform cloud = PoolManager.Pools["Enemies"].transform.Cast<Transform>().Single(t => t.gameObject.activeSelf && t.name == "RadiationZone");
        // The zone copy carries the stored 100 × 100 × 50 box.
        Assert.Equal(new Vector3(100f, 100f, 50f), cloud.GetComponent<BoxCollider>().size);
        Assert.Contains(Spawned("Enemies"), n => n == "CargoShip" || n == "TowShip");
        NoErrors();
    }

    [Fact]
    public void ASpawnerPlacedInTheFlightSceneCreatesWhenTheMenuLaunchesIt()
    {
        // Scene 1 is rebuilt with a spawner placed in it, so the menu's launch loads that version.
        Host.RegisterScene(1, () =>
        {
            FlightScene.Build(false);
            SpawnerNew placed = Make.Child<SpawnerNew>("PadSpawner", null, 100f, 400f);
            placed.prefabList = new[] { Make.Prefab(new GameObject("PadLamp")).transform };
            placed.poolName = "Ambient";
        });
        Open(0);
        Do("wait 2", "tap LaunchButton", "wait 5");
        Assert.Equal(1, Application.loadedLevel);
        // The lamp being active in the Ambient pool shows the placed spawner created it.
        Assert.Contains("PadLamp", Spawned("Ambient"));
        NoErrors();
    }

    // ---- the ship's rules the run rests on ----

    [Fact]
    public void AHitWhileImmuneCostsNothingUntilTheImmunityRunsOut()
    {
        Liftoff();
        // The hit costs 100 heat and drops VertSpeed to 200, and the ship is left frame immune.
        Ship.HitShip(100f, 0.5f, false, "rock", false, 0);
        Assert.Equal(900f, Ship.CurrentHeat);
        Assert.Equal(200f, Ship.VertSpeed, 1);
        Assert.True(Ship.FrameImmune);
        Do("wait 0.5");
        Ship.HitShip(100f, 0.5f, false, "rock", false, 0);
        // A second hit half a second later still leaves 900.
        Assert.Equal(900f, Ship.CurrentHeat);
        // The HUD shows 900 K after a tenth of a second.
        Assert.Contains("Temperature: 900 K", Do("wait 0.1", "screen"));
        NoErrors();
    }

    [Fact]
    public void AShieldTakesTheHitInsteadOfHeatAndGoesDarkInTheHud()
    {
        Open(1);
        GameManager.AddToAbilityUnlocks(9011);
        // Opened again after the unlock, so the ship starts with two shields.
        Open(1);
        Assert.Equal(2, Ship.shieldAmount);
        Do("wait 1", "tap LiftoffButton", "wait 1");
        ShieldUI row = Object.FindObjectOfType<ShieldUI>();
        Assert.Equal(2, row.threeSprites.Count(s => s.enabled));

        Ship.HitShip(150f, 0f, false, "rock", false, 0);
        // The first hit takes a shield and leaves the heat at 1000; the second icon turns to
        // shield_off.
        Assert.Equal(1000f, Ship.CurrentHeat);
        Assert.Equal(1, Ship.CurrentShields);
        Assert.True(Ship.ShieldImmune);
        Assert.Equal("shield_off", row.threeSprites[1].spriteName);
        // The 1.1 s waits let each shield immunity lapse, so the next hit counts.
        Do("wait 1.1");
        Ship.HitShip(150f, 0f, false, "rock", false, 0);
        Do("wait 1.1");
        Ship.HitShip(150f, 0f, false, "rock", false, 0);
        Assert.Equal(0, Ship.CurrentShields);
        // With both shields gone, the third hit costs 150 heat: 1000 drops to 850.
        Assert.Equal(850f, Ship.CurrentHeat);
        Do("wait 0.1");
        ShieldTracker icons = Object.FindObjectOfType<ShieldTracker>();
        // Every shield icon in the tracker is dark.
        Assert.All(icons.shieldElements, e => Assert.False(e.sprites[0].enabled));
        NoErrors();
    }

}
