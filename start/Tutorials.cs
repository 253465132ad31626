// The tutorials: the menu tutorial (scene 4: buying and naming the pizzeria, the walk to the upgrades and
// their three hints, then the normal menu), the flight tutorial (scene 3: the tutorial chunks of its four
// phases, tilting, dodging, delivering with the cannon's energy, the fly-off and its own game over) and the
// one-time tips of every scene (the pizza builder's two pages; the flight's shield, ability, scrap, barrel
// roll, EMR and multi-charger notes, each holding the run until its OK).
using System.Linq;
using UnityEngine;

/// <summary>The pieces the tutorials' panels are made of, in the menu and in flight.</summary>
public static class TutorialUI
{
    /// <summary>A tutorial panel: its own alpha (for the fades), a text and, when given, a button running a tutorial event.</summary>
    public static GameObject Panel(string name, Transform parent, string text, float y, string button = null, int tutorialEvent = -1, string buttonText = "OK")
    {
        GameObject panel = Make.Object(name, parent, 0f, y);
        panel.AddComponent<UIPanel>();
        UILabel label = Make.Label(name + "Text", panel.transform, text);
        label.width = 500;
        label.overflowMethod = UILabel.Overflow.ResizeHeight;
        if (button != null)
        {
            TutorialEventButton b = Make.Button<TutorialEventButton>(button, panel.transform, 0f, -80f);
            b.tutorialEventNum = tutorialEvent;
            Make.Label(button + "Label", b.transform, buttonText);
        }
        return panel;
    }

    /// <summary>A fade out that is played forward (shown to hidden).</summary>
    public static TweenAlpha FadeOut(GameObject g, float duration = 0.3f) => Make.Fade(g, 1f, 0f, duration);

    /// <summary>A fade in; the tutorial also plays it backwards to hide the panel, so it rests at its end (shown).</summary>
    public static TweenAlpha FadeIn(GameObject g, float duration = 0.3f)
    {
        TweenAlpha t = Make.Fade(g, 0f, 1f, duration);
        t.tweenFactor = 1f;
        return t;
    }

    /// <summary>A grow; the tutorial plays it backwards to shrink the object away, so it rests at its end (full size).</summary>
    public static TweenScale Grow(GameObject g, float duration = 0.3f)
    {
        TweenScale t = Make.Scale(g, new Vector3(0.1f, 0.1f, 1f), Vector3.one, duration);
        t.tweenFactor = 1f;
        return t;
    }

    /// <summary>An arrow bobbing towards what it points at.</summary>
    public static TweenPosition Arrow(string name, Transform parent, float x, float y)
    {
        GameObject arrow = Make.Sprite(name, parent, "tutorial_arrow", x, y).gameObject;
        TweenPosition bob = Make.Move(arrow, new Vector3(x, y, 0f), new Vector3(x, y - 20f, 0f), 0.5f);
        bob.style = UITweener.Style.PingPong;
        bob.enabled = true;
        return bob;
    }
}

public static partial class MenuScene
{
    /// <summary>A collider that is off: the control ignores taps until the tutorial turns it on.</summary>
    static BoxCollider Locked(Transform control)
    {
        BoxCollider c = control.gameObject.AddComponent<BoxCollider>();
        c.enabled = false;
        return c;
    }

    static partial void Tutorial(Parts m)
    {
        TutorialManager tutorial = m.common.tutorial;
        Transform screen = m.ui.Find("PizzaScreen");

        // The menu's dimming overlay; the tips and the tutorial lighten it while they point at something.
        tutorial.overlayRef = Make.Sprite("MenuOverlay", m.ui, "overlay");
        tutorial.overlayRef.alpha = 0.2509804f;

        // The pizza tip, shown the second time the builder opens (the first is the scene's own first frame)
        // until it has been read: a backdrop hides the ingredient rows behind two pages.
        TutorialOnEnableCheck check = screen.gameObject.AddComponent<TutorialOnEnableCheck>();
        check.checkToMake = 6001;
        check.secondEnableOnly = true;
        tutorial.pizzaScrollviewRef = screen.Find("Ingredients").gameObject;
        tutorial.pizzaBGObject = Make.Sprite("PizzaTipBG", screen, "black").gameObject;
        tutorial.pizzaBGObject.SetActive(false);
        tutorial.pizzaTutorialObject = TutorialUI.Panel("PizzaTip", screen, "THIS IS YOUR PIZZA. EVERY TOPPING ON IT GIVES YOUR FLIGHTS A BONUS.", -150f, "PizzaTipNext", 2007, "NEXT");
        tutorial.pizzaTutorialObject.SetActive(false);
        GameObject second = TutorialUI.Panel("PizzaTipTwo", screen, "TAP A TOPPING TO PUT IT ON, TAP IT AGAIN TO TAKE IT OFF. NEW TOPPINGS COME FROM CRATES AND THE BUY BUTTON.", -150f, "PizzaTipOK", 7001);
        TutorialUI.Grow(second);
        tutorial.pizzaTutorialSecondObject = second;
        second.SetActive(false);

        if (m.tutorial) MenuTutorial(m, tutorial);
    }

    /// <summary>
    /// The menu tutorial: every control but the one the tutorial points at is locked. Buying the pizzeria opens
    /// its sign to be named; confirming the name points at the upgrades; there a slot, a choice and the last
    /// hint's OK end it: the controls unlock, the launch returns and the next start opens the flight.
    /// </summary>
    static void MenuTutorial(Parts m, TutorialManager tutorial)
    {
        tutorial.menuTutorial = true;
        Transform buttons = m.menuButtons.transform, upgrades = m.ui.Find("UpgradesScreen");
        var locked = new System.Collections.Generic.List<BoxCollider>();
        foreach (string name in new[] { "PizzaButton", "PizzeriaButton", "PizzaBoxButton", "StoreButton", "ShareButton" })
            locked.Add(Locked(buttons.Find(name)));
        locked.Add(Locked(m.ui.Find("OptionsGear")));
        locked.Add(Locked(m.loader.transform));
        locked.Add(Locked(upgrades.Find("UpgradesBack")));
        foreach (UpgradeSlot slot in upgrades.GetComponentsInChildren<UpgradeSlot>(true).Where(s => s.type != UpgradeSlot.TYPE.shields))
            locked.Add(Locked(slot.transform));
        tutorial.collidersToReenable = locked.ToArray();

        // 2001: the pizzeria for sale, bought with the cash the tutorial tops up; its sign opens to be named
        // (the main menu stays hidden until the name is confirmed).
        m.menuButtons.SetActive(false);
        GameObject welcome = Make.Label("TutorialWelcome", m.ui, "WELCOME, NEW PIZZA PILOT!", 0f, 440f).gameObject;
        tutorial.buyPizzeriaObject = TutorialUI.Panel("BuyPizzeriaPanel", m.ui, "A PIZZERIA OF YOUR OWN IS FOR SALE: $100,000. YOUR DELIVERY CASH COVERS IT.", 0f, "BuyPizzeriaButton", 2001, "BUY IT");
        tutorial.buyShopAlpha = TutorialUI.FadeOut(tutorial.buyPizzeriaObject, 0.5f);
        // The sign to name it is the tutorial's own copy of the pizzeria's sign: its confirm points at the upgrades.
        GameObject sign = (GameObject)Object.Instantiate(m.ui.Find("PizzeriaPanel").gameObject);
        sign.name = "TutorialPizzeriaPanel";
        sign.transform.parent = m.ui;
        sign.transform.localPosition = Vector3.zero;
        sign.GetComponentsInChildren<EditPizzeriaNameNew>(true)[0].isTutorial = true;
        tutorial.tutorialPizzaNamer = sign;

        // 2002 (the sign's confirm) and 2003 (the upgrades button): the way to the upgrades.
        GameObject go = TutorialUI.Panel("GoToUpgradesHint", m.ui, "NOW FIT OUT YOUR SHIP: TAP UPGRADES.", -300f);
        tutorial.menuGoToUpgradesObject = go;
        tutorial.menuGoAlpha = TutorialUI.FadeIn(go);
        Transform upgradesButton = buttons.Find("UpgradesButton");
        // Beside the upgrades button (at 0, 50 on the screen; the hint sits at 0, -300).
        tutorial.menuArrowTween = TutorialUI.Arrow("UpgradesArrow", go.transform, 150f, 350f);
        go.SetActive(false);
        upgradesButton.gameObject.AddComponent<TutorialEventButton>().tutorialEventNum = 2003;

        // 2004 (the shields slot), 2005 (a shield), 2006 (the last hint's OK): the three upgrade hints.
        tutorial.upgradePhaseOneObject = TutorialUI.Panel("UpgradeTipSlot", upgrades, "EACH SLOT HOLDS ONE KIND OF UPGRADE. TAP SHIELDS.", -300f);
        tutorial.upgradePhaseOneAlpha = TutorialUI.FadeOut(tutorial.upgradePhaseOneObject);
        upgrades.GetComponentsInChildren<UpgradeSlot>(true).First(s => s.type == UpgradeSlot.TYPE.shields)
            .gameObject.AddComponent<TutorialEventButton>().tutorialEventNum = 2004;
        GameObject choose = TutorialUI.Panel("UpgradeTipChoice", upgrades, "TAP A SHIELD TO SEE WHAT IT DOES AND WHAT IT COSTS.", -350f);
        tutorial.upgradePhaseTwoObject = choose;
        tutorial.upgradePhaseTwoAlpha = TutorialUI.FadeIn(choose);
        tutorial.upgradePhaseTwoArrow = TutorialUI.Arrow("ChoiceArrow", choose.transform, -240f, 100f);
        choose.SetActive(false);
        foreach (UpgradeChoice shield in upgrades.Find("Decks").Find("ShieldsDeck").GetComponentsInChildren<UpgradeChoice>(true))
            shield.gameObject.AddComponent<TutorialEventButton>().tutorialEventNum = 2005;
        GameObject last = TutorialUI.Panel("UpgradeTipCash", upgrades, "UPGRADES COST CASH. DELIVER PIZZAS TO EARN IT, THEN COME BACK AND BUY.", -380f, "UpgradeTipOK", 2006, "GOT IT");
        tutorial.upgradePhaseThreeObject = last;
        tutorial.upgradePhaseThreeAlpha = TutorialUI.FadeIn(last);
        last.SetActive(false);

        tutorial.mainMenuToDisable = new[] { welcome };
        tutorial.mainMenuToEnable = new GameObject[0];
    }
}

public static partial class FlightScene
{
    /// <summary>A tip over the run: its text and the OK that dismisses it (the run stays paused until then), and the
    /// grow it shrinks away by.</summary>
    static GameObject Tip(Transform ui, string name, string text, int dismiss)
    {
        GameObject tip = TutorialUI.Panel(name, ui, text, 100f, name + "OK", dismiss);
        TutorialUI.Grow(tip);
        tip.SetActive(false);
        return tip;
    }

    /// <summary>The check that shows a tip when the object it sits on is switched on (it starts off when given).</summary>
    static void TipCheck(GameObject g, int check, bool startOff = false)
    {
        g.AddComponent<TutorialOnEnableCheck>().checkToMake = check;
        if (startOff) g.SetActive(false);
    }

    static partial void Tutorial(Parts p)
    {
        TutorialManager tutorial = p.common.tutorial;

        // The one-time tips of the run, each shown by what first shows its feature: the shields lit in the HUD,
        // the equipped ability's first use, the first scrap seen (LeftoverHeat asks), the first roll and the first
        // lane with the charger (the ship asks), the EMR overlay.
        tutorial.shieldTutorialObject = Tip(p.ui, "ShieldTip", "SHIELDS! EACH ONE TAKES A HIT FOR YOU. THE ROW AT THE BOTTOM SHOWS HOW MANY ARE LEFT.", 7002);
        tutorial.abilityTutorialObject = Tip(p.ui, "AbilityTip", "YOUR SHIP'S ABILITY RUNS WHILE YOU HOLD THE BUTTON. IT BURNS FUEL.", 7003);
        tutorial.scrapTutorialObject = Tip(p.ui, "ScrapTip", "SCRAP! WHAT YOU BLOW UP LEAVES HOT SCRAP BEHIND. FLY INTO IT FOR FUEL.", 7004);
        tutorial.barrelRollTutorialObject = Tip(p.ui, "BarrelRollTip", "BARREL ROLL! TILT HARD AND THE SHIP ROLLS THROUGH ANYTHING IN THE WAY.", 7005);
        tutorial.EMRTutorialObject = Tip(p.ui, "EMRTip", "OUT OF HEAT! HIT THINGS BEFORE THE TIMER RUNS OUT TO RECONSTITUTE THE SHIP.", 7006);
        tutorial.multiChargerTutorialObject = Tip(p.ui, "MultiChargerTip", "HOLD THE BUTTON TO CHARGE UP TO THREE PIZZAS, LET GO TO THROW THEM ALL.", 7007);
        TipCheck(p.ship.shieldUI.upToThree.gameObject, 6002, true);
        TipCheck(p.ship.shieldUI.fourToSix.gameObject, 6002, true);
        foreach (Starship.FlightAction action in p.ship.flightActions)
            TipCheck(action.power.gameObject, 6003);
        TipCheck(p.common.levelManager.emrOverlayPanel.gameObject, 6006);

        if (p.tutorial) FlightTutorial(p, tutorial);
    }

    /// <summary>An animated eye: five frames opening, inner shots pulsing (for cycles, then a pause, else until
    /// told to close), five frames closing; a closing big eye runs the event that starts its lesson's next step.</summary>
    static Eyeball Eye(string name, Transform parent, float x, float y, int cycles, int closeEvent = -1)
    {
        Eyeball eye = Make.Child<Eyeball>(name, parent, x, y);
        eye.eyeballs = Make.Children<UISprite>(name + "Frame", eye.transform, 5);
        eye.innerShots = Make.Children<UISprite>(name + "Shot", eye.transform, 4);
        foreach (UISprite s in eye.eyeballs.Concat(eye.innerShots)) s.alpha = 0f;
        eye.numCyclesBeforePause = cycles;
        eye.innerPauseTime = cycles > 0 ? 0.5f : -1f;
        eye.tutorialEndTrigger = closeEvent;
        return eye;
    }

    /// <summary>A screen-high tutorial chunk: its top, and the trigger halfway up that asks the tutorial for the
    /// next chunk of its sequence (made a prefab by its caller once all its parts are in).</summary>
    static Transform TutorialChunk(string name)
    {
        GameObject root = Make.Object(name);
        root.AddComponent<Chunk>();
        Make.Child<ChunkTop>("ChunkTop", root.transform, 0f, CommonScene.Height);
        TutorialChunkTrigger next = Make.Child<TutorialChunkTrigger>("TutorialChunkTrigger", root.transform, CommonScene.Width / 2f, CommonScene.Height / 2f);
        Trigger(next.gameObject, CommonScene.Width * 2f, 20f);
        return root.transform;
    }

    static Transform Prefab(Transform chunk) => Make.Prefab(chunk.gameObject).transform;

    /// <summary>
    /// The flight tutorial. Its chunks come only from the tutorial's sequences: 0 open sky (tilt to both sides),
    /// 1 rocks (dodge them for ten seconds), 2 the gap the dodging lesson skips, 3 a delivery lane (the first
    /// throw pauses it to show the cannon and its energy; past the lane a pause tells of heat and cash),
    /// 4 the sky where the lessons end, 5 the sky the ship flies off into before its game over, which
    /// offers the menu tutorial.
    /// </summary>
    static void FlightTutorial(Parts p, TutorialManager tutorial)
    {
        tutorial.tutorialScene = true;
        LevelManager level = p.common.levelManager;
        level.tutorialLevel = true;
        // The hover zones lie at 30% and 70% across; a full tilt has to reach past them.
        p.ship.GetComponent<TiltControl>().tiltFactor = 600f;
        Transform ui = p.ui;
        // The block over the run's buttons while a lesson must not be tapped away; the heat lesson's OK lies above it.
        tutorial.clickPrevention = Make.Block(Make.Object("TutorialClickBlock", ui), ui, 10);
        tutorial.clickPrevention.enabled = false;

        // The pad's ground starts the first sequence (and the intro); past it no standstill mine is dropped.
        TutorialChunkTrigger intro = Make.Child<TutorialChunkTrigger>("TutorialIntroTrigger", p.ground, CommonScene.Width / 2f, PadHeight + 150f);
        Trigger(intro.gameObject, CommonScene.Width * 2f, 20f);
        intro.specialEventNum = 1;
        StandstillOverrideTrigger noMines = Make.Child<StandstillOverrideTrigger>("TutorialNoStandstill", p.ground, CommonScene.Width / 2f, PadHeight + 150f);
        Trigger(noMines.gameObject, CommonScene.Width * 2f, 20f);

        tutorial.sequence = new[]
        {
            new TutorialManager.Sequence { chunkOrder = new[] { Prefab(TutorialChunk("TutorialSky")) } },
            new TutorialManager.Sequence { chunkOrder = new[] { DodgeChunk() } },
            new TutorialManager.Sequence { chunkOrder = new[] { Prefab(TutorialChunk("TutorialGap")) } },
            new TutorialManager.Sequence { chunkOrder = new[] { LessonDeliveryChunk() } },
            new TutorialManager.Sequence { chunkOrder = new[] { FinaleChunk() } },
            new TutorialManager.Sequence { chunkOrder = new[] { Prefab(TutorialChunk("TutorialFlyOff")) } },
        };

        TiltLesson(ui, tutorial);
        DodgeLesson(ui, tutorial);
        DeliveryLesson(ui, tutorial);
        tutorial.phase4Object = TutorialUI.Panel("HeatLesson", ui, "NICE FLYING! CASH AND TIPS ARE BANKED WHEN THE RUN ENDS. EVERY HIT COSTS HEAT: AT ABSOLUTE ZERO THE RUN IS OVER.", 150f, "HeatOK", 7);
        tutorial.phase4Object.transform.Find("HeatOK").GetComponent<UIWidget>().depth = 11;
        tutorial.phase4Object.SetActive(false);

        // The tutorial's own game over: the banner's button launches the menu tutorial instead of another run,
        // and the skip/OK button that would put the ship back on the pad is left out.
        GameOverElement banner = level.gameOverElement;
        Transform restart = banner.restartButton.transform;
        ChangeLevelButtonSecondary menu = Make.Button<ChangeLevelButtonSecondary>("MenuTutorialButton", restart.parent, restart.localPosition.x, restart.localPosition.y);
        Make.Label("MenuTutorialLabel", menu.transform, "LAUNCH MENU");
        menu.levelIDToLoad = 4;
        menu.mainButton = false;
        Make.Fill(menu, "newIngredientCounter");
        menu.jibberish = new[] { "UNLOCKING THE PIZZERIA" };
        LoadBlock(menu, ui);
        banner.restartButton = menu.gameObject.AddComponent<Button>();
        banner.restartButton.disableThis = false;
        menu.gameObject.SetActive(false);
        ui.Find("GameOver").GetComponentsInChildren<GameOverButton>(true)[0].gameObject.SetActive(false);
    }

    /// <summary>Phase 1: hold the ship in the left zone, then the right one, while a phone rocks from side to side.</summary>
    static void TiltLesson(Transform ui, TutorialManager tutorial)
    {
        GameObject lesson = TutorialUI.Panel("TiltLesson", ui, "TILT YOUR PHONE TO STEER. HOLD THE SHIP IN EACH ZONE.", 380f);
        tutorial.phase1Object = lesson;
        tutorial.phase1Tween = Make.Fade(lesson, 0f, 1f, 0.5f);
        tutorial.phase1BigEye = Eye("TiltEyeBig", lesson.transform, -250f, 0f, 2, 11);
        tutorial.phase1SmallEye = Eye("TiltEyeSmall", lesson.transform, -250f, 0f, 0);
        string[] sides = { "Left", "Right" };
        tutorial.phase1Overlays = new UISprite[2];
        tutorial.phase1checks = new UISprite[2];
        tutorial.phase1ChkAnims = new TweenScale[2];
        for (int i = 0; i < 2; i++)
        {
            float x = i == 0 ? -240f : 240f;
            tutorial.phase1Overlays[i] = Make.Sprite("Zone" + sides[i], lesson.transform, "zone", x, -500f);
            tutorial.phase1Overlays[i].color = new Color(1f, 1f, 1f, 0.3f);
            Make.Label("Zone" + sides[i] + "Label", tutorial.phase1Overlays[i].transform, "HOLD " + sides[i].ToUpper());
            tutorial.phase1checks[i] = Make.Sprite("Check" + sides[i], lesson.transform, "check", x, -440f);
            tutorial.phase1checks[i].enabled = false;
            tutorial.phase1ChkAnims[i] = Make.Scale(tutorial.phase1checks[i].gameObject, new Vector3(2f, 2f, 1f), Vector3.one, 0.2f);
        }
        tutorial.phase1ColorChange = new Color(0.2f, 1f, 0.2f, 0.6f);
        GameObject phone = Make.Object("TiltPhone", lesson.transform, 0f, -100f);
        phone.AddComponent<UIPanel>();
        tutorial.tiltSprites = new[] { Make.Sprite("PhoneLeft", phone.transform, "phone_left"), Make.Sprite("PhoneCenter", phone.transform, "phone_center"), Make.Sprite("PhoneRight", phone.transform, "phone_right") };
        foreach (UISprite s in tutorial.tiltSprites) s.alpha = 0f;
        tutorial.tiltAlpha = TutorialUI.FadeOut(phone, 0.5f);
        lesson.SetActive(false);
    }

    /// <summary>Phase 2: ten seconds without a hit fill the two bars; a hit shows the cross and starts them over.</summary>
    static void DodgeLesson(Transform ui, TutorialManager tutorial)
    {
        GameObject lesson = TutorialUI.Panel("DodgeLesson", ui, "DODGE THE ROCKS. TEN SECONDS WITHOUT A HIT!", 380f);
        tutorial.phase2Object = lesson;
        tutorial.phase2AlphaTween = Make.Fade(lesson, 0f, 1f, 0.5f);
        tutorial.phase2TextTween = TutorialUI.Grow(lesson.transform.Find("DodgeLessonText").gameObject);
        tutorial.phase2BigEye = Eye("DodgeEyeBig", lesson.transform, -250f, 0f, 2, 22);
        tutorial.phase2SmallEye = Eye("DodgeEyeSmall", lesson.transform, -250f, 0f, 0);
        tutorial.phase2Bars = new[] { Make.Sprite("DodgeBarLeft", lesson.transform, "bar", -290f, -300f), Make.Sprite("DodgeBarRight", lesson.transform, "bar", 290f, -300f) };
        foreach (UISprite bar in tutorial.phase2Bars) bar.fillAmount = 0f;
        tutorial.phase2Ex = Make.Sprite("DodgeMiss", lesson.transform, "cross", 0f, -60f);
        tutorial.phase2Ex.enabled = false;
        tutorial.phase2ExScale = Make.Scale(tutorial.phase2Ex.gameObject, new Vector3(2f, 2f, 1f), Vector3.one, 0.2f);
        tutorial.phase2ExAlpha = Make.Fade(tutorial.phase2Ex.gameObject, 1f, 0f, 0.3f);
        tutorial.phase2Check = Make.Sprite("DodgeDone", lesson.transform, "check", 0f, -60f);
        tutorial.phase2Check.enabled = false;
        tutorial.phase2ChkScale = Make.Scale(tutorial.phase2Check.gameObject, new Vector3(2f, 2f, 1f), Vector3.one, 0.2f);
        lesson.SetActive(false);
    }

    /// <summary>
    /// Phase 3: in the lane the ship stops beside the first customer until a pizza is thrown; then it stops
    /// again to point at the cannon's energy until the OK.
    /// </summary>
    static void DeliveryLesson(Transform ui, TutorialManager tutorial)
    {
        GameObject lesson = TutorialUI.Panel("DeliveryLesson", ui, "DELIVERY LANE AHEAD!", 380f);
        tutorial.phase3Object = lesson;
        tutorial.phase3AlphaTween = Make.Fade(lesson, 0f, 1f, 0.5f);
        tutorial.phase3TextScale = TutorialUI.Grow(lesson.transform.Find("DeliveryLessonText").gameObject);
        tutorial.phase3BigEye = Eye("DeliveryEyeBig", lesson.transform, -250f, 0f, 2, 33);
        tutorial.phase3SmallEye = Eye("DeliveryEyeSmall", lesson.transform, -250f, 0f, 0);
        tutorial.phase3Stage1Box = TutorialUI.Panel("ThrowLesson", lesson.transform, "TAP THE BUTTON TO THROW A PIZZA TO THE CUSTOMER.", -280f);
        tutorial.phase3Stage1Box.SetActive(false);
        tutorial.phase3Stage2Box = TutorialUI.Panel("EnergyLesson", lesson.transform, "EVERY PIZZA USES ENERGY. THE BAR REFILLS AS YOU FLY.", -280f, "EnergyOK", 5);
        // Over the cannon's energy bar in the HUD (220, -330 on the screen; this box sits at 0, 100).
        tutorial.phase3EnergyFlash = Make.Sprite("EnergyFlash", tutorial.phase3Stage2Box.transform, "bar_flash", 220f, -430f);
        tutorial.phase3EnergyFlash.enabled = false;
        tutorial.phase3Arrow = Make.Sprite("EnergyArrow", tutorial.phase3Stage2Box.transform, "tutorial_arrow", 220f, tutorial.phase3EnergyFlash.transform.localPosition.y + 60f);
        tutorial.phase3Arrow.enabled = false;
        tutorial.phase3ArrowHover = Make.Tween<TweenPosition>(tutorial.phase3Arrow.gameObject, 0.5f);
        tutorial.phase3ArrowHover.from = tutorial.phase3Arrow.transform.localPosition;
        tutorial.phase3ArrowHover.style = UITweener.Style.PingPong;
        tutorial.phase3Stage2Box.SetActive(false);
        lesson.SetActive(false);
    }

    /// <summary>Rocks to dodge: one in the middle, one on the right; the left side is clear.</summary>
    static Transform DodgeChunk()
    {
        tk2dSprite rock = Sprite("TutorialRock", null, "Asteroid_Small", 60f, 60f);
        Trigger(rock.gameObject, 50f, 50f);
        Obstacle obstacle = rock.gameObject.AddComponent<Obstacle>();
        obstacle.heatLoss = 100f;
        obstacle.slowDown = 0.1f;
        Make.Prefab(rock.gameObject);

        Transform chunk = TutorialChunk("TutorialRocks");
        foreach (Vector2 at in new[] { new Vector2(CommonScene.Width / 2f, 300f), new Vector2(CommonScene.Width / 2f + 130f, 700f) })
        {
            SpawnerBasic spawner = Make.Child<SpawnerBasic>("RockSpawner", chunk, at.x, at.y);
            spawner.prefabToSpawn = rock.transform;
            spawner.poolName = "Enemies";
        }
        return Prefab(chunk);
    }

    /// <summary>
    /// The lesson's delivery lane: a house on the right, a person on the left. Entering the lane arms the pause
    /// that stops the ship level with the house; past the lane the next sequence starts with the heat lesson.
    /// </summary>
    static Transform LessonDeliveryChunk()
    {
        var looks = new Looks { panel = OrderPanel(), cashLoss = CashLossPanel() };
        // (Its chunk trigger asks the level, which sends nothing in the tutorial.)
        Transform root = DeliveryChunk("TutorialDelivery", out DeliveryTracker tracker);
        House("TutorialHouse", root, looks, CommonScene.Width - 70f, 500f, 1).deliveryTracker = tracker;
        Human("TutorialCustomer", root, looks, 90f, 1100f, 1, false).deliveryTracker = tracker;

        SpecialTutorialPauseTrigger pause = Make.Child<SpecialTutorialPauseTrigger>("ThrowPause", root, CommonScene.Width / 2f, 150f);
        Trigger(pause.gameObject, CommonScene.Width * 2f, 20f);
        pause.eventNum = 3;
        // The cannon sits 40 above the ship: stopped here, the pizza flies at the house's middle.
        pause.pauseHeight = Make.Object("ThrowHeight", root, CommonScene.Width / 2f, 460f).transform;

        TutorialChunkTrigger next = Make.Child<TutorialChunkTrigger>("TutorialChunkTrigger", root, CommonScene.Width / 2f, DeliveryChunkHeight - 80f);
        Trigger(next.gameObject, CommonScene.Width * 2f, 20f);
        next.autoNextSequence = true;
        next.specialEventNum = 6;
        return Prefab(root);
    }

    /// <summary>The last lesson chunk: a little way up, the tutorial ends (the camera stops, the ship flies off).</summary>
    static Transform FinaleChunk()
    {
        Transform chunk = TutorialChunk("TutorialFinale");
        TutorialEventTrigger end = Make.Child<TutorialEventTrigger>("TutorialEndTrigger", chunk, CommonScene.Width / 2f, 300f);
        Trigger(end.gameObject, CommonScene.Width * 2f, 20f);
        end.eventToRun = 8;
        return Prefab(chunk);
    }
}
