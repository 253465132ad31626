// The flight scene's run: the HUD of the climb (fuel, shields, ticker, zone meter), the ship's parts for it,
// the background (stars, shooting stars, sky tiles, ground traffic), sector 1's chunks with their spawners,
// obstacles, enemies, pickups and props, and the effects they spawn by name.
using PathologicalGames;
using UnityEngine;

public static partial class FlightScene
{
    /// <summary>
    /// Builds the run in a fixed order because later steps read what earlier ones put into the
    /// shared RunContent. RunEffects creates it with spark and puff. RunPickups adds the two
    /// crates. RunEnemies needs the towed crate for the tug's spawner and the puff for the enemy
    /// shot. RunChunks places nearly everything and uses spark for the smokestack. RunBackground
    /// also comes before RunChunks, since the radiation tint marker works on the camera filter set
    /// up there.
    /// </summary>
    static partial void Run(Parts p)
    {
        RunHud(p);
        RunShipParts(p);
        RunBackground(p);
        RunContent c = RunEffects(p);
        RunPickups(p, c);
        RunEnemies(p, c);
        RunChunks(p, c);
    }

    /// <summary>The prefabs the chunks of the run share.</summary>
    class RunContent
    {
        /// <summary>
        /// Filled in three stages: spark and puff by RunEffects, crate and towedCrate by
        /// RunPickups, and bullet plus every field on the next line by RunEnemies. Reading a field
        /// before its stage has run gives null.
        /// </summary>
        public Transform spark, puff, crate, towedCrate, bullet;
        public Transform asteroid, mine, cargoShip, debris, towShip, swooper, gate, hover, turret, tumbleweed, zone;
    }

    // ---- small builders ----

    static SphereCollider RunSphere(GameObject g, float radius)
    {
        // Every sphere made here is a trigger, so overlaps raise trigger events instead of pushing
        // bodies apart; the radius is in the object's local units.
        SphereCollider c = g.AddComponent<SphereCollider>();
        c.isTrigger = true;
        c.radius = radius;
        return c;
    }

    /// <summary>An animator with one clip (frames without art); events on the frames listed.</summary>
    static tk2dSpriteAnimator RunAnimator(GameObject g, string clip, int frames, float fps, bool loop, params tk2dSpriteAnimationFrame[] events)
    {
        // Each call gives the object its own new library holding only this clip, so the clip name
        // passed is the only one the animator can play.
        tk2dSpriteAnimator a = g.AddComponent<tk2dSpriteAnimator>();
        var c = new tk2dSpriteAnimationClip { name = clip, fps = fps, wrapMode = loop ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once };
        c.frames = new tk2dSpriteAnimationFrame[frames];
        // Frame i takes events[i] when an event was passed at that position and is not null;
        // otherwise it gets a blank frame. Events past the frame count are dropped. Example: 4
        // frames with (null, RunEvent(number: 1), null, RunEvent(number: 0)) gives events on
        // frames 1 and 3 only, carrying ints 1 and 0.
        for (int i = 0; i < frames; i++) c.frames[i] = i < events.Length && events[i] != null ? events[i] : new tk2dSpriteAnimationFrame();
        a.Library = new tk2dSpriteAnimation();
        a.Library.clips.Add(c);
        return a;
    }

    /// <summary>
    /// Every frame made here has triggerEvent set. The defaults give an empty info string, value 0
    /// and number 1, so RunEvent("WhiteFlash", 0.1f) carries info WhiteFlash, float 0.1 and int 1.
    /// </summary>
    static tk2dSpriteAnimationFrame RunEvent(string info = "", float value = 0f, int number = 1) =>
        new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = info, eventFloat = value, eventInt = number };

    /// <summary>
    /// A legacy Animation holding one empty clip of the given length, set both as the default clip
    /// and as the only entry in clips, so playing it by that name finds it; no curves are added
    /// here.
    /// </summary>
    static Animation RunAnimation(GameObject g, string clip, float length)
    {
        Animation a = g.AddComponent<Animation>();
        a.clip = new AnimationClip { name = clip, length = length };
        a.clips = new[] { a.clip };
        return a;
    }

    /// <summary>
    /// Makes n sprites named prefix plus index, offset by i * dx, with the prefix also passed as
    /// the sprite argument. Example: ("Shield3_", parent, 3, 30) gives Shield3_0, Shield3_1 and
    /// Shield3_2 at offsets 0, 30 and 60.
    /// </summary>
    static UISprite[] RunSprites(string prefix, Transform parent, int n, float dx)
    {
        var list = new UISprite[n];
        for (int i = 0; i < n; i++) list[i] = Make.Sprite(prefix + i, parent, prefix, i * dx);
        return list;
    }

    // ---- HUD ----

    static void RunHud(Parts p)
    {
        // Every HUD element below hangs under p.hud, and their numbers are offsets within it.
        Transform hud = p.hud;

        // Fuel: the tanks bought, the bar of the ability, the number, the backgrounds behind them.
        GameObject tanks = Make.Object("FuelTanks", hud, -220f, -440f);
        FuelTracker tracker = tanks.AddComponent<FuelTracker>();
        tanks.AddComponent<UIPlayTween>();
        // Gives the tank group a scale going from one to 1.2 in x and y over 0.2 seconds, with z
        // left at one.
        Make.Scale(tanks, Vector3.one, new Vector3(1.2f, 1.2f, 1f), 0.2f);
        tracker.smallTank = Make.Sprite("SmallTank", tanks.transform, "tank", 0f);
        tracker.mediumTank = Make.Sprite("MediumTank", tanks.transform, "tank", 40f);
        tracker.largeTank = Make.Sprite("LargeTank", tanks.transform, "tank", 80f);
        tracker.leftoverTank = Make.Sprite("LeftoverTank", tanks.transform, "tank_overflow", 120f);
        tracker.starObject = Make.Object("TankStar", tanks.transform).transform;
        tracker.overflowObject = Make.Object("TankOverflow", tanks.transform).transform;
        // The tanks sit 40 apart at 0, 40 and 80, with the leftover tank at 120. The star
        // positions 20, 60 and 100 fall midway between neighbouring tanks. The overflow positions
        // 40, 80 and 120 match the x of the medium, large and leftover tanks.
        tracker.starPositions = new[] { 20f, 60f, 100f };
        tracker.overflowPositions = new[] { 40f, 80f, 120f };

        // The bars share the tank row's x of -220 and sit 40 above it (-400 against -440).
        FuelBarHandler bars = Make.Child<FuelBarHandler>("FuelBarHandler", hud, -220f, -400f);
        bars.smallTankWidget = Make.Sprite("SmallTankBar", bars.transform, "bar_small");
        bars.mediumTankWidget = Make.Sprite("MediumTankBar", bars.transform, "bar_medium");
        bars.largeTankWidget = Make.Sprite("LargeTankBar", bars.transform, "bar_large");
        FuelBar bar = Make.Child<FuelBar>("FuelBar", bars.transform);
        bar.bar = Make.Sprite("FuelFill", bar.transform, "bar_fill");

        UILabel fuel = Make.Label("CurrentFuel", hud, "", -120f, -440f);
        RunAnimation(fuel.gameObject, "FLASHINCREASE", 0.5f);
        // The flash clip and the green colour tween both last 0.5 seconds; the label itself starts
        // with empty text.
        Make.Tween<TweenColor>(fuel.gameObject, 0.5f).to = Color.green;
        fuel.gameObject.AddComponent<CurrentFuelText>();

        ShieldFuelBGPicker backs = Make.Child<ShieldFuelBGPicker>("ShieldFuelBG", hud, -200f, -420f);
        backs.fuelBG = Make.Sprite("FuelBG", backs.transform, "bg_fuel");
        backs.shieldBG = Make.Sprite("ShieldBG", backs.transform, "bg_shield");
        backs.bothBG = Make.Sprite("BothBG", backs.transform, "bg_both");
        // Of the three backgrounds, only bothBG starts disabled, so the fuel and shield
        // backgrounds start shown.
        backs.bothBG.enabled = false;

        // Shields: the icons lit per shield, and the row the ship fills and dims.
        ShieldTracker icons = Make.Child<ShieldTracker>("ShieldTracker", hud, 150f, -440f);
        // Five icon slots, each holding a one-sprite array, spaced 30 apart from 0 to 120.
        icons.shieldElements = new ShieldTracker.ShieldElement[5];
        for (int i = 0; i < 5; i++)
            icons.shieldElements[i] = new ShieldTracker.ShieldElement { sprites = new[] { Make.Sprite("ShieldIcon" + i, icons.transform, "shield_icon", i * 30f) } };
        Transform row = Make.Object("ShieldRow", hud, 150f, -400f).transform;
        ShieldUI shields = Make.Child<ShieldUI>("ShieldUI", row);
        RunAnimation(shields.gameObject, "ShieldsGone", 0.5f);
        shields.upToThree = Make.Object("UpToThree", shields.transform).transform;
        shields.fourToSix = Make.Object("FourToSix", shields.transform).transform;
        shields.threeSprites = RunSprites("Shield3_", shields.upToThree, 3, 30f);
        // The two layouts differ: up to three shields use 30 spacing (0 to 60), and four to six
        // use a tighter 20 (0 to 100).
        shields.sixSprites = RunSprites("Shield6_", shields.fourToSix, 6, 20f);
        shields.bgSprite = Make.Sprite("ShieldRowBG", shields.transform, "shield_bg");
        // The ship keeps this ShieldUI as its shieldUI, so the row is reached through the ship
        // rather than through the HUD.
        p.ship.shieldUI = shields;

        // The premium tip doubler's icons and the heat gauge.
        TipDoublerIcons tips = Make.Sprite("TipDoubler", hud, "premium_3081", 260f, 380f).gameObject.AddComponent<TipDoublerIcons>();
        // The sprite it starts on, premium_3081, is the prefix premium_ followed by the first of
        // these IDs.
        tips.premiumIDs = new[] { 3081, 3082, 3083 };
        tips.prefix = "premium_";
        tips.pauseTime = 2f;
        tips.rampTime = 0.5f;
        Make.Sprite("TemperatureGauge", hud, "gauge", 200f, 400f).gameObject.AddComponent<TemperatureColor>();

        // The zone damage meter.
        RadialWarningMeter meter = Make.Sprite("WarningMeter", hud, "meter_bg", 0f, 300f).gameObject.AddComponent<RadialWarningMeter>();
        meter.radialBar = Make.Sprite("MeterBar", meter.transform, "meter_bar");
        meter.cautionSprite = Make.Sprite("Caution", meter.transform, "caution");
        meter.warningSprite = Make.Sprite("Warning", meter.transform, "warning");
        meter.startColor = Color.yellow;
        // The meter's colour runs from yellow at its start to red at its end.
        meter.endColor = Color.red;

        // The news ticker: a default line, and ambient lines it shows in between.
        InfoBox info = Make.Child<InfoBox>("InfoBox", hud, 0f, 400f);
        // The default line is parented under the InfoBox, so it stays a live child. The ambient
        // lines and the bonus line pass a null parent and become prefabs in RunTicker.
        info.defaultContent = RunTicker("TickerDefault", info.transform, "PIZZA STARSHIP NEWS", false);
        // The 60 second normalTime is set on the default line only.
        info.defaultContent.normalTime = 60f;
        info.ambientMessages = new[]
        {
            RunTicker("TickerTraffic", null, "TRAFFIC: ASTEROIDS AHEAD", true),
            RunTicker("TickerWeather", null, "WEATHER: SOLAR WIND, COLD", true),
        };
        InfoBoxContent bonus = RunTicker("TickerBonus", null, "DEMOLITION BONUS", false);
        bonus.valueLabel = Make.Label("TickerValue", bonus.transform, "", 120f);
        bonus.refreshable = true;
        // contents holds only the bonus line; the two ambient templates are kept apart in
        // ambientMessages.
        info.contents = new[] { bonus };

        // The badge on the pad's MENU button: how many toppings are new since the menu was last seen.
        ChangeLevelButton menu = p.pad.Find("MenuButton").GetComponent<ChangeLevelButton>();
        // The line above requires the pad to have a child named MenuButton that carries a
        // ChangeLevelButton. Otherwise Transform.Find returns null and the GetComponent call
        // throws.
        NewIngredientCounter counter = Make.Child<NewIngredientCounter>("NewIngredientCounter", menu.transform, 40f, 30f);
        counter.widget = Make.Sprite("NewIngredientBadge", counter.transform, "badge").gameObject;
        counter.number = Make.Label("NewIngredientNumber", counter.widget.transform, "");
        // The button is handed the counter's GameObject, not the component; the number label sits
        // under the badge sprite.
        menu.newIngredientCounter = counter.gameObject;
    }

    /// <summary>One ticker line; a template (parent null) is made a prefab.</summary>
    static InfoBoxContent RunTicker(string name, Transform parent, string text, bool ambient)
    {
        // label gets the object's name, not the shown text: RunTicker("TickerBonus", ...) sets
        // label to TickerBonus, while the text label child is TickerBonusText.
        InfoBoxContent content = Make.Child<InfoBoxContent>(name, parent);
        Make.Label(name + "Text", content.transform, text);
        content.label = name;
        content.isAmbient = ambient;
        if (parent == null) Make.Prefab(content.gameObject);
        return content;
    }

    // ---- the ship's parts for the run ----

    static void RunShipParts(Parts p)
    {
        // Everything made in this method except the shadow is a child of the ship, so it moves
        // with it.
        Transform ship = p.ship.transform;
        // Enemy shots hit the ship's child colliders (Projectile); the other triggers skip this one by name.
        Trigger(Make.Object("PlayerCollisionTrigger", ship), 40f, 70f);

        GameObject brake = Make.Object("Brakelight", ship);
        // Both brake sprites start disabled, placed 15 to either side and 45 below the ship's
        // origin; Brakelight is added after them on their parent.
        Sprite("BrakeLeft", brake.transform, "brake", 8f, 8f, -15f, -45f).enabled = false;
        Sprite("BrakeRight", brake.transform, "brake", 8f, 8f, 15f, -45f).enabled = false;
        brake.AddComponent<Brakelight>();

        // The magnet glow while leftover heat homes in (the ship shows it only while attracting).
        tk2dSprite magnet = Sprite("FuelMagnet", ship, "magnet", 90f, 90f);
        FuelMagnetEffect effect = magnet.gameObject.AddComponent<FuelMagnetEffect>();
        // The pulse clip loops four frames at 12 fps, once every third of a second, and fires
        // events on frames 1 and 3 with ints 1 and then 0.
        effect.magnetAnim = RunAnimator(Make.Object("MagnetPulse", magnet.transform), "Pulse", 4, 12f, true, null, RunEvent(number: 1), null, RunEvent(number: 0));
        effect.leftAnim = RunAnimator(Sprite("MagnetLeft", magnet.transform, "magnet_side", 20f, 40f, -40f).gameObject, "Side", 3, 12f, true);
        effect.rightAnim = RunAnimator(Sprite("MagnetRight", magnet.transform, "magnet_side", 20f, 40f, 40f).gameObject, "Side", 3, 12f, true);
        effect.topAnim = RunAnimator(Sprite("MagnetTop", magnet.transform, "magnet_top", 40f, 20f, 0f, 50f).gameObject, "Top", 3, 12f, true);
        // Frame indices 0, 1 and 2 all fall within the three-frame Side and Top clips built just
        // above.
        effect.leftFrame = 0; effect.rightFrame = 1; effect.topFrame = 2;
        effect.fadeValues = new Vector2(0.3f, 1f);
        effect.flashColor = new Color(1f, 0.6f, 0.2f);
        effect.magnetAnim.playAutomatically = true;
        // The whole magnet, with its pulse, sides and top, starts inactive; playAutomatically is
        // set before that, so the pulse is ready whenever the object is switched on.
        magnet.gameObject.SetActive(false);

        // The launch shadow on the pad, fading as the ship climbs away.
        tk2dSprite shadow = Sprite("Starshadow", p.ground, "shadow", 70f, 30f, CommonScene.Width / 2f, PadHeight - 50f);
        // The shadow is parented to the ground, not the ship, so it stays on the pad. It sits at
        // half the scene width and 50 below PadHeight, as black at 60 percent alpha.
        shadow.color = new Color(0f, 0f, 0f, 0.6f);
        Starshadow fade = shadow.gameObject.AddComponent<Starshadow>();
        fade.topSprite = Sprite("StarshadowTop", shadow.transform, "shadow_top", 50f, 20f);
        // The top sprite is a lighter black at 40 percent alpha, as a child of the main shadow.
        fade.topSprite.color = new Color(0f, 0f, 0f, 0.4f);
    }

    // ---- background: stars, shooting stars, sky tiles, ground traffic, the sector's backdrops ----

    static void RunBackground(Parts p)
    {
        Transform cam = p.common.gameCamera.transform;
        // The camera's tint, which markers in chunks fade in and out by the ship's distance.
        QuickFollow follow = cam.GetComponent<QuickFollow>();
        // Requires a QuickFollow on the game camera. The photo filter is added disabled, so the
        // camera is untinted until something enables it.
        follow.photoFilterRef = cam.gameObject.AddComponent<CC_PhotoFilter>();
        follow.photoFilterRef.enabled = false;

        Starmaker stars = Make.Child<Starmaker>("Starmaker", cam);
        stars.spawnPosY = Make.Object("StarSpawnHeight", stars.transform).transform;
        // The far layer carries two prefabs, a blinking star and non-blinking dust, at rate 3; the
        // near layer has one larger blinking star at rate 1.
        stars.layers = new[]
        {
            new Starmaker.LAYER { label = "far", rate = 3, prefabs = new[] { RunStar("StarFar", 3f, true), RunStar("StarDust", 2f, false) } },
            new Starmaker.LAYER { label = "near", rate = 1, prefabs = new[] { RunStar("StarNear", 6f, true) } },
        };

        ShootingStarHandler shooting = Make.Child<ShootingStarHandler>("ShootingStars", cam);
        shooting.timeRange = new Vector2(4f, 8f);
        // The shooting star template is built without a parent and becomes a prefab only at the
        // end, so the head child and every setting below are part of it.
        tk2dSprite streak = Sprite("ShootingStar", null, "shooting_star", 40f, 4f);
        ShootingStar star = streak.gameObject.AddComponent<ShootingStar>();
        tk2dSprite head = Sprite("ShootingStarHead", streak.transform, "shooting_star_head", 6f, 6f, 20f);
        RunAnimator(head.gameObject, "Burst", 3, 10f, false);
        star.starRef = head;
        // One colour range, from white to a pale blue; speed runs 500 to 800 and full time 0.4 to
        // 0.8.
        star.colorRanges = new[] { new ShootingStar.ColorRanges { colorA = Color.white, colorB = new Color(0.6f, 0.8f, 1f) } };
        star.speed = new Vector2(500f, 800f);
        star.fullTime = new Vector2(0.4f, 0.8f);
        star.stretchFactor = 2f;
        shooting.shootingStar = Make.Prefab(streak.gameObject).transform;

        // The nebula sits under the camera at exactly half its own size (313.3 is half of 626.6,
        // 470 half of 940) and gets a tiny parallax factor of 0.0005.
        Sprite("NebulaLayer", cam, "nebula_layer", 626.6f, 940f, 313.3f, 470f).gameObject.AddComponent<BGRotator>().parallaxFactor = 0.0005f;

        // The sky tiles: one placed at the pad; each asks for the next at its anchor and recycles itself behind.
        Transform tile = RunSkyTile();
        // The tile prefab joins the ambient pool's list, so later tiles can be spawned from it.
        // Its name SkyTile must match tiler.prefabName and the prefabName set below.
        p.ambient.prefabs.Add(tile);
        GameObject first = Object.Instantiate(tile.gameObject) as GameObject;
        // Instantiate names its copy with a (Clone) suffix, so the name is reset to match the
        // prefab.
        first.name = "SkyTile";
        first.transform.parent = p.ambient.transform;
        // PoolManager's PreRuntimePoolItem lets the Ambient pool adopt an instance already in the
        // scene; with despawnOnStart off, this first tile stays active, so the pad has sky from
        // the start.
        PreRuntimePoolItem placed = first.AddComponent<PreRuntimePoolItem>();
        placed.poolName = "Ambient";
        placed.prefabName = "SkyTile";
        placed.despawnOnStart = false;

        // Ground traffic by the pad, and a few props there that the pad's chunk carries.
        GroundSpawner traffic = Make.Child<GroundSpawner>("GroundSpawner", p.ground, -40f, PadHeight - 70f);
        // Trucks come at rate 2 and vans at rate 1, both built by RunVehicle.
        traffic.objects = new[]
        {
            new GroundSpawner.OBJECTS { prefab = RunVehicle("Truck", 60f, 40f), rate = 2 },
            new GroundSpawner.OBJECTS { prefab = RunVehicle("Van", 90f, 30f), rate = 1 },
        };
        traffic.layerModifier = 2;
        GameObject lights = Make.Object("PadLights", p.ground, 0f, PadHeight - 80f);
        RandomGroupEnable group = lights.AddComponent<RandomGroupEnable>();
        group.sprites = new tk2dBaseSprite[4];
        // Four lights at x 150, 250, 350 and 450; between 1 and 3 of them are enabled.
        for (int i = 0; i < 4; i++) group.sprites[i] = Sprite("PadLight" + i, lights.transform, "pad_light", 10f, 10f, 150f + i * 100f);
        group.min = 1;
        group.max = 3;

        // The sector's backdrops drift up behind the ship and leave once far below it.
        LevelManager.SECTOR sector = p.common.levelManager.sectors[0];
        // All three of sector 0's lists must be non-null, since foreach throws on a null array.
        // Each backdrop gets a Parallax at 0.4 of the starship's speed that despawns by distance
        // from the starship.
        foreach (Transform[] list in new[] { sector.bgObjectList, sector.nebulaList, sector.rareList })
            foreach (Transform backdrop in list)
            {
                Parallax parallax = backdrop.gameObject.AddComponent<Parallax>();
                parallax.despawnRef = Parallax.DESPAWNREF.fromStarship;
                parallax.pctOfStarshipSpeed = 0.4f;
            }
    }

    static Star RunStar(string name, float size, bool blink)
    {
        // The name doubles as the sprite name. The template has no parent and is made a prefab,
        // and the Star component is returned because the layer arrays hold Star.
        tk2dSprite s = Sprite(name, null, name, size, size);
        Star star = s.gameObject.AddComponent<Star>();
        // One colour range, from pale blue to white, with scale varied by 0.3 and a 0.5 blink
        // pause.
        star.colorRange = new[] { new Star.ColorRange { minColor = new Color(0.8f, 0.8f, 1f), maxColor = Color.white } };
        star.hasBlink = blink;
        star.blinkPauseTime = 0.5f;
        star.scaleVariation = 0.3f;
        Make.Prefab(s.gameObject);
        return star;
    }

    static Transform RunSkyTile()
    {
        // The anchor sits at the tile's top, at 1880. The two mid sprites are each 940 tall,
        // placed at y 470 and 1410, a quarter and three quarters of the height.
        const float height = 1880f;
        GameObject root = Make.Object("SkyTile");
        QuickTiler tiler = root.AddComponent<QuickTiler>();
        tiler.prefabName = "SkyTile";
        tiler.anchor = Make.Object("Anchor", root.transform, 0f, height).transform;
        for (int i = 0; i < 2; i++)
            Sprite("SkyMid" + i, root.transform, "sky_mid", 626.6f, height / 2f, 313.3f, height / 4f + i * height / 2f).gameObject.AddComponent<SkyMid>();
        // The create trigger sits at half height, 940. The remove trigger sits at 1880 + 600 =
        // 2480, and only it has isDestroy set. Both are twice the scene width across and 20 tall.
        TileTrigger create = Make.Child<TileTrigger>("CreateTrigger", root.transform, 313.3f, height / 2f);
        Trigger(create.gameObject, CommonScene.Width * 2f, 20f);
        create.myTile = tiler;
        TileTrigger remove = Make.Child<TileTrigger>("RemoveTrigger", root.transform, 313.3f, height + 600f);
        Trigger(remove.gameObject, CommonScene.Width * 2f, 20f);
        remove.myTile = tiler;
        remove.isDestroy = true;
        tiler.createTrigger = create.gameObject;
        tiler.removeTrigger = remove.gameObject;
        // Only this root is made a prefab; the triggers and mid sprites come along as its
        // children.
        return Make.Prefab(root).transform;
    }

    static Transform RunVehicle(string name, float width, float height)
    {
        // The wheel goes a third of the width right and half the height down: Truck (60 by 40)
        // puts it at (20, -20), Van (90 by 30) at (30, -15).
        tk2dSprite body = Sprite(name, null, name, width, height);
        Sprite(name + "Wheel", body.transform, "wheel", 12f, 12f, width / 3f, -height / 2f);
        // Both vehicle kinds get the same speed of 70.
        body.gameObject.AddComponent<GroundVehicle>().speed = 70f;
        return Make.Prefab(body.gameObject).transform;
    }

    // ---- effects spawned into Particles (some by name) ----

    static RunContent RunEffects(Parts p)
    {
        var c = new RunContent();
        // Obstacles spawn their explosions by name.
        RunExplosion(p, "Explosion", 80f);
        // Both explosions join the particles pool's list. Their names must match the explosionName
        // strings the obstacles below use, Explosion and SmallExplosion; an empty name is also
        // used for obstacles that spawn none.
        RunExplosion(p, "SmallExplosion", 40f);
        // Spark and puff are not added to a pool's list here. They are kept in c for the
        // smokestack and for the enemy shot's destroy effect.
        c.spark = RunParticle("Spark", 10f);
        c.puff = RunParticle("Puff", 20f);
        return c;
    }

    /// <summary>An explosion spawned by name: a two-frame clip whose first frame flashes the screen.</summary>
    static void RunExplosion(Parts p, string name, float size)
    {
        tk2dSprite s = Sprite(name, null, name, size, size);
        // Only frame 0 carries an event, with info WhiteFlash, float 0.1 and the default int 1.
        // The remaining frames are blank, and the clip plays once at 6 fps.
        RunAnimator(s.gameObject, "Explode", 3, 6f, false, RunEvent("WhiteFlash", 0.1f));
        // The explosion is turned to a random angle.
        s.gameObject.AddComponent<AnimationOneShot>().randomRotation = true;
        p.particles.prefabs.Add(Make.Prefab(s.gameObject).transform);
    }

    static Transform RunParticle(string name, float size)
    {
        tk2dSprite s = Sprite(name, null, name, size, size);
        // Two frames at 8 fps, played once, last a quarter of a second.
        RunAnimator(s.gameObject, "Burst", 2, 8f, false);
        s.gameObject.AddComponent<ParticleHandler>();
        return Make.Prefab(s.gameObject).transform;
    }

    // ---- pickups ----

    static void RunPickups(Parts p, RunContent c)
    {
        tk2dSprite heat = Sprite("LeftoverHeat", null, "scrap", 14f, 14f);
        // The trigger sphere's radius of 10 is a little under the 14 wide sprite's reach;
        // attraction starts from 80 away.
        RunSphere(heat.gameObject, 10f);
        LeftoverHeat scrap = heat.gameObject.AddComponent<LeftoverHeat>();
        scrap.defaultAttractorRange = 80f;
        // Homing from its range, it catches the ship at the top speed the level steps up to (750 u/s).
        scrap.accelRate = 1500f;
        // Destroyed obstacles spawn it by name.
        p.helpers.prefabs.Add(Make.Prefab(heat.gameObject).transform);

        // One CrateBurst prefab and one pair of pop-ups are shared by both crate kinds.
        Transform burst = RunParticle("CrateBurst", 40f);
        CratePopUp topping = RunPopUp("NewToppingPopUp", true), cash = RunPopUp("CashPopUp", false);
        c.crate = RunCrate("Crate", 15f, 40f, burst, topping, cash);
        // The towed crate gets speeds of zero, so it does not drift away from the tug it hangs on.
        c.towedCrate = RunCrate("TowedCrate", 0f, 0f, burst, topping, cash);
    }

    /// <summary>A crate drifting sideways at the given speeds (none: it stays where it hangs).</summary>
    static Transform RunCrate(string name, float minSpeed, float maxSpeed, Transform burst, CratePopUp topping, CratePopUp cash)
    {
        // Both crates use the crate sprite whatever their name, with a box trigger the same 36 by
        // 36 as the sprite.
        tk2dSprite box = Sprite(name, null, "crate", 36f, 36f);
        Trigger(box.gameObject, 36f, 36f);
        Crate crate = box.gameObject.AddComponent<Crate>();
        // Each crate pays between 10 and 25 cash and spins at 30 to 90.
        crate.minCash = 10; crate.maxCash = 25;
        crate.minSpin = 30f; crate.maxSpin = 90f;
        crate.minSpeed = minSpeed; crate.maxSpeed = maxSpeed;
        crate.explodeFX = burst;
        crate.ingredientPanel = topping;
        crate.cashPanel = cash;
        return Make.Prefab(box.gameObject).transform;
    }

    /// <summary>A crate's reward pop-up, added under the UI's centre anchor; it rises, fades and goes.</summary>
    static CratePopUp RunPopUp(string name, bool ingredient)
    {
        GameObject g = Make.Object(name);
        Make.Sprite(name + "BG", g.transform, "popup");
        TweenPosition rise = g.AddComponent<TweenPosition>();
        // The rise tween lasts one second, and the pop-up stays 1.5 seconds before fading; the
        // tween's from and to are not set here.
        rise.duration = 1f;
        CratePopUp popUp = g.AddComponent<CratePopUp>();
        popUp.isIngredient = ingredient;
        popUp.onScreenBeforeFade = 1.5f;
        // The ingredient pop-up shows the fixed text NEW TOPPING, while the cash pop-up's label
        // starts empty.
        popUp.cashLabel = Make.Label(name + "Text", g.transform, ingredient ? "NEW TOPPING" : "");
        Make.Prefab(g);
        return popUp;
    }

    // ---- obstacles and enemies (Enemies pool) ----

    static T RunObstacle<T>(GameObject g, float heat, float slow, string explosion, int minHeat = 0, int maxHeat = 0) where T : Obstacle
    {
        // Sets the fields every obstacle here shares. blowUpOnSpecial follows maxHeat alone: the
        // asteroid (2 to 4) and cargo ship (1 to 3) get true, while debris, gate posts, tumbleweed
        // and the radiation cloud, left at the default 0, get false.
        T o = g.AddComponent<T>();
        o.heatLoss = heat;
        o.slowDown = slow;
        o.explosionName = explosion;
        o.minLeftoverHeat = minHeat;
        o.maxLeftoverHeat = maxHeat;
        // Leftover heat is never limited to ability hits for any obstacle built through this
        // helper.
        o.leftoverHeatOnSpecialOnly = false;
        // An ability shot blows up what explodes with heat to leave behind.
        o.blowUpOnSpecial = maxHeat > 0;
        return o;
    }

    static ShrinkageAnim RunShrink(GameObject g)
    {
        // The 0.2 second total splits into 0.1 growing and 0.1 shrinking, with a peak of 1.3 in x
        // and y.
        ShrinkageAnim shrink = g.AddComponent<ShrinkageAnim>();
        shrink.overallTime = 0.2f;
        shrink.increaseXTime = 0.1f;
        shrink.decreaseXTime = 0.1f;
        shrink.increaseScale = new Vector3(1.3f, 1.3f, 1f);
        return shrink;
    }

    static void RunEnemies(Parts p, RunContent c)
    {
        // Asteroids tumble along their up axis and blow up on the ship, leaving heat behind.
        tk2dSprite rock = Sprite("Asteroid", null, "asteroid", 60f, 60f);
        RunSphere(rock.gameObject, 28f);
        // Costs 150 heat and slows by 0.2, leaving 2 to 4 leftover heat. Because 4 is above zero,
        // an ability shot blows it up as well.
        AsteroidObstacle asteroid = RunObstacle<AsteroidObstacle>(rock.gameObject, 150f, 0.2f, "Explosion", 2, 4);
        asteroid.moveSpeed = 60f;
        asteroid.blowUpOnCollide = true;
        asteroid.explosionSFX = "DestroyRock";
        RunShrink(rock.gameObject);
        c.asteroid = Make.Prefab(rock.gameObject).transform;

        // Mines home on the ship once near.
        tk2dSprite mineSprite = Sprite("Mine", null, "Mine_Inactive", 40f, 40f);
        RunSphere(mineSprite.gameObject, 18f);
        AsteroidObstacle mine = RunObstacle<AsteroidObstacle>(mineSprite.gameObject, 200f, 0.3f, "SmallExplosion", 1, 3);
        // With zero speed and zero variance, the mine stays put until the ship comes within 220.
        // It then seeks, reaching 250 over one second, and its sprite swaps from Mine_Inactive to
        // Mine_Active.
        mine.moveSpeed = 0f;
        mine.speedVariance = 0f;
        mine.shipSeeking = true;
        mine.seekRange = 220f;
        mine.seekSpeed = 250f;
        mine.timeToSeekSpeed = 1f;
        mine.changeSpriteOnTrack = true;
        mine.spriteNameToChangeTo = "Mine_Active";
        mine.blowUpOnCollide = true;
        c.mine = Make.Prefab(mineSprite.gameObject).transform;

        // Debris left by a cargo ship's turret, drifting off the side.
        tk2dSprite bits = Sprite("DebrisSmall", null, "debris", 30f, 30f);
        RunSphere(bits.gameObject, 14f);
        // No leftover heat arguments, so it leaves no heat and an ability shot does not blow it
        // up.
        BasicShipObstacle debris = RunObstacle<BasicShipObstacle>(bits.gameObject, 50f, 0.1f, "SmallExplosion");
        debris.moverType = BasicShipObstacle.MOVERTYPE.constant;
        debris.edgeType = BasicShipObstacle.EDGETYPE.leave;
        debris.moveDirection = BasicShipObstacle.MOVEDIR.random;
        debris.playWhenVisible = false;
        debris.speed = 40f;
        debris.ambientRotate = true;
        debris.randomRotate = true;
        // It moves at a constant 40 in a random direction, leaves at the edges, and spins at 30 to
        // 120 while drifting.
        debris.minRotationSpeed = 30f; debris.maxRotationSpeed = 120f;
        debris.blowUpOnCollide = true;
        c.debris = Make.Prefab(bits.gameObject).transform;
        // This is the one prefab built here that is added straight to the enemies pool's list. The
        // turret remnant uses it, and the legacy spawner's prefix Debris plus variant Small spells
        // DebrisSmall, this prefab's name.
        p.enemies.prefabs.Add(c.debris);

        // A cargo ship sweeping side to side; its turret is a part that hides when shot and leaves debris.
        tk2dSprite hull = Sprite("CargoShip", null, "cargo", 120f, 50f);
        // The 110 by 40 trigger sits 5 inside each edge of the 120 by 50 hull sprite.
        Trigger(hull.gameObject, 110f, 40f);
        BasicShipObstacle cargo = RunObstacle<BasicShipObstacle>(hull.gameObject, 250f, 0.3f, "Explosion", 1, 3);
        cargo.moverType = BasicShipObstacle.MOVERTYPE.smoothStep;
        cargo.moveDirection = BasicShipObstacle.MOVEDIR.auto;
        cargo.edgeType = BasicShipObstacle.EDGETYPE.reverse;
        // It moves with smoothStep, reverses 70 short of each edge, flips its sprite with
        // direction, and bounces up to the point 20 above its origin.
        cargo.edgePadding = 70f;
        cargo.flipSprite = true;
        cargo.speed = 120f;
        cargo.isHumanoid = true;
        cargo.bounce = true;
        cargo.topPoint = Make.Object("BounceTop", hull.transform, 0f, 20f).transform;
        // The turret is a child of the hull at (30, 30), so every cargo ship instance carries its
        // own.
        tk2dSprite turretPart = Sprite("CargoTurret", hull.transform, "cargo_turret", 24f, 24f, 30f, 30f);
        RunSphere(turretPart.gameObject, 12f);
        ParentedObstacle part = RunObstacle<ParentedObstacle>(turretPart.gameObject, 100f, 0.1f, "SmallExplosion", 1, 2);
        // c.debris must already be set above for the remnant to be non-null.
        part.remnantObstacle = c.debris;
        part.blowUpOnCollide = true;
        ObjectShake rattle = Sprite("CargoAntenna", hull.transform, "antenna", 6f, 20f, -30f, 30f).gameObject.AddComponent<ObjectShake>();
        rattle.magnitude = 1f; rattle.duration = 0.3f; rattle.timeBetweenShakes = 0.05f; rattle.resetLocalPosOnSpawn = true;
        // Its fines for a hit in a delivery lane float over it, and the text goes a while after the ship does.
        cargo.lossTextPosition = Make.Object("LossTextPoint", hull.transform, 0f, 40f).transform;
        GameObject loss = Make.Object("CargoLossText");
        // followTarget points at the UIFollowTarget on the loss text template, which becomes a
        // prefab below with its HUDText child and a two-second lifetime.
        cargo.followTarget = loss.AddComponent<UIFollowTarget>();
        Make.Child<HUDText>("LossHUDText", loss.transform);
        loss.AddComponent<DestroyUIAfterSeconds>().destroyTime = 2f;
        Make.Prefab(loss);
        // The hull is made a prefab last, after its turret, antenna, loss point and loss text
        // template exist.
        c.cargoShip = Make.Prefab(hull.gameObject).transform;

        // A tug towing a crate behind it (its spawner hangs the crate on it).
        tk2dSprite tug = Sprite("TowShip", null, "tug", 70f, 40f);
        Trigger(tug.gameObject, 60f, 34f);
        BasicShipObstacle tow = RunObstacle<BasicShipObstacle>(tug.gameObject, 150f, 0.2f, "Explosion", 1, 2);
        tow.moverType = BasicShipObstacle.MOVERTYPE.constant;
        tow.moveDirection = BasicShipObstacle.MOVEDIR.auto;
        tow.edgeType = BasicShipObstacle.EDGETYPE.leave;
        tow.flipSprite = true;
        tow.speed = 70f;
        Tow towing = tug.gameObject.AddComponent<Tow>();
        // The spawn points sit 70 to either side. The crate spawner starts at the left one and
        // draws from the Helpers pool, and reparentToParent keeps the spawned crate under the tug.
        towing.spawnPointLeft = Make.Object("TowLeft", tug.transform, -70f).transform;
        towing.spawnPointRight = Make.Object("TowRight", tug.transform, 70f).transform;
        towing.spawner = Make.Child<SpawnerNew>("TowedCrate", tug.transform, -70f);
        // c.towedCrate comes from RunPickups, which Run calls before this method.
        towing.spawner.prefabList = new[] { c.towedCrate };
        towing.spawner.poolName = "Helpers";
        towing.spawner.reparentToParent = true;
        c.towShip = Make.Prefab(tug.gameObject).transform;

        // A swooper following a spline path at the ship's pace.
        tk2dSprite swoop = Sprite("Swooper", null, "swooper", 50f, 30f);
        Trigger(swoop.gameObject, 44f, 26f);
        BasicShipObstacle swooper = RunObstacle<BasicShipObstacle>(swoop.gameObject, 150f, 0.2f, "Explosion", 1, 2);
        // The spline it follows is given per chunk through a spawner's bezierSplineTarget; it does
        // not start when merely visible.
        swooper.moverType = BasicShipObstacle.MOVERTYPE.bezierController;
        swooper.playWhenVisible = false;
        BezierController path = swoop.gameObject.AddComponent<BezierController>();
        path.percentOfStarshipSpeed = 0.5f;
        // It starts at half the starship's speed and switches to 0.8 of it after travelling 300.
        path.speedChanges = new[] { new BezierController.SpeedChanges { distanceTravelled = 300f, percentOfStarshipSpeed = 0.8f } };
        c.swooper = Make.Prefab(swoop.gameObject).transform;

        // A gate: two posts hit the ship once between them (linked parts); placed at random x.
        GameObject gateRoot = Make.Object("Gate");
        GatePositioner gate = gateRoot.AddComponent<GatePositioner>();
        // The post centres sit at -110 and 110, 220 apart, inside the 140 half width the
        // positioner uses.
        gate.halfWidth = 140f;
        GateObstacle[] posts = new GateObstacle[2];
        for (int i = 0; i < 2; i++)
        {
            tk2dSprite post = Sprite(i == 0 ? "GateLeft" : "GateRight", gateRoot.transform, "gate_post", 40f, 40f, i == 0 ? -110f : 110f);
            Trigger(post.gameObject, 40f, 40f);
            // Each post has no explosion name and no leftover heat; its slowdown of 0.5 is the
            // largest of any obstacle here.
            posts[i] = RunObstacle<GateObstacle>(post.gameObject, 100f, 0.5f, "");
        }
        // Each post lists the other, so the link runs both ways.
        posts[0].likeObstacles = new[] { posts[1] };
        posts[1].likeObstacles = new[] { posts[0] };
        c.gate = Make.Prefab(gateRoot).transform;

        // The enemy shot: flies down, wobbles, hurts the ship, puffs when it goes.
        tk2dSprite shot = Sprite("EnemyBullet", null, "bullet", 10f, 16f);
        // Unity throws when assigning a tag that is not defined in the project, so EnemyWeapon
        // must exist there.
        shot.gameObject.tag = "EnemyWeapon";
        RunSphere(shot.gameObject, 6f);
        Projectile bullet = shot.gameObject.AddComponent<Projectile>();
        // The shot does 50 damage and cuts the player's speed by 10 percent. It flies at 350
        // regardless of the player's speed and is destroyed on hitting.
        bullet.playerProjectile = false;
        bullet.damagesPlayer = true;
        bullet.damage = 50f;
        bullet.playerSpeedDecreasePct = 0.1f;
        bullet.speed = 350f;
        bullet.additiveToPlayerSpeed = false;
        bullet.destroyOnHit = true;
        // The puff comes from RunEffects, which must have run first.
        bullet.effectOnDestroy = c.puff;
        shot.gameObject.AddComponent<BulletWobble>();
        c.bullet = Make.Prefab(shot.gameObject).transform;

        // The hovering enemy: waits for the ship, hovers above it firing, then escapes sideways.
        tk2dSprite hoverRoot = Sprite("HoverEnemy", null, "hover", 60f, 40f);
        Trigger(hoverRoot.gameObject, 50f, 34f);
        GameObject body = Make.Object("HoverBody", hoverRoot.transform);
        HoverEnemy hover = hoverRoot.gameObject.AddComponent<HoverEnemy>();
        // Only heat loss and explosion name are set here; this enemy is not built through
        // RunObstacle.
        hover.heatLoss = 150f;
        hover.explosionName = "Explosion";
        hover.bodyObject = body;
        // The wings sit 30 to each side under the body; the head reuses the Mine_Inactive sprite,
        // 10 above.
        hover.wings = new[] { Sprite("WingLeft", body.transform, "wing", 30f, 10f, -30f).gameObject, Sprite("WingRight", body.transform, "wing", 30f, 10f, 30f).gameObject };
        hover.headSprite = Sprite("HoverHead", body.transform, "Mine_Inactive", 20f, 20f, 0f, 10f);
        hover.firingPosition = Make.Object("FiringPosition", hoverRoot.transform, 0f, -25f).transform;
        tk2dSprite flash = Sprite("HoverMuzzle", hover.firingPosition, "muzzle", 16f, 16f);
        // The muzzle flash, 25 below the root at the firing point, plays two frames once at 20
        // fps, a tenth of a second.
        RunAnimator(flash.gameObject, "Flash", 2, 20f, false);
        hover.muzzleFlash = flash.gameObject.AddComponent<MuzzleFlash>();
        // It follows within 350 vertically over 4 seconds, moves at 150 and escapes at 300.
        hover.followVertRange = 350f;
        hover.followVertTime = 4f;
        hover.moveSpeed = 150f;
        hover.escapeSpeed = 300f;
        hover.spawnRate = 1.5f;
        // Shots come from the Projectiles pool, not the Enemies pool, at a 10 degree angle, with
        // an empty fire sound name.
        hover.spawnedObject = c.bullet;
        hover.spawnedObjectPool = "Projectiles";
        hover.spawnedObjectAngle = 10f;
        hover.fireSound = "";
        c.hover = Make.Prefab(hoverRoot.gameObject).transform;

        // A turret shooting at the ship.
        tk2dSprite gun = Sprite("Turret", null, "turret", 40f, 40f);
        Trigger(gun.gameObject, 36f, 36f);
        // Leftover heat of 1 to 2 makes an ability shot blow it up too, and it also blows up on
        // collision.
        RunObstacle<Obstacle>(gun.gameObject, 150f, 0.2f, "SmallExplosion", 1, 2).blowUpOnCollide = true;
        ShootAt aim = gun.gameObject.AddComponent<ShootAt>();
        // ShootAt takes the bullet prefab's GameObject and fires at the player at a rate between
        // 1.5 and 3.
        aim.projectile = c.bullet.gameObject;
        aim.destinationIsPlayer = true;
        aim.minRate = 1.5f; aim.maxRate = 3f;
        // Its smoke stays where it was when the turret goes.
        gun.gameObject.AddComponent<Unparenter>();
        // The smoke sits 25 above the turret's centre.
        Sprite("TurretSmoke", gun.transform, "smoke", 20f, 20f, 0f, 25f).gameObject.AddComponent<UnparentOnDestroy>();
        c.turret = Make.Prefab(gun.gameObject).transform;

        // A tumbleweed bouncing across (it hurts as an obstacle does); its dust is what the camera sees.
        GameObject weed = Sprite("Tumbleweed", null, "dust", 30f, 10f).gameObject;
        // The root is the flat 30 by 10 dust sprite, with a square 30 by 30 trigger; the rolling
        // tumbleweed sprite is its child.
        Trigger(weed, 30f, 30f);
        Tumbleweed tumble = weed.AddComponent<Tumbleweed>();
        tumble.sprite = Sprite("TumbleweedSprite", weed.transform, "tumbleweed", 30f, 30f);
        // It bounces every 0.6 to 1 second, to a height of 30 to 80, moving across at 80 and
        // turning 360 while it goes.
        tumble.minBounceTime = 0.6f; tumble.maxBounceTime = 1f;
        tumble.minBounceHeight = 30f; tumble.maxBounceHeight = 80f;
        tumble.horizontalSpeed = 80f;
        tumble.rotationRate = 360f;
        // The obstacle is added after the Tumbleweed, with 80 heat loss and no explosion.
        RunObstacle<Obstacle>(weed, 80f, 0.1f, "");
        c.tumbleweed = Make.Prefab(weed).transform;

        // A radiation cloud: burns heat each second the ship stays in it, and fills the warning meter.
        tk2dSprite cloud = Sprite("RadiationZone", null, "radiation", 260f, 220f);
        // The trigger matches the 260 by 220 cloud exactly.
        Trigger(cloud.gameObject, 260f, 220f);
        Obstacle zone = RunObstacle<Obstacle>(cloud.gameObject, 220f, 0.3f, "");
        zone.heatLossPerSecond = true;
        // No explosion and no leftover heat, so an ability shot leaves it, and blowUpOnScreenClear
        // is turned off too.
        zone.blowUpOnScreenClear = false;
        c.zone = Make.Prefab(cloud.gameObject).transform;
    }

    // ---- chunks ----

    /// <summary>A chunk prefab with the given contents, added to sector 1 under a label.</summary>
    static Chunk RunChunk(Parts p, string name, int rate, string label, int minBeforeRepeat, System.Action<Transform> contents)
    {
        // Every chunk is 1400 long; the contents placed in this file reach up to y 1350.
        Chunk chunk = ChunkPrefab(name, 1400f);
        // The contents are built before the chunk is made a prefab, so they become part of it.
        contents(chunk.transform);
        Make.Prefab(chunk.gameObject);
        // Every chunk built here goes into sector 0.
        AddChunk(p.common.levelManager.sectors[0], new LevelManager.ChunkHandler { name = name, chunk = chunk, rate = rate, label = label }, minBeforeRepeat);
        return chunk;
    }

    /// <summary>Adds a chunk to a sector, and its label where the sector has none of that name.</summary>
    static void AddChunk(LevelManager.SECTOR sector, LevelManager.ChunkHandler entry, int minBeforeRepeat)
    {
        // A label is added only by the first chunk that carries it, with that chunk's
        // minBeforeRepeat. In this file every chunk has its own label: rocks with 0, the others
        // with 1.
        sector.chunks = RunAppend(sector.chunks, entry);
        // System.Array.Find throws on a null array, so sector.labels must exist, even if empty;
        // sector.chunks likewise, for RunAppend.
        if (System.Array.Find(sector.labels, l => l.label == entry.label) == null)
            sector.labels = RunAppend(sector.labels, new LevelManager.LabelHandler { label = entry.label, minBeforeRepeat = minBeforeRepeat });
    }

    static T[] RunAppend<T>(T[] list, T item)
    {
        // Returns a new array one longer, leaving the old one as it was: a list of 2 becomes 3
        // with the item at index 2.
        var longer = new T[list.Length + 1];
        list.CopyTo(longer, 0);
        longer[list.Length] = item;
        return longer;
    }

    /// <summary>A block that stops pizzas: two hits break it, the first cracks it.</summary>
    static void Block(Transform parent, string sprite, string cracked, float width, float height, float x, float y)
    {
        GameObject g = Sprite("PizzaBlock", parent, sprite, width, height, x, y).gameObject;
        Trigger(g, width, height);
        PizzaBlock block = g.AddComponent<PizzaBlock>();
        // The block is built straight into the chunk, not taken from a pool.
        block.inAPool = false;
        block.hitsRequired = 2;
        // After one hit the sprite changes to the cracked one, and the second hit breaks the
        // block.
        block.alternateSprites = new[] { new PizzaBlock.altSprite { spriteName = cracked, numRequired = 1 } };
    }

    static SpawnerNew RunSpawner(Transform chunk, string name, float x, float y, string pool, params Transform[] prefabs)
    {
        // The spawner is placed at (x, y) in the chunk and takes its prefabs from the named pool.
        SpawnerNew s = Make.Child<SpawnerNew>(name, chunk, x, y);
        s.prefabList = prefabs;
        s.poolName = pool;
        return s;
    }

    static SpawnerBasic RunBasic(Transform chunk, string name, float x, float y, string pool, Transform prefab)
    {
        // Same as RunSpawner, but for the single-prefab SpawnerBasic.
        SpawnerBasic s = Make.Child<SpawnerBasic>(name, chunk, x, y);
        s.prefabToSpawn = prefab;
        s.poolName = pool;
        return s;
    }

    static void RunChunks(Parts p, RunContent c)
    {
        // Asteroid field: a spawn area over three columns, one spot of which may hold a crate instead.
        RunChunk(p, "AsteroidField", 3, "rocks", 0, chunk =>
        {
            // The area runs from y 500 up to the top marker at 1300. It places one to two
            // asteroids at least 90 apart with random rotation, turns one spot into a crate, and
            // skips no zones (the empty array).
            SpawnArea area = Make.Child<SpawnArea>("RockArea", chunk, 0f, 500f);
            area.enemyPrefabs = new[] { c.asteroid.gameObject };
            area.areaTop = Make.Object("AreaTop", chunk, 0f, 1300f).transform;
            area.numVertZones = 3;
            area.minEnemies = 1; area.maxEnemies = 2;
            area.minDistBetweenEnemies = 90f;
            area.randRotate = true;
            area.replaceOneSpawnAtRandom = true;
            area.replacementSpawner = c.crate;
            area.ignoredVertZones = new int[0];
        });

        // Shipping lane: a cargo ship or a tug at one of three points, the legacy debris spawner, a tumbleweed.
        RunChunk(p, "ShippingLane", 2, "ships", 1, chunk =>
        {
            // Either the cargo ship or the tug is spawned from the Enemies pool, at one of the
            // three points made as the spawner's children.
            SpawnerNew lane = RunSpawner(chunk, "LaneSpawner", 0f, 0f, "Enemies", c.cargoShip, c.towShip);
            lane.positionType = SpawnerNew.POSITIONTYPE.randChoice;
            Make.Child<SpawnPoint>("LanePointA", lane.transform, 120f, 700f);
            Make.Child<SpawnPoint>("LanePointB", lane.transform, 500f, 1000f);
            // The third point, (300, 1250), overrides its rotation, setting it to zero.
            SpawnPoint tilted = Make.Child<SpawnPoint>("LanePointC", lane.transform, 300f, 1250f);
            tilted.overrideRotation = true;
            tilted.newRotation = new Vector3(0f, 0f, 0f);
            Spawner legacy = Make.Child<Spawner>("DebrisSpawner", chunk, 450f, 500f);
            // The prefix Debris and variant Small together spell DebrisSmall, the debris prefab's
            // name.
            legacy.spawnEditorViews = new[] { new Spawner.SpawnTypes { spawnName = Spawner.SPAWNTYPES.Debris, spawnPrefix = "Debris" } };
            legacy.spawnType = Spawner.SPAWNTYPES.Debris;
            legacy.variantList = new[] { "Small" };
            // A tumbleweed is spawned from (100, 1150).
            RunBasic(chunk, "WeedSpawner", 100f, 1150f, "Enemies", c.tumbleweed);
        });

        // Gate run: three gates spread apart by their manager; the last waits for the ship to pass a trigger.
        RunChunk(p, "GateRun", 2, "gates", 1, chunk =>
        {
            // The gate spawners sit at the centre x at y 500, 850 and 1200, sharing a manager with
            // a minimum distance of 180. The trigger at 450 lies below all three.
            GateSpawnManager manager = Make.Child<GateSpawnManager>("GateManager", chunk);
            manager.minDistanceFromLast = 180f;
            SpawnTrigger late = Make.Child<SpawnTrigger>("GateTrigger", chunk, CommonScene.Width / 2f, 450f);
            Trigger(late.gameObject, CommonScene.Width * 2f, 20f);
            for (int i = 0; i < 3; i++)
            {
                SpawnerNew s = RunSpawner(chunk, "GateSpawner" + i, CommonScene.Width / 2f, 500f + i * 350f, "Enemies", c.gate);
                s.spawnManager = manager;
                // Only the third spawner, at 1200, waits for the trigger.
                if (i == 2) { s.createOnTrigger = true; s.creationTrigger = late; }
            }
        });

        // Hover patrol: an enemy above the ship, and a turret to one side.
        RunChunk(p, "HoverPatrol", 2, "hover", 1, chunk =>
        {
            // The hover enemy spawns at 1300 above the player, and the turret at (60, 900) through
            // a basic spawner.
            SpawnerNew above = RunSpawner(chunk, "HoverSpawner", 0f, 1300f, "Enemies", c.hover);
            above.positionType = SpawnerNew.POSITIONTYPE.abovePlayer;
            RunBasic(chunk, "TurretSpawner", 60f, 900f, "Enemies", c.turret);
        });

        // Radiation belt: a burning zone somewhere across, a mine on the other path, and a block to break.
        RunChunk(p, "RadiationBelt", 2, "zone", 1, chunk =>
        {
            SpawnerNew zone = RunSpawner(chunk, "ZoneSpawner", 0f, 800f, "Enemies", c.zone);
            zone.positionType = SpawnerNew.POSITIONTYPE.randomRange;
            // The zone lands between x 150 and 470 at y 800; the mine lands between 60 and 560 at
            // 1250, with a 0.75 chance.
            zone.rangeLeft = 150f; zone.rangeRight = 470f;
            SpawnerNew mine = RunSpawner(chunk, "MineSpawner", 0f, 1250f, "Enemies", c.mine);
            mine.positionType = SpawnerNew.POSITIONTYPE.randomRange;
            mine.rangeLeft = 60f; mine.rangeRight = 560f;
            mine.spawnChance = true;
            mine.spawnChanceRate = 0.75f;
            // The block sits at the centre x, 313.3, at y 1100.
            Block(chunk, "block", "block_cracked", 60f, 30f, 313.3f, 1100f);
            PhotoFilterDistance tint = Make.Child<PhotoFilterDistance>("RadiationTint", chunk, 313.3f, 800f);
            tint.filterColor = new Color(0.6f, 1f, 0.4f);
            // The green tint marker sits at the zone spawner's height, 800, with an inner distance
            // of 150.
            tint.innerDistance = 150f;
        });

        // Swooper path: a spline the swooper follows, and a choice of a crate run or a mine spread.
        RunChunk(p, "SwoopPath", 2, "swoop", 1, chunk =>
        {
            BezierSplineComponent curve = Make.Child<BezierSplineComponent>("SwoopCurve", chunk);
            // The curve runs through four control points from (-40, 300) to (700, 1350); the
            // swooper spawner sits on its first point.
            curve.SetControlPoints(new Vector3(-40f, 300f), new Vector3(200f, 700f), new Vector3(450f, 1000f), new Vector3(700f, 1350f));
            SpawnerNew swoop = RunSpawner(chunk, "SwoopSpawner", -40f, 300f, "Enemies", c.swooper);
            swoop.bezierSplineTarget = curve;
            // Crates come from the Helpers pool, at x 100 to 520 at y 1000.
            SpawnerNew crates = RunSpawner(chunk, "CrateSpawner", 0f, 1000f, "Helpers", c.crate);
            crates.positionType = SpawnerNew.POSITIONTYPE.randomRange;
            crates.rangeLeft = 100f; crates.rangeRight = 520f;
            SpawnArea mines = Make.Child<SpawnArea>("MineArea", chunk, 0f, 900f);
            mines.enemyPrefabs = new[] { c.mine.gameObject };
            mines.areaTop = Make.Object("MineAreaTop", chunk, 0f, 1300f).transform;
            mines.minEnemies = 1; mines.maxEnemies = 2;
            // The mine area runs from 900 to its top at 1300, holding one to two mines, with the
            // crate set as its replacement.
            mines.replacementSpawner = c.crate;
            SpawnerChoice choice = Make.Child<SpawnerChoice>("CrateOrMines", chunk);
            // One spawner and one spawn area, both at rate 1.
            choice.choices = new[]
            {
                new SpawnerChoice.CHOICES { spawner = crates, rate = 1 },
                new SpawnerChoice.CHOICES { spawnArea = mines, rate = 1 },
            };
        });

        // Scrapyard: props that run once seen or touched, and ambient things rising and glowing.
        RunChunk(p, "Scrapyard", 2, "props", 1, chunk => RunScrapyard(chunk, c));
    }

    /// <summary>
    /// Every ambient template below is built and made a prefab inside this call, which RunChunks
    /// makes once.
    /// </summary>
    static void RunScrapyard(Transform chunk, RunContent c)
    {
        // A conveyor of three belt pieces that loop once it is seen.
        GameObject belt = Make.Object("Conveyor", chunk, 200f, 400f);
        Conveyor conveyor = belt.AddComponent<Conveyor>();
        // The belt moves at 60 and resets its position when spawned.
        conveyor.moveSpeed = 60f;
        conveyor.resetPosOnSpawn = true;
        var pieces = new ConveyorBeltPiece[3];
        for (int i = 0; i < 3; i++)
        {
            // The pieces are each 100 wide at 0, 100 and 200, so they abut. Each links back to the
            // one before: piece 0 has none, 1 points to 0, 2 to 1.
            pieces[i] = Sprite("BeltPiece" + i, belt.transform, "belt", 100f, 20f, i * 100f).gameObject.AddComponent<ConveyorBeltPiece>();
            pieces[i].conveyor = conveyor;
            pieces[i].previousPiece = i > 0 ? pieces[i - 1] : null;
        }
        // The end pieces are marked first and last.
        pieces[0].isFirst = true;
        pieces[2].isLast = true;
        conveyor.allPieces = pieces;

        // Things the ship sets off by touching them.
        tk2dSprite sign = Sprite("CrashSign", chunk, "sign", 40f, 40f, 260f, 600f);
        Trigger(sign.gameObject, 40f, 40f);
        // The sign's trigger matches its 40 by 40 sprite, and Topple plays three frames once at 10
        // fps.
        RunAnimator(sign.gameObject, "Topple", 3, 10f, false);
        sign.gameObject.AddComponent<CollisionAnimator>();
        tk2dSprite beacon = Sprite("Beacon", chunk, "beacon", 20f, 40f, 380f, 650f);
        // The beacon's trigger is 120 wide, six times its sprite's width.
        Trigger(beacon.gameObject, 120f, 40f);
        AnimationTrigger beaconTrigger = beacon.gameObject.AddComponent<AnimationTrigger>();
        beaconTrigger.animators = new[] { RunAnimator(Sprite("BeaconLight", beacon.transform, "beacon_light", 10f, 10f, 0f, 25f).gameObject, "Blink", 2, 6f, false) };
        // The light blinks two frames once at 6 fps; the beacon's own legacy Sway clip lasts one
        // second.
        beaconTrigger.oldSchoolAnimator = RunAnimation(beacon.gameObject, "Sway", 1f);
        GameObject burning = Make.Object("BurningMan", chunk, 500f, 900f);
        BurningMan man = burning.AddComponent<BurningMan>();
        RunAnimation(burning, "Run", 1f);
        man.manItself = Sprite("Man", burning.transform, "man", 14f, 30f);
        // The runner's legacy Run clip lasts one second, and its flame loops three frames at 12
        // fps.
        man.flameAnims = new[] { RunAnimator(Sprite("Flame", burning.transform, "flame", 14f, 20f, 0f, 20f).gameObject, "Burn", 3, 12f, true) };
        SimpleHorizontalMover car = Sprite("HoverCar", chunk, "car", 50f, 20f, 80f, 950f).gameObject.AddComponent<SimpleHorizontalMover>();
        car.waitForTrigger = true;
        car.resetPosition = true;
        // The car waits for a trigger, resets its position, and picks its direction automatically.
        car.direction = SimpleHorizontalMover.DIR.auto;
        GenericTrigger alarm = Make.Child<GenericTrigger>("Alarm", chunk, CommonScene.Width / 2f, 750f);
        Trigger(alarm.gameObject, CommonScene.Width * 2f, 20f);
        // The alarm at y 750 spans twice the scene width and sets off the burning man and the car,
        // both placed higher at 900 and 950.
        alarm.objectsToTrigger = new[] { burning, car.gameObject };

        // Props that move, glow and flicker by themselves.
        GameObject hub = Make.Object("OrbitHub", chunk, 400f, 1100f);
        BasicOrbit orbit = Sprite("Satellite", hub.transform, "satellite", 16f, 16f, 40f).gameObject.AddComponent<BasicOrbit>();
        // The satellite starts 40 from the hub and orbits the hub.
        orbit.center = hub.transform;
        Sprite("Fan", chunk, "fan", 30f, 30f, 150f, 1200f).gameObject.AddComponent<SimpleRotate>().rate = 90f;
        // maintainX is 600, the same x the pole is placed at in the chunk.
        Sprite("Pole", chunk, "pole", 10f, 80f, 600f, 300f).gameObject.AddComponent<MaintainWorldPos>().maintainX = 600f;
        SpriteFlicker lamp = Sprite("Lamp", chunk, "lamp", 12f, 12f, 40f, 1300f).gameObject.AddComponent<SpriteFlicker>();
        // Alpha flickers between a top of 0.8 to 1 and a bottom of 0.2 to 0.4, every 0.1 to 0.4
        // seconds.
        lamp.alphaTopRange = new Vector2(0.8f, 1f); lamp.alphaBottomRange = new Vector2(0.2f, 0.4f); lamp.timeRange = new Vector2(0.1f, 0.4f);
        GameObject neon = Make.Object("NeonSign", chunk, 250f, 1250f);
        Sprite("NeonA", neon.transform, "neon", 30f, 10f);
        Sprite("NeonB", neon.transform, "neon", 30f, 10f, 30f);
        // The second neon sprite sits 30 right of the first; both colour between magenta and cyan.
        ColorLerpSprites lerp = neon.AddComponent<ColorLerpSprites>();
        lerp.colorA = Color.magenta; lerp.colorB = Color.cyan;
        tk2dSprite holo = Sprite("Hologram", chunk, "hologram", 40f, 60f, 320f, 1150f);
        // Frames 1 and 3 carry default events (empty info, 0, 1) on a four-frame loop at 8 fps;
        // the alpha then flips between 0.3 and 0.9.
        RunAnimator(holo.gameObject, "Flicker", 4, 8f, true, null, RunEvent(), null, RunEvent()).playAutomatically = true;
        holo.gameObject.AddComponent<TweenAlphaFlip>().alphaTweenValues = new Vector2(0.3f, 0.9f);
        tk2dSprite blinker = Sprite("Blinker", chunk, "blinker", 8f, 8f, 20f, 200f);
        RunAnimator(blinker.gameObject, "Blink", 2, 4f, true).playAutomatically = true;
        AutoAnimDelay delay = blinker.gameObject.AddComponent<AutoAnimDelay>();
        // A two-frame loop at 4 fps, started after a random delay from 0.1 up to 1.
        delay.randDelay = true; delay.delay = 0.1f; delay.maxDelay = 1f;
        Sprite("Paint", chunk, "paint", 30f, 30f, 100f, 250f).gameObject.AddComponent<RandomColor>().colors = new[] { Color.red, Color.yellow, Color.green };
        RandomEnabler window = Sprite("Window", chunk, "window", 20f, 20f, 520f, 200f).gameObject.AddComponent<RandomEnabler>();
        // A lit window has rate 2, a broken one 1, and a blank one 1.
        window.choices = new[] { new RandomEnabler.Choices { spriteName = "window_lit", rate = 2 }, new RandomEnabler.Choices { spriteName = "window_broken", rate = 1 } };
        window.blankRate = 1;
        window.sfxName = "";
        Sprite("Billboard", chunk, "billboard", 80f, 40f, 120f, 1000f).gameObject.AddComponent<XPositioner>().xPercentage = 0.2f;
        Sprite("Monument", chunk, "monument", 60f, 60f, 313.3f, 300f).gameObject.AddComponent<PositionBackgroundObjects>();
        FakeParticleSystem smoke = Make.Child<FakeParticleSystem>("Smokestack", chunk, 580f, 1000f);
        // The smokestack spawns c.spark from RunEffects every 0.3 to 0.8, with 10 jitter each way.
        smoke.particleToSpawn = new[] { c.spark };
        smoke.spawnRate = new Vector2(0.3f, 0.8f);
        smoke.jitter = new Vector2(10f, 10f);
        // The chunk passed in is a Chunk's transform, so GetComponent finds it; the star glow area
        // sits at y 700.
        chunk.GetComponent<Chunk>().starglowArea = Make.Child<StarglowArea>("StarglowArea", chunk, 0f, 700f);

        // Ambient things: a glow, a cloudlet drifting by, a balloon bobbing, a drone rising.
        tk2dSprite glow = Sprite("Starglow", null, "glow", 24f, 24f);
        Starglow starglow = glow.gameObject.AddComponent<Starglow>();
        // Distance 5 is the default, at full scale and 0.8 alpha; distance 10 is at 0.6 scale and
        // 0.4 alpha.
        starglow.distOptions = new[]
        {
            new Starglow.DIST { distance = 5f, scale = 1f, alpha = 0.8f, defaultDist = true },
            new Starglow.DIST { distance = 10f, scale = 0.6f, alpha = 0.4f },
        };
        // The glow template is made a prefab inline and spawned from the Ambient pool at (300,
        // 1000).
        RunBasic(chunk, "GlowSpawner", 300f, 1000f, "Ambient", Make.Prefab(glow.gameObject).transform);
        tk2dSprite cloudlet = Sprite("Cloudlet", null, "cloudlet", 120f, 60f);
        Parallax drift = cloudlet.gameObject.AddComponent<Parallax>();
        drift.despawnRef = Parallax.DESPAWNREF.fromStarship;
        // The cloudlet despawns by distance from the starship, using the same Parallax as the
        // sector backdrops.
        drift.pctOfStarshipSpeed = 30f;
        RunBasic(chunk, "CloudletSpawner", 450f, 1350f, "Ambient", Make.Prefab(cloudlet.gameObject).transform);
        tk2dSprite balloon = Sprite("Balloon", null, "balloon", 30f, 40f);
        QuickFloat bob = balloon.gameObject.AddComponent<QuickFloat>();
        bob.useForDespawning = true;
        bob.despawnRef = QuickFloat.DESPAWNREF.fromStarship;
        bob.poolName = "Ambient";
        // The balloon despawns back into the Ambient pool. Its shadow hangs 40 below, it shrinks
        // to no less than 0.7, and it plays the Balloon sound.
        bob.shadowObject = Sprite("BalloonShadow", balloon.transform, "shadow", 20f, 6f, 0f, -40f).transform;
        bob.minScale = 0.7f;
        balloon.gameObject.AddComponent<SpawnedSounds>().sfx = "Balloon";
        RunBasic(chunk, "BalloonSpawner", 80f, 800f, "Ambient", Make.Prefab(balloon.gameObject).transform);
        tk2dSprite droneSprite = Sprite("Drone", null, "drone", 20f, 20f);
        SimpleVertMover drone = droneSprite.gameObject.AddComponent<SimpleVertMover>();
        drone.poolName = "Ambient";
        drone.startingSpeed = 100f;
        // The drone rises at 100, switches to 250 after 200, and returns to the Ambient pool; it
        // is spawned at (540, 500).
        drone.speedChanges = new[] { new SimpleVertMover.SpeedChanges { distance = 200f, speed = 250f } };
        RunBasic(chunk, "DroneSpawner", 540f, 500f, "Ambient", Make.Prefab(droneSprite.gameObject).transform);
    }
}
