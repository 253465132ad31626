// The flight scene's abilities: the ship's flight actions (the active ability the menu equips), the parts
// the passive upgrades use, the standstill enemy, the later sectors with their start chunks, the warp, the
// freeway, cloud and mega-reset chunks, and the level end.
using UnityEngine;

public static partial class FlightScene
{
    /// <summary>The active abilities the menu can equip (GameManager.ActiveStarshipAbility).</summary>
    public const int BlasterAbility = 9003, PhaseShiftAbility = 9018;

    static partial void Abilities(Parts p)
    {
        FlightActions(p);
        Passives(p);
        EmrOverlay(p);
        StandstillEnemy(p);
        Sectors(p);
        LevelEnd(p);
    }

    static void FlightActions(Parts p)
    {
        Transform ship = p.ship.transform;

        // The blaster: a gun over the nose firing wobbling bullets that blast obstacles, with a muzzle flash.
        tk2dSprite bullet = Sprite("ShipBullet", null, "ShipBullet", 12f, 24f);
        bullet.gameObject.tag = "UserWeapon";
        Trigger(bullet.gameObject, 12f, 24f);
        Projectile shot = bullet.gameObject.AddComponent<Projectile>();
        shot.speed = 900f;
        shot.destroyOnHit = true;
        bullet.gameObject.AddComponent<BulletWobble>();
        Make.Prefab(bullet.gameObject);

        GameObject blasterObject = Make.Object("Blaster", ship, 0f, 50f);
        FiringPower blaster = blasterObject.AddComponent<FiringPower>();
        blaster.fireSound = "PizzaLaser";
        FiringMechanism gun = Make.Child<FiringMechanism>("Gun", blasterObject.transform);
        gun.objectToFire = bullet.gameObject;
        blaster.firingMechanisms = new[] { gun };
        tk2dSprite flash = Sprite("MuzzleFlash", blasterObject.transform, "MuzzleFlash", 30f, 30f);
        RunAnimator(flash.gameObject, "Flash", 3, 20f, false);
        blaster.muzzleFlash = flash.gameObject.AddComponent<MuzzleFlash>();
        blasterObject.SetActive(false);

        // The phase shift: the plain power (a glow); the ship shrinks and passes through while it runs.
        GameObject phaseObject = Make.Object("PhaseShift", ship);
        StarshipPower phase = phaseObject.AddComponent<StarshipPower>();
        phase.damageImmune = true;
        Sprite("PhaseGlow", phaseObject.transform, "PhaseGlow", 80f, 110f);
        phaseObject.SetActive(false);

        p.ship.flightActions = new[]
        {
            new Starship.FlightAction { abilityID = BlasterAbility, power = blaster },
            new Starship.FlightAction { abilityID = PhaseShiftAbility, power = phase, phaseShift = true, fuelPerSecond = 30f },
        };
    }

    static void Passives(Parts p)
    {
        Transform ship = p.ship.transform;

        // Barrel roll module: a hard tilt leaves the ship this far behind where it steers, and it rolls there.
        p.ship.GetComponent<TiltControl>().barrelRollRange = 40f;
        tk2dSprite roll = Sprite("BarrelRoll", ship, "BarrelRoll", 70f, 90f);
        roll.GetComponent<Renderer>().enabled = false;
        roll.gameObject.tag = "UserWeapon";
        Trigger(roll.gameObject, 70f, 90f).enabled = false;
        // Frame events: 1 half-transparent far frame, 2 opaque mid frame, 3 the centre frame again.
        RunAnimator(roll.gameObject, "Roll", 4, 8f, false, RunEvent(number: 1), null, RunEvent(number: 2), RunEvent(number: 3));
        roll.gameObject.AddComponent<BarrelRoll>();

        UISprite rollIcon = Make.Sprite("BarrelRollIndicator", p.hud, "barrelroll_frame", -260f, -300f);
        BarrelRollIndicator indicator = rollIcon.gameObject.AddComponent<BarrelRollIndicator>();
        indicator.starters = Make.Children<UISprite>("Starter", rollIcon.transform, 4);
        foreach (UISprite s in indicator.starters) s.enabled = false;
        indicator.feather = Make.Sprite("Feather", rollIcon.transform, "barrelroll_feather");
        indicator.feather.enabled = false;
        indicator.alphaAnim = Make.Fade(indicator.feather.gameObject, 1f, 0f);
        // It sits above the first shield lit in the shield row, else on its base.
        indicator.shieldWidgets = System.Array.ConvertAll(p.ship.shieldUI.threeSprites, s => (UIWidget)s);
        indicator.bottomWidget = Make.Sprite("BarrelRollBase", p.hud, "", -260f, -380f);
        p.ship.barrelRollIndicator = indicator;

        // Screen-clearing shield: a lost shield sends out a growing sphere that blasts what it meets, with its bubble.
        tk2dSprite bubble = Sprite("HypershieldBubble", null, "HypershieldBubble", 200f, 200f);
        bubble.gameObject.AddComponent<HypershieldBubble>();
        Make.Prefab(bubble.gameObject);
        GameObject shield = Make.Object("HyperShield", ship);
        shield.tag = "UserWeapon";
        shield.AddComponent<SphereCollider>().isTrigger = true;
        shield.AddComponent<HyperShield>().bubblePrefab = bubble.transform;
        shield.SetActive(false);
    }

    /// <summary>The emergency matter reconstitutor's overlay: warning, countdown and the hearts that hits fill.</summary>
    static void EmrOverlay(Parts p)
    {
        LevelManager level = p.common.levelManager;
        EMRHandler emr = level.emrHandler;
        GameObject overlay = emr.gameObject;
        emr.warningLabel.text = "HEAT LOST";
        emr.hitThingsLabel.text = "HIT THINGS TO RECONSTITUTE";
        emr.secondaryWarningColor = Color.red;
        emr.panelAlpha = Make.Fade(overlay, 1f, 0f, 0.4f);
        // When enough hits reconstitute the ship, the overlay shrinks away and is put by.
        emr.emrScale = Make.Scale(overlay, Vector3.one, Vector3.zero, 0.3f);
        emr.emrScale.onFinished.Add(new EventDelegate(emr, "EndGood"));
        emr.bgTweens = new[] { Make.Tween<TweenColor>(Make.Sprite("EMRBackground", overlay.transform, "white").gameObject, 0.5f) };
        emr.bgTweens[0].to = Color.red;
        emr.hearts = new EMRHandler.Heart[p.ship.emrNumEnemiesRequired];
        for (int i = 0; i < emr.hearts.Length; i++)
        {
            Transform slot = Make.Object("Heart" + i, overlay.transform, -60f + 60f * i, -100f).transform;
            var heart = new EMRHandler.Heart { glow = Make.Sprite("Glow", slot, "heart_glow"), inner = Make.Sprite("Inner", slot, "heart") };
            heart.glowAlpha = Make.Fade(heart.glow.gameObject, 1f, 0.3f);
            heart.innerScale = Make.Scale(heart.inner.gameObject, Vector3.one * 1.5f, Vector3.one);
            emr.hearts[i] = heart;
        }
        // Pausing hides the overlay and holds its countdown; resuming brings both back.
        p.ui.Find("PauseButtonFinal").GetComponent<PauseButton>().emrMode = Button.EMR.suspendEmrIfActive;
        p.ui.Find("PauseMenu").Find("ResumeButton").GetComponent<Button>().emrMode = Button.EMR.resumeEmrIfActive;
    }

    /// <summary>Standstill prevention: the mine the level drops in front of a ship that holds still too long.</summary>
    static void StandstillEnemy(Parts p)
    {
        tk2dSprite mine = Sprite("StandstillMine", null, "StandstillMine", 60f, 60f);
        Trigger(mine.gameObject, 50f, 50f);
        BasicShipObstacle obstacle = RunObstacle<BasicShipObstacle>(mine.gameObject, 300f, 0.2f, "", 2, 4);
        obstacle.moverType = BasicShipObstacle.MOVERTYPE.constant;
        obstacle.speed = 0f;
        obstacle.cashOnDemolish = 20;
        obstacle.leftoverHeatOnSpecialOnly = true;
        Make.Prefab(mine.gameObject);
        p.common.levelManager.standstillEnemies = new[] { mine.transform };
    }

    static LevelManager.ChunkHandler ChunkEntry(string label, Chunk chunk, int rate) =>
        new LevelManager.ChunkHandler { name = chunk.name, chunk = chunk, rate = rate, label = label };

    /// <summary>A sector after the first: the first sector's chunks, deliveries and backdrops, a start chunk that
    /// announces it, and its own special chunks (each kept from repeating for three picks).</summary>
    static LevelManager.SECTOR LaterSector(LevelManager.SECTOR first, SectorTrigger.Sector which, float endTime, params LevelManager.ChunkHandler[] special)
    {
        Chunk start = ChunkPrefab("Sector" + which + "Start", CommonScene.Height);
        SectorTrigger trigger = Make.Child<SectorTrigger>("SectorTrigger", start.transform, CommonScene.Width / 2f, 100f);
        trigger.sector = which;
        Trigger(trigger.gameObject, CommonScene.Width * 2f, 20f);
        Make.Prefab(start.gameObject);
        var sector = new LevelManager.SECTOR
        {
            endTime = endTime, sectorStartChunk = start.transform,
            minTimeBetweenDeliveries = first.minTimeBetweenDeliveries, maxTimeBetweenDeliveries = first.maxTimeBetweenDeliveries,
            chunks = System.Array.ConvertAll(first.chunks, c => new LevelManager.ChunkHandler { name = c.name, chunk = c.chunk, rate = c.rate, label = c.label }),
            labels = System.Array.ConvertAll(first.labels, l => new LevelManager.LabelHandler { label = l.label, minBeforeRepeat = l.minBeforeRepeat }),
            deliveryChunkNames = first.deliveryChunkNames,
            bgObjectTimeRange = first.bgObjectTimeRange, bgObjectList = first.bgObjectList,
            nebulaTimeRange = first.nebulaTimeRange, nebulaList = first.nebulaList,
            rareTimeRange = first.rareTimeRange, rareList = first.rareList,
        };
        foreach (LevelManager.ChunkHandler c in special) AddChunk(sector, c, 3);
        return sector;
    }

    /// <summary>Sectors two, three and the infinite one after the first, advancing with the distance flown
    /// (Starship.AttemptTime), and the warp from the launch chunk that skips to them.</summary>
    static void Sectors(Parts p)
    {
        LevelManager level = p.common.levelManager;
        LevelManager.SECTOR first = level.sectors[0];
        LevelManager.ChunkHandler freeway = ChunkEntry("freeway", FreewayChunk(), 2), clouds = ChunkEntry("clouds", CloudChunk(), 2);
        LevelManager.SECTOR two = LaterSector(first, SectorTrigger.Sector.two, 40000f, freeway, clouds);
        LevelManager.SECTOR three = LaterSector(first, SectorTrigger.Sector.three, 70000f, ChunkEntry("freeway", freeway.chunk, 2));
        LevelManager.SECTOR infinite = LaterSector(first, SectorTrigger.Sector.infinite, 0f, ChunkEntry("freeway", freeway.chunk, 2));
        // The first sector ends where the warp puts sector two (InitialNewChunkTrigger.sectorTwoStartTime); clouds fill its sky.
        first.endTime = 20000f;
        AddChunk(first, ChunkEntry("clouds", clouds.chunk, 2), 3);
        level.sectors = new[] { first, two, three, infinite };
        level.megaResetChunk = MegaResetChunk().transform;

        // The warp's speed lines fall through the Ambient pool.
        tk2dSprite line = Sprite("WarpLine", null, "WarpLine", 4f, 200f);
        WarpLine warp = line.gameObject.AddComponent<WarpLine>();
        warp.minXScale = 0.5f; warp.maxXScale = 1.5f;
        warp.minYScale = 0.5f; warp.maxYScale = 2f;
        warp.minSpeed = 2000f; warp.maxSpeed = 4000f;
        Make.Prefab(line.gameObject);
        InitialNewChunkTrigger launch = p.ground.GetComponentInChildren<InitialNewChunkTrigger>();
        launch.barObject = line.transform;
        // The launch chunk runs the warp's lines, so it stays until the farthest warp is over.
        Chunk ground = p.ground.GetComponent<Chunk>();
        ground.overrideDisappearTopPoint = true;
        ground.overrideDisappearPosition = Make.Object("WarpEnd", p.ground, 0f, launch.sectorThreeStartTime).transform;
    }

    /// <summary>A freeway: the ship speeds up between its start and end triggers; standstill prevention rests there.</summary>
    static Chunk FreewayChunk()
    {
        Chunk chunk = ChunkPrefab("Freeway", CommonScene.Height * 3f);
        Transform t = chunk.transform;
        float mid = CommonScene.Width / 2f, top = CommonScene.Height * 3f;
        Make.Child<StandstillPreventionBlocker>("StandstillBlocker", t, mid, 0f);
        StandstillOverrideTrigger rest = Make.Child<StandstillOverrideTrigger>("StandstillRest", t, mid, 40f);
        Trigger(rest.gameObject, CommonScene.Width * 2f, 20f);
        FreewayTrigger on = Make.Child<FreewayTrigger>("FreewayStart", t, mid, 80f);
        Trigger(on.gameObject, CommonScene.Width * 2f, 20f);
        FreewayTrigger off = Make.Child<FreewayTrigger>("FreewayEnd", t, mid, top - 80f);
        off.isStart = false;
        Trigger(off.gameObject, CommonScene.Width * 2f, 20f);
        StandstillOverrideTrigger restEnd = Make.Child<StandstillOverrideTrigger>("StandstillRestEnd", t, mid, top - 40f);
        restEnd.isStart = false;
        Trigger(restEnd.gameObject, CommonScene.Width * 2f, 20f);
        Make.Prefab(chunk.gameObject);
        return chunk;
    }

    /// <summary>A cloud bank: turbulence on entry, clouds drifting across, and a weather balloon that pops when hit.</summary>
    static Chunk CloudChunk()
    {
        Chunk chunk = ChunkPrefab("CloudBank", CommonScene.Height * 2f);
        Transform t = chunk.transform;
        CloudTrigger enter = Make.Child<CloudTrigger>("CloudTrigger", t, CommonScene.Width / 2f, 300f);
        Trigger(enter.gameObject, CommonScene.Width * 2f, 20f);
        for (int i = 0; i < 3; i++)
        {
            Cloud cloud = Sprite("Cloud" + i, t, "Cloud", 200f, 90f, 100f + 200f * i, 350f + 400f * i).gameObject.AddComponent<Cloud>();
            cloud.speed = 30f + 20f * i;
            cloud.moveRight = i != 1;
        }
        tk2dSprite balloon = Sprite("WeatherBalloon", t, "WeatherBalloon", 40f, 60f, CommonScene.Width / 2f, 1700f);
        Trigger(balloon.gameObject, 40f, 60f);
        RunAnimator(balloon.gameObject, "Pop", 4, 10f, false);
        balloon.gameObject.AddComponent<CollisionAnimator>();
        Make.Prefab(chunk.gameObject);
        return chunk;
    }

    /// <summary>The chunk the level sends once the ship is far up: its trigger shifts the world down.</summary>
    static Chunk MegaResetChunk()
    {
        Chunk chunk = ChunkPrefab("MegaReset", CommonScene.Height);
        MegaResetTrigger reset = Make.Child<MegaResetTrigger>("MegaResetTrigger", chunk.transform, CommonScene.Width / 2f, 100f);
        Trigger(reset.gameObject, CommonScene.Width * 2f, 20f);
        Make.Prefab(chunk.gameObject);
        return chunk;
    }

    /// <summary>Where the level is not endless: a last delivery lane, then the end where the run completes.</summary>
    static void LevelEnd(Parts p)
    {
        LevelManager level = p.common.levelManager;
        float mid = CommonScene.Width / 2f, h = CommonScene.Height;

        Chunk lane = ChunkPrefab("LevelEndDelivery", h * 2f);
        PizzaMovementArea area = Make.Child<PizzaMovementArea>("LaneArea", lane.transform, mid, 0f);
        area.width = 150f;
        PizzaShipOverrideTrigger laneStart = Make.Child<PizzaShipOverrideTrigger>("LaneStart", lane.transform, mid, 100f);
        laneStart.movementArea = area;
        Trigger(laneStart.gameObject, CommonScene.Width * 2f, 20f);
        PizzaShipOverrideTrigger laneEnd = Make.Child<PizzaShipOverrideTrigger>("LaneEnd", lane.transform, mid, h * 2f - 100f);
        laneEnd.isStart = false;
        Trigger(laneEnd.gameObject, CommonScene.Width * 2f, 20f);
        Make.Prefab(lane.gameObject);
        level.levelEndDeliveryChunks = new[] { lane };

        // The level-complete panel: its banner at once, the button that puts the pad back a little later.
        GameObject panel = Make.Object("LevelCompletePanel", p.ui);
        panel.AddComponent<UIPanel>();
        Make.Label("LevelCompleteLabel", panel.transform, "LEVEL COMPLETE", 0f, 200f);
        RestartButton next = Make.Button<RestartButton>("ContinueButton", panel.transform, 0f, -300f);
        Make.Label("ContinueLabel", next.transform, "CONTINUE");
        next.groundRef = p.ground.gameObject;
        next.elementsToEnable = new[] { p.pad.gameObject };
        next.elementsToDisable = new GameObject[0];
        next.gameObject.SetActive(false);
        panel.SetActive(false);

        GameObject end = Make.Object("LevelEnd");
        Chunk endChunk = end.AddComponent<Chunk>();
        Make.Child<ChunkTop>("ChunkTop", end.transform, 0f, h * 2f);
        LevelCompleteTrigger complete = Make.Child<LevelCompleteTrigger>("LevelCompleteTrigger", end.transform, mid, 100f);
        Trigger(complete.gameObject, CommonScene.Width * 2f, 20f);
        complete.starshipResetDelay = 4f;
        complete.timedActions = new[]
        {
            new LevelCompleteTrigger.TimedActions { objectToEnable = panel, objectToDisable = p.hud.gameObject },
            new LevelCompleteTrigger.TimedActions { objectToEnable = next.gameObject, delay = 2f },
        };
        Make.Prefab(end);
        level.levelEndChunk = endChunk;
    }
}
