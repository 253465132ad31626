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
    public FlightRunTests() => TipsSeen();

    /// <summary>The flight from the title screen to liftoff. Deliveries are held back: their chunks are another job.</summary>
    void Liftoff(bool quietSky = false)
    {
        Open(1);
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
        foreach (string pool in new[] { "Helpers", "Enemies", "Particles", "Ambient" })
            foreach (Transform t in PoolManager.Pools[pool].prefabs)
                if (t.name == name) return t;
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

    static string[] Spawned(string pool) =>
        PoolManager.Pools[pool].transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

    [Fact]
    public void TiltSteersTheClimbingShipWithinTheClampAndTheHudFollows()
    {
        Liftoff();
        string hud = Screen();
        Assert.Contains("Speed: 00112928", hud);
        Assert.Contains("Temperature: 1000 K", hud);
        Assert.Contains("CurrentFuel: 100", hud);
        Assert.Contains("TickerDefaultText: PIZZA STARSHIP NEWS", hud);

        Do("tilt 0.25", "wait 5.5");
        Assert.InRange(Ship.transform.position.x, 424f, 426f);
        Assert.Contains("Ship_Default00", Do("show Starship"));
        Do("tilt -0.25", "wait 0.3");
        Assert.True(Ship.ShipSprite.scale.x < 0f, "leaning left mirrors the lean frame");
        Assert.NotEqual("Ship_Default00", Ship.ShipSprite.CurrentSprite.name);
        Do("wait 5");
        Assert.InRange(Ship.transform.position.x, 200.5f, 203f);

        // A tilt past the clamp steers no further than the clamp.
        Do("tilt 2", "wait 6");
        Assert.InRange(Ship.transform.position.x, 424f, 426f);
        Assert.Equal(Ship.transform.position.y - FlightScene.PadHeight, GameManager.FollowCam.transform.position.y, 1);
        NoErrors();
    }

    [Fact]
    public void SpeedStepsUpEveryTenThousandUnitsClimbed()
    {
        Liftoff(quietSky: true);
        Do("wait 23");
        Assert.Contains("Speed: 00112928", Screen());
        Do("wait 4");
        Assert.Equal(425f, Ship.FullVertSpeed);
        Assert.Contains("Speed: 00119986", Screen());
        NoErrors();
    }

    [Fact]
    public void TheLevelStreamsChunksAheadWithTheirContentAndDropsThemBehindWhileTheTickerRuns()
    {
        Liftoff();
        Transform first = StreamedChunks().OrderBy(c => c.position.y).First();
        float firstY = first.position.y;
        string screens = "";
        for (int i = 0; i < 16; i++) screens += Do("wait 1", "screen");
        Assert.Matches("Ticker(Traffic|Weather)Text: ", screens);
        Assert.True(!first.gameObject.activeSelf || first.position.y > firstY, "the first chunk went back to the pool once passed");
        Transform[] chunks = StreamedChunks();
        Assert.NotEmpty(chunks);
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
        Assert.Contains("Temperature: 850 K", Screen());
        Assert.Contains("Explosion", Spawned("Particles"));
        Do("wait 1");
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
        Assert.True(meter.radialBar.enabled && meter.cautionSprite.enabled, "the meter shows caution in the zone");
        Assert.True(meter.radialBar.fillAmount < meter.startValue);
        Assert.InRange(Ship.CurrentHeat, 800f, 999f);
        Do("wait 2");
        Assert.False(meter.radialBar.enabled, "the meter fades once the ship is out");

        // The zone counts the share of heat taken since entry; past the threshold the meter warns.
        float entry = Ship.CurrentHeat;
        for (int i = 0; i < 60; i++)
        {
            Ship.HitShip(entry * 0.9f, 0f, true, "zone", false, 0);
            Host.Step();
        }
        Assert.InRange(Ship.CurrentHeat, entry * 0.1f - 1f, entry * 0.1f + 1f);
        Assert.Equal(0.9f, Ship.ZoneDamageAmount, 2);
        Assert.True(meter.warningSprite.enabled && !meter.cautionSprite.enabled, "past the threshold the meter warns");
        Host.Step();
        Assert.Equal(0f, Ship.ZoneDamageAmount);
        NoErrors();
    }

    [Fact]
    public void ARadiationTintHoldsTheCameraFilterWhileAnotherTintIsOutOfRange()
    {
        Liftoff(quietSky: true);
        Chunk belt = GameManager.LevelManagerRef.sectors[0].chunks.First(c => c.label == "zone").chunk;
        GameObject tint = belt.GetComponentsInChildren<PhotoFilterDistance>(true)[0].gameObject;
        Object.Instantiate(tint, Ship.transform.position + new Vector3(0f, 100f, 0f), Quaternion.identity);
        Object.Instantiate(tint, Ship.transform.position + new Vector3(0f, 20000f, 0f), Quaternion.identity);
        Do("wait 0.5");
        CC_PhotoFilter filter = GameManager.FollowCam.photoFilterRef;
        Assert.True(filter.enabled, "the tint the ship is in keeps the filter on");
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

        Ship.HitShip(5000f, 0f, false, "test", false, 0);
        Do("wait 2", "tap RestartButton", "wait 2");
        Assert.Contains("NewIngredientNumber: 1", Screen());
        NoErrors();
    }

    [Fact]
    public void LeftoverHeatHomesInFromWithinItsRangeOnlyEvenWhenReused()
    {
        Liftoff();
        GameObject magnet = Ship.GetComponentsInChildren<FuelMagnetEffect>(true)[0].gameObject;
        // Left just behind the climbing ship, it still catches up.
        Transform heat = Ahead("Helpers", "LeftoverHeat", -60f, 40f);
        bool magnetShown = false;
        for (int i = 0; i < 60 && heat.gameObject.activeSelf; i++) { Host.Step(); magnetShown |= magnet.activeSelf; }
        Assert.True(magnetShown, "the magnet shows while the heat homes in");
        Assert.Contains("CurrentFuel: 115", Screen());

        Transform reused = Ahead("Helpers", "LeftoverHeat", 300f, 250f);
        Assert.Same(heat, reused);
        Do("wait 1");
        Assert.True(reused.position.x > Ship.transform.position.x + 200f, "heat out of range drifts on");
        Assert.Contains("CurrentFuel: 115", Screen());
        NoErrors();
    }

    [Fact]
    public void ATugHangsItsCrateOnItsTrailingSide()
    {
        Liftoff();
        Transform left = Ahead("Enemies", "TowShip", 600f, 150f);
        Transform right = Ahead("Enemies", "TowShip", 900f, -150f);
        Do("wait 0.2");
        Assert.True(left.GetComponentInChildren<Crate>().transform.position.x > left.position.x + 60f, "moving left, the crate trails on the right");
        Assert.True(right.GetComponentInChildren<Crate>().transform.position.x < right.position.x - 60f, "moving right, the crate trails on the left");
        NoErrors();
    }

    [Fact]
    public void ACargoShipsAntennaRattlesInItsPlace()
    {
        Liftoff(quietSky: true);
        Transform antenna = Ahead("Enemies", "CargoShip", 2000f).Find("CargoAntenna");
        Vector3 place = antenna.localPosition;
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
        prefab.randomDist = prefab.randomMovement = prefab.randomBlink = false;
        prefab.movePattern = Starglow.MOVEPATTERN.unmoving;
        prefab.blink = Starglow.BLINK.pulse;
        tk2dSprite glow = PoolManager.Pools["Ambient"].Spawn(prefab.transform, new Vector3(300f, 600f, 0f), Quaternion.identity).GetComponent<tk2dSprite>();
        // From 0.8 it pulses down to 0.2 and up to 1, each way within 5 s, and goes on pulsing.
        Do("wait 10");
        float alpha = glow.color.a;
        Do("wait 0.5");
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
            Assert.InRange(shadow.localScale.x - last, -0.05f, 0.05f);
            last = shadow.localScale.x;
            least = Mathf.Min(least, last);
        }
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
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(y, Ship.YHeight);
        Ship.HitShip(100f, 0f, false, "test", false, 0);
        Assert.Equal(1000f, Ship.CurrentHeat);

        Do("tap ResumeButton", "wait 1");
        Assert.DoesNotContain("PAUSED", Screen());
        Assert.Equal(GameManager.GAMESTATES.flyingNormal, GameManager.GameState);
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

    // ---- the ship's rules the run rests on ----

    [Fact]
    public void AHitWhileImmuneCostsNothingUntilTheImmunityRunsOut()
    {
        Liftoff();
        Ship.HitShip(100f, 0.5f, false, "rock", false, 0);
        Assert.Equal(900f, Ship.CurrentHeat);
        Assert.Equal(200f, Ship.VertSpeed, 1);
        Assert.True(Ship.FrameImmune);
        Do("wait 0.5");
        Ship.HitShip(100f, 0.5f, false, "rock", false, 0);
        Assert.Equal(900f, Ship.CurrentHeat);
        Assert.Contains("Temperature: 900 K", Do("wait 0.1", "screen"));
        NoErrors();
    }

    [Fact]
    public void AShieldTakesTheHitInsteadOfHeatAndGoesDarkInTheHud()
    {
        Open(1);
        GameManager.AddToAbilityUnlocks(9011);
        Open(1);
        Assert.Equal(2, Ship.shieldAmount);
        Do("wait 1", "tap LiftoffButton", "wait 1");
        ShieldUI row = Object.FindObjectOfType<ShieldUI>();
        Assert.Equal(2, row.threeSprites.Count(s => s.enabled));

        Ship.HitShip(150f, 0f, false, "rock", false, 0);
        Assert.Equal(1000f, Ship.CurrentHeat);
        Assert.Equal(1, Ship.CurrentShields);
        Assert.True(Ship.ShieldImmune);
        Assert.Equal("shield_off", row.threeSprites[1].spriteName);
        Do("wait 1.1");
        Ship.HitShip(150f, 0f, false, "rock", false, 0);
        Do("wait 1.1");
        Ship.HitShip(150f, 0f, false, "rock", false, 0);
        Assert.Equal(0, Ship.CurrentShields);
        Assert.Equal(850f, Ship.CurrentHeat);
        Do("wait 0.1");
        ShieldTracker icons = Object.FindObjectOfType<ShieldTracker>();
        Assert.All(icons.shieldElements, e => Assert.False(e.sprites[0].enabled));
        NoErrors();
    }

}
