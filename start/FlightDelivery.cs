// The flight scene's deliveries: the cannon's pizza box and muzzle smoke, the cannon's bars and the run's
// cash in the HUD, and the delivery chunks LevelManager loads from Resources: a lane with its start and end
// triggers, the zone's tracker and the customers (houses and people) with their order panels and bubbles.
using UnityEngine;

public static partial class FlightScene
{
    /// <summary>The delivery chunks of every sector, loaded as Resources "PizzaChunks/Sector&lt;n&gt;/&lt;name&gt;".</summary>
    public static readonly string[] DeliveryChunkNames = { "Rooftops", "Spacewalk" };
    /// <summary>
    /// DeliveryChunkHeight is both the height of each delivery chunk's top marker and the base of
    /// its lane's end trigger, which sits at 1880 - 180 = 1700. LaneWidth is given to each chunk's
    /// PizzaMovementArea.
    /// </summary>
    public const float DeliveryChunkHeight = 1880f, LaneWidth = 110f;

    /// <summary>
    /// Wires the delivery parts in a fixed order: cannon effects, the thrown-pizza prefab, the HUD
    /// bars, then the customer prefabs and the chunk resources per sector folder. It needs p.ship
    /// to hold a DeliveryCannon and p.hud to be set already, because CannonHud builds its bars
    /// under p.hud.
    /// </summary>
    static partial void Deliveries(Parts p)
    {
        DeliveryCannon cannon = p.ship.GetComponentInChildren<DeliveryCannon>();
        // The cannon's muzzle smoke is a 40-unit one-shot effect prefab.
        cannon.emissionSprite = DeliveryEffect("PizzaSmoke", 40f);

        tk2dSprite box = Sprite("PizzaBox", null, "PizzaBox", 40f, 40f);
        // The box gets a 40 by 40 trigger collider matching its sprite, so its overlaps with
        // customers and blocks are reported.
        box.gameObject.tag = "Pizza";
        Trigger(box.gameObject, 40f, 40f);
        ThrownPizza pizza = box.gameObject.AddComponent<ThrownPizza>();
        pizza.speed = 900f;
        pizza.destroyParticle = DeliveryEffect("PizzaSplat", 80f);
        // The box becomes a prefab and joins the projectile pool's prefab list, so pizzas are
        // spawned from the pool.
        Make.Prefab(box.gameObject);
        p.projectiles.prefabs.Add(box.transform);

        CannonHud(p.hud);

        // A single Looks instance is shared by every chunk built below, so all customers in all
        // folders use the same order panel and cash-loss prefabs.
        var looks = new Looks { panel = OrderPanel(), cashLoss = CashLossPanel() };
        LevelManager level = p.common.levelManager;
        // Every sector gets the same array reference, so all sectors list the same two chunk
        // names.
        foreach (LevelManager.SECTOR sector in level.sectors) sector.deliveryChunkNames = DeliveryChunkNames;
        // Sectors three and four share the third folder.
        for (int n = 1; n <= 3; n++)
        {
            // Each pass builds new prefabs, so the folders Sector1, Sector2 and Sector3 each get
            // their own copy of both chunks.
            StandIn.Host.Resource("PizzaChunks/Sector" + n + "/Rooftops", Rooftops(looks));
            StandIn.Host.Resource("PizzaChunks/Sector" + n + "/Spacewalk", Spacewalk(looks));
        }
    }

    /// <summary>A one-shot sprite effect spawned into the Particles pool.</summary>
    static Transform DeliveryEffect(string name, float size)
    {
        // The effect sprite is square, size by size.
        tk2dSprite s = Sprite(name, null, name, size, size);
        // An animator plays the sprite and AnimationOneShot goes with it; the object is then made
        // a prefab for the pool.
        s.gameObject.AddComponent<tk2dSpriteAnimator>();
        s.gameObject.AddComponent<AnimationOneShot>();
        Make.Prefab(s.gameObject);
        return s.transform;
    }

    /// <summary>The cannon's energy and charge bars, the multi-delivery charge lights, and the run's cash.</summary>
    static void CannonHud(Transform hud)
    {
        // The power and charge bars share one spot (220, -330) and overlap. Power starts full at
        // fillAmount 1, while charge starts empty at 0.
        UISprite power = Make.Sprite("PizzaPowerBar", hud, "bar_power", 220f, -330f);
        power.fillAmount = 1f;
        power.gameObject.AddComponent<PizzaPowerBar>();
        UISprite charge = Make.Sprite("PizzaChargeBar", hud, "bar_charge", 220f, -330f);
        charge.fillAmount = 0f;
        charge.gameObject.AddComponent<PizzaChargeBar>();
        for (int i = 1; i <= 3; i++)
        {
            // Slot x is 160 + 40i, so slots 1 to 3 sit at 200, 240 and 280, a row just above the
            // bars at y -290.
            UISprite slot = Make.Sprite("PizzaChargeCounter" + i, hud, "charge_off", 160f + 40f * i, -290f);
            PizzaChargeCounter counter = slot.gameObject.AddComponent<PizzaChargeCounter>();
            // chargeNum runs from 1 to 3 and matches the slot's place in the row.
            counter.chargeNum = i;
            // The lit sprite is a child at the slot's own position, over the "charge_off" art.
            counter.activeSprite = Make.Sprite("PizzaChargeLit" + i, slot.transform, "charge_on");
        }

        // The run's cash sits at the top of the HUD and starts as "$0".
        UILabel cash = Make.Label("RunCash", hud, "$0", 0f, 400f);
        MoneyReporter reporter = cash.gameObject.AddComponent<MoneyReporter>();
        reporter.type = MoneyReporter.TYPE.currentRun;
        reporter.label = cash;
        // An increase pops the label from 1.3 times size back to 1 over 0.25 s.
        Make.Scale(cash.gameObject, new Vector3(1.3f, 1.3f, 1f), Vector3.one, 0.25f);
        TweenColor red = Make.Tween<TweenColor>(cash.gameObject, 0.25f);
        red.from = Color.red;
        red.to = Color.white;
        // The red-to-white colour tween is put in group 1, the group set on decreaseTween below.
        red.tweenGroup = 1;
        reporter.increaseTween = cash.gameObject.AddComponent<UIPlayTween>();
        reporter.decreaseTween = cash.gameObject.AddComponent<UIPlayTween>();
        // A drop in cash therefore plays the red flash. The increase player keeps its own default
        // group.
        reporter.decreaseTween.tweenGroup = 1;
        foreach (UIPlayTween play in new[] { reporter.increaseTween, reporter.decreaseTween })
        {
            // With a Manual trigger the players run only when the reporter calls them. resetOnPlay
            // restarts each tween from its start, so quick changes each show in full.
            play.trigger = AnimationOrTween.Trigger.Manual;
            play.resetOnPlay = true;
        }
    }

    /// <summary>The UI prefabs a customer adds under the centre anchor.</summary>
    class Looks { public GameObject panel, cashLoss; }

    /// <summary>The order panel over a customer: "n / total" and the "+$" of each delivery, on the side it lands.</summary>
    static GameObject OrderPanel()
    {
        GameObject root = Make.Object("DeliveryPanel");
        // The follow script starts disabled on the prefab.
        root.AddComponent<UIFollowTarget>().enabled = false;
        DeliveryGoal goal = root.AddComponent<DeliveryGoal>();
        // The two sides sit 60 units left and right of the panel's centre.
        goal.leftSideElement = OrderSide(root.transform, "Left", -60f);
        goal.rightSideElement = OrderSide(root.transform, "Right", 60f);
        Make.Prefab(root);
        return root;
    }

    static DeliveryGoal.Elements OrderSide(Transform parent, string side, float x)
    {
        var e = new DeliveryGoal.Elements();
        // Each side has a background, a label on top of it, and a HUDText 30 units above. All
        // three start disabled, so a new panel shows nothing until a side is used.
        e.background = Make.Sprite("Order" + side + "BG", parent, "orderTag", x, 0f);
        e.label = Make.Label("Order" + side, parent, "", x, 0f);
        e.hudText = Make.Child<HUDText>("Cash" + side, parent, x, 30f);
        e.background.enabled = e.label.enabled = e.hudText.enabled = false;
        return e;
    }

    /// <summary>The red "-$" that rises over a customer hit by the ship or by a pizza it did not order.</summary>
    static GameObject CashLossPanel()
    {
        GameObject root = Make.Object("CashLoss");
        // Like the order panel, this prefab's follow script starts disabled.
        root.AddComponent<UIFollowTarget>().enabled = false;
        Make.Child<HUDText>("CashLossText", root.transform);
        Make.Prefab(root);
        return root;
    }

    /// <summary>The parts every customer has: its collider, its order panel and where its losses show.</summary>
    static DeliveryTarget CustomerParts(GameObject g, Looks looks, float width, float height, int order)
    {
        // The customer's trigger is sized to the given width and height.
        Trigger(g, width, height);
        DeliveryTarget target = g.AddComponent<DeliveryTarget>();
        target.orderTotal = order;
        // poolSpawned is false for every customer built here.
        target.poolSpawned = false;
        target.deliveryPanelPrefab = looks.panel;
        target.cashLossPrefab = looks.cashLoss;
        // The order panel's anchor is 20 units above the customer's top edge. For a 160-tall house
        // that is y 100; for a 120-tall person it is y 80.
        target.topAnchor = Make.Object("OrderAnchor", g.transform, 0f, height / 2f + 20f).transform;
        // Losses show at the customer's own origin.
        target.cashLossPosition = Make.Object("LossAnchor", g.transform).transform;
        return target;
    }

    /// <summary>A house (a plain customer) beside the lane.</summary>
    static DeliveryTarget House(string name, Transform parent, Looks looks, float x, float y, int order)
    {
        // Every House, the satellite included, uses the "House" sprite at 120 by 160, with a
        // collider of the same size.
        tk2dSprite s = Sprite(name, parent, "House", 120f, 160f, x, y);
        return CustomerParts(s.gameObject, looks, 120f, 160f, order);
    }

    /// <summary>The body parts Person dresses; blank art, named like the sprites.</summary>
    static Sprite[] BodyArt(params string[] names) => System.Array.ConvertAll(names, n => new Sprite { name = n });

    /// <summary>
    /// A helmet template gets suit torsos, no random head colour and a hat chance of 0. A bare
    /// template gets shirts and pants and a 30% hat chance. Both have a 20% chance of glasses.
    /// </summary>
    static Person.Template PersonLook(string name, int rate, string head, bool helmet)
    {
        return new Person.Template
        {
            name = name, rate = rate,
            heads = BodyArt(head + "_A", head + "_B", head + "_C"),
            upperTorsos = BodyArt(helmet ? "Suit_Top" : "Shirt_A", helmet ? "Suit_Top" : "Shirt_B"),
            lowerTorsos = BodyArt(helmet ? "Suit_Bottom" : "Pants_A"), arms = BodyArt("Arm_A"), hands = BodyArt("Hand_A"),
            legs = BodyArt("Leg_A"), feet = BodyArt("Foot_A", "Foot_B"),
            headMatchColors = new[] { Color.white, new Color(1f, 0.8f, 0.6f), new Color(0.55f, 0.35f, 0.2f) },
            torsoMatchColors = new[] { Color.red, Color.blue, Color.green, Color.yellow },
            randomHeadColor = !helmet, randomTorsoColor = true, forceUpperTorsoNotHead = true,
            matchArmsTo = Person.Template.MATCHTO.torso, matchHandsTo = Person.Template.MATCHTOSECONDARY.head,
            matchLegsTo = Person.Template.MATCHTO.torso, matchFeetTo = Person.Template.MATCHTOSECONDARY.sameAsOther,
            hatChance = helmet ? 0f : 0.3f, hatSprite = new Sprite { name = "Hat_Cap" }, localHatPosition = new Vector3(0f, 62f),
            accessoryChance = 0.2f, accessorySprite = new Sprite { name = "Glasses" }, localAccessoryPosition = new Vector3(0f, 50f),
        };
    }

    /// <summary>
    /// A body part is a plain SpriteRenderer child, placed relative to the person's origin.
    /// </summary>
    static SpriteRenderer BodyPart(string name, Transform parent, float x, float y) => Make.Child<SpriteRenderer>(name, parent, x, y);

    /// <summary>A person who waves for a pizza: animated, dressed at random by Person, with a pulsing bubble.</summary>
    static DeliveryTarget Human(string name, Transform parent, Looks looks, float x, float y, int order, bool space)
    {
        GameObject g = Make.Object(name, parent, x, y);
        g.AddComponent<Animator>();
        // The animator's default state follows the setting: "SpaceIdle" in space and "Idle" on
        // land.
        g.AddComponent<SetAnimatorDefaultState>().defaultAnimState = space ? "SpaceIdle" : "Idle";
        Person person = g.AddComponent<Person>();
        Transform t = g.transform;
        person.startingState = space ? Person.STARTSTATE.idleSpace : Person.STARTSTATE.idle;
        person.forceHelmet = space;
        person.leftSideTint = 0.3f;
        person.girlScale = new Vector3(0.9f, 0.9f, 1f);
        // On land the rates are 3 for Grown and 1 for Kid; in space, Spacer and Robot each have
        // rate 1.
        person.templates = space
            ? new[] { PersonLook("Spacer", 1, "Face", true), PersonLook("Robot", 1, "Robot", true) }
            : new[] { PersonLook("Grown", 3, "Face", false), PersonLook("Kid", 1, "Kid", false) };
        // Index 1 is Kid on land and Robot in space, so only the kid uses girlScale (0.9).
        person.templates[1].useGirlScale = !space;
        // SetRates is called only after the templates and their rates are in place.
        person.SetRates();
        person.head = BodyPart("Head", t, 0f, 45f);
        person.upperTorso = BodyPart("UpperTorso", t, 0f, 15f);
        person.lowerTorso = BodyPart("LowerTorso", t, 0f, -10f);
        // Near parts sit at positive x and far parts mirror them at negative x.
        person.arms = new[] { BodyPart("ArmNear", t, 12f, 15f), BodyPart("ArmFar", t, -12f, 15f) };
        person.hands = new[] { BodyPart("HandNear", t, 14f, 0f), BodyPart("HandFar", t, -14f, 0f) };
        person.legs = new[] { BodyPart("LegNear", t, 6f, -30f), BodyPart("LegFar", t, -6f, -30f) };
        person.feet = new[] { BodyPart("FootNear", t, 6f, -50f), BodyPart("FootFar", t, -6f, -50f) };
        person.hat = BodyPart("Hat", t, 0f, 62f);
        person.accessory = BodyPart("Accessory", t, 0f, 50f);
        person.helmet = BodyPart("Helmet", t, 0f, 45f);

        // A person's collider is 60 by 120.
        DeliveryTarget target = CustomerParts(g, looks, 60f, 120f, order);
        target.isHumanoid = true;
        // humanRenderer is the upper torso and humanoidHead is the head, the same renderers Person
        // dresses.
        target.humanRenderer = person.upperTorso;
        target.humanoidHead = person.head;
        tk2dSprite bubble = Sprite("DeliveryBubble", t, "DeliveryBubble_Outline", 100f, 100f, 0f, 10f);
        bubble.gameObject.AddComponent<DeliveryBubble>();
        // The renderer given to the target is the one on the bubble sprite, which is 100 by 100
        // and 10 units above the person.
        target.humanoidBubble = bubble.GetComponent<Renderer>();
        return target;
    }

    /// <summary>The frame of a delivery chunk: its top, the next chunk's trigger, the lane and its tracker.</summary>
    static Transform DeliveryChunk(string name, out DeliveryTracker tracker)
    {
        // With height 1880, ChunkPrefab puts the ChunkTop at 1880 and the next chunk's trigger at
        // 940.
        Chunk chunk = ChunkPrefab(name, DeliveryChunkHeight);
        chunk.isDelivery = true;
        Transform root = chunk.transform;
        tracker = Make.Child<DeliveryTracker>("DeliveryTracker", root);
        // The lane is centred across the screen's width.
        PizzaMovementArea lane = Make.Child<PizzaMovementArea>("Lane", root, CommonScene.Width / 2f, 0f);
        lane.width = LaneWidth;
        PizzaShipOverrideTrigger start = Make.Child<PizzaShipOverrideTrigger>("LaneStart", root, CommonScene.Width / 2f, 80f);
        // Both lane triggers are twice the screen width wide and 20 tall, so the ship crosses them
        // wherever it is. The start trigger sits at y 80.
        Trigger(start.gameObject, CommonScene.Width * 2f, 20f);
        start.movementArea = lane;
        start.deliveryTracker = tracker;
        PizzaShipOverrideTrigger end = Make.Child<PizzaShipOverrideTrigger>("LaneEnd", root, CommonScene.Width / 2f, DeliveryChunkHeight - 180f);
        Trigger(end.gameObject, CommonScene.Width * 2f, 20f);
        // The end trigger is marked by isStart = false. Only the start trigger is given the lane.
        end.isStart = false;
        end.deliveryTracker = tracker;
        return root;
    }

    /// <summary>Houses on both sides (the left one orders a random number, maybe none), then one or two people on the roofs.</summary>
    static GameObject Rooftops(Looks looks)
    {
        Transform root = DeliveryChunk("Rooftops", out DeliveryTracker tracker);
        // The right house always orders 2 pizzas.
        House("HouseRight", root, looks, CommonScene.Width - 70f, 450f, 2).deliveryTracker = tracker;
        DeliveryTarget maybe = House("HouseLeft", root, looks, 70f, 800f, 0);
        // The left house's order is drawn between minTotal 0 and maxTotal 2, so it may order
        // nothing.
        maybe.randTotal = true;
        maybe.minTotal = 0;
        maybe.maxTotal = 2;
        maybe.deliveryTracker = tracker;

        // The two rooftop people are children of the assignment, with min 1 and max 2.
        DeliveryTargetAssignment roofs = Make.Child<DeliveryTargetAssignment>("RoofCustomers", root);
        roofs.deliveryTargetList = new[]
        {
            Human("CustomerRight", roofs.transform, looks, CommonScene.Width / 2f + 160f, 1150f, 1, false),
            Human("CustomerLeft", roofs.transform, looks, 90f, 1500f, 1, false),
        };
        // Each listed person is marked managed and reports to this chunk's tracker.
        foreach (DeliveryTarget t in roofs.deliveryTargetList) { t.managed = true; t.deliveryTracker = tracker; }
        roofs.min = 1;
        roofs.max = 2;
        // The chunk root is returned as a prefab, and Deliveries registers it as a resource.
        return Make.Prefab(root.gameObject);
    }

    /// <summary>A space station: a satellite behind a block that takes two pizzas to break, and spacewalkers.</summary>
    static GameObject Spacewalk(Looks looks)
    {
        Transform root = DeliveryChunk("Spacewalk", out DeliveryTracker tracker);
        // The space chunk's tracker and all of its customers carry the sector 3 and 4 flags.
        tracker.isSector3or4 = true;
        float right = CommonScene.Width - 70f;
        DeliveryTarget satellite = House("Satellite", root, looks, right, 500f, 1);
        satellite.deliveryTracker = tracker;
        satellite.sector3and4 = true;
        // The block is at y 500 like the satellite, 80 units to its left, on the lane's side of
        // it.
        Block(root, "Block_Full", "Block_Cracked", 40f, 120f, right - 80f, 500f);

        // Two spacewalkers: the left one orders 2 and the right one orders 1, with min 1 and max
        // 2.
        DeliveryTargetAssignment walkers = Make.Child<DeliveryTargetAssignment>("Spacewalkers", root);
        walkers.deliveryTargetList = new[]
        {
            Human("SpacewalkerLeft", walkers.transform, looks, 80f, 900f, 2, true),
            Human("SpacewalkerRight", walkers.transform, looks, CommonScene.Width / 2f + 140f, 1300f, 1, true),
        };
        // The same marking as the rooftop people, plus the sector3and4 flag.
        foreach (DeliveryTarget t in walkers.deliveryTargetList) { t.managed = true; t.deliveryTracker = tracker; t.sector3and4 = true; }
        walkers.min = 1;
        walkers.max = 2;
        return Make.Prefab(root.gameObject);
    }
}
