// The debug tools. In the menu: the controller pad on the main menu, whose full code (up up down down left
// right left right b a) reveals the debug panel (free money, unlock or lock all ingredients, which the
// builder's list of unlocks then shows, a direct load of the flight, the FPS readout). In the flight: the
// launch pad's DEBUG button opens the tuning menu (rotate speed, starting speed, tilt factor, kernel width,
// shields 0..6, a reload in 3 s, a direct load of the menu) and turns on the FPS and immunity readouts and
// the test objects in the world.
using UnityEngine;

public static partial class MenuScene
{
    static partial void DebugTools(Parts m)
    {
        // The debug panel, hidden until the code is entered.
        GameObject panel = Make.Object("DebugPanel", m.ui);
        panel.AddComponent<UIPanel>();
        Make.Label("DebugTitle", panel.transform, "DEBUG", 0f, 300f);
        Make.Label("FPSLabel", panel.transform, "", -250f, 300f).gameObject.AddComponent<FPS>();

        FreeMoney money = Make.Object("FreeMoney", panel.transform, -150f, 200f).AddComponent<FreeMoney>();
        money.sprite = Make.Sprite("FreeMoneyUp", money.transform, "ButtonTemplate");
        money.hoverSprite = Make.Sprite("FreeMoneyDown", money.transform, "ButtonTemplatePressed");
        money.hoverSprite.enabled = false;
        Make.Label("FreeMoneyLabel", money.transform, "FREE MONEY");

        UnlockAllIngredients unlockAll = Make.Button<UnlockAllIngredients>("UnlockAllButton", panel.transform, 150f, 200f);
        unlockAll.label = Make.Label("UnlockAllLabel", unlockAll.transform, "");

        QuickLoadLevelButton load = Make.Button<QuickLoadLevelButton>("LoadFlightButton", panel.transform, 0f, -200f);
        load.levelNumToLoad = 1;
        Make.Label("LoadFlightLabel", load.transform, "LOAD FLIGHT");

        QuickDebugActivator close = Make.Button<QuickDebugActivator>("DebugClose", panel.transform, 0f, -280f);
        close.objectsToEnable = new GameObject[0];
        close.objectsToDisable = new[] { panel };
        close.disableThis = false;
        Make.OnClick(close.gameObject, close, "ButtonHit");
        Make.Label("DebugCloseLabel", close.transform, "CLOSE");
        panel.SetActive(false);

        // The controller pad sits on the main menu, with its buttons.
        KCodeChecker checker = Make.Object("ControllerPad", m.menuButtons.transform, 0f, -230f).AddComponent<KCodeChecker>();
        checker.objectsToEnable = new[] { panel };
        foreach (var (id, x, y) in new[] { ("up", -200f, 40f), ("down", -200f, -40f), ("left", -240f, 0f), ("right", -160f, 0f), ("b", 160f, 0f), ("a", 220f, 0f) })
        {
            string name = "Pad" + char.ToUpper(id[0]) + id.Substring(1);
            ControllerButtonPresser button = Make.Object(name, checker.transform, x, y).AddComponent<ControllerButtonPresser>();
            button.spriteToDisable = Make.Sprite(name + "Idle", button.transform, "pad_" + id);
            button.spriteToEnable = Make.Sprite(name + "Pressed", button.transform, "pad_" + id + "_pressed");
            button.spriteToEnable.enabled = false;
            button.codeChecker = checker;
            button.codeID = id;
        }
    }
}

public static partial class FlightScene
{
    static partial void DebugTools(Parts p)
    {
        // The readouts and the test objects the DEBUG button turns on.
        GameObject readouts = Make.Object("DebugReadouts", p.ui, -200f, 380f);
        readouts.AddComponent<UIPanel>();
        Make.Label("FPSLabel", readouts.transform, "").gameObject.AddComponent<FPS>();
        UILabel immunity = Make.Label("ImmunityLabel", readouts.transform, "", 0f, -30f);
        immunity.gameObject.AddComponent<ImmunityCheck>().label = immunity;
        readouts.SetActive(false);

        GameObject tests = Make.Object("TestObjects");
        Make.Object("TestUp", tests.transform, 100f, PadHeight).AddComponent<TestUp>();
        Make.Object("TestLookat", tests.transform, 500f, PadHeight).AddComponent<TestLookat>().target = p.ship.transform;
        // Laid out on the 625.5-unit guide: the middle of the guide is the middle of the screen.
        Make.Object("TestReposition", tests.transform, 319.604f, PadHeight + 100f).AddComponent<TestReposition>();
        BezierSplineComponent spline = Make.Child<BezierSplineComponent>("TestSpline", tests.transform, 0f, PadHeight);
        spline.SetControlPoints(new Vector3(150f, 0f, 0f), new Vector3(250f, 600f, 0f), new Vector3(150f, 1200f, 0f));
        TestBezierFollow follower = Make.Child<TestBezierFollow>("TestFollower", tests.transform);
        follower.spline = spline;
        tests.SetActive(false);

        // The tuning menu: each input's DebugEntry says what the confirm button sets with it.
        GameObject menu = Make.Object("DebugMenu", p.ui);
        menu.AddComponent<UIPanel>();
        Animation anim = menu.AddComponent<Animation>();
        anim.clips = new[] { new AnimationClip { name = "DebugDisappear", length = 0.5f } };
        Make.Label("DebugMenuTitle", menu.transform, "DEBUG", 0f, 380f);
        TiltControl tilt = p.ship.GetComponent<TiltControl>();
        UIInput Entry(string name, string caption, DebugEntry.VARTYPE type, float value, float y)
        {
            Make.Label(name + "Caption", menu.transform, caption, -150f, y);
            UIInput input = Make.Button<UIInput>(name, menu.transform, 120f, y);
            input.label = Make.Label(name + "Value", input.transform, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            input.gameObject.AddComponent<DebugEntry>().varType = type;
            return input;
        }
        UIInput rotate = Entry("RotateSpeedEntry", "ROTATE SPEED", DebugEntry.VARTYPE.horizontalSpeed, p.ship.rotateSpeed, 280f);
        UIInput speed = Entry("VertSpeedEntry", "STARTING SPEED", DebugEntry.VARTYPE.verticalSpeed, p.ship.startingVertSpeed[0], 200f);
        DebugSpeedEntry speedCheck = speed.gameObject.AddComponent<DebugSpeedEntry>();
        speedCheck.input = speed;
        speedCheck.errorLabel = Make.Label("SpeedError", speed.transform, "NOT A NUMBER", 0f, -30f);
        UIInput factor = Entry("TiltFactorEntry", "TILT FACTOR", DebugEntry.VARTYPE.tiltFactor, tilt.tiltFactor, 120f);
        UIInput kernel = Entry("KernelWidthEntry", "KERNEL WIDTH", DebugEntry.VARTYPE.kernelWidth, tilt.LowPassKernelWidthInSeconds, 40f);

        Make.Label("ShieldsCaption", menu.transform, "SHIELDS", -150f, -60f);
        foreach (var (name, text, minus, x) in new[] { ("ShieldMinus", "-", true, 60f), ("ShieldPlus", "+", false, 180f) })
        {
            PlusMinusButtonDebug b = Make.Button<PlusMinusButtonDebug>(name, menu.transform, x, -60f);
            b.minus = minus;
            Make.OnClick(b.gameObject, b, "ClickEvent");
            Make.Label(name + "Label", b.transform, text);
        }

        // A reload of the flight 3 s after the tap, and a direct load of the menu, both bypassing the GameManager.
        GameObject revert = Make.Object("RevertLevel", p.ui);
        revert.AddComponent<TestRevertLevel>().toLoad = 1;
        revert.SetActive(false);
        QuickDebugActivator reload = Make.Button<QuickDebugActivator>("ReloadButton", menu.transform, -150f, -160f);
        reload.objectsToEnable = new[] { revert };
        reload.objectsToDisable = new GameObject[0];
        Make.OnClick(reload.gameObject, reload, "ButtonHit");
        Make.Label("ReloadLabel", reload.transform, "RELOAD IN 3 S");
        QuickLoadLevelButton load = Make.Button<QuickLoadLevelButton>("LoadMenuButton", menu.transform, 150f, -160f);
        load.levelNumToLoad = 0;
        Make.Label("LoadMenuLabel", load.transform, "LOAD MENU");

        QuickDebugActivator open = Make.Button<QuickDebugActivator>("DebugButton", p.pad, 250f, -420f);
        open.objectsToEnable = new[] { menu, readouts, tests };
        open.objectsToDisable = new GameObject[0];
        Make.OnClick(open.gameObject, open, "ButtonHit");
        Make.Label("DebugButtonLabel", open.transform, "DEBUG");

        ListConfirmButton confirm = Make.Button<ListConfirmButton>("DebugConfirm", menu.transform, 0f, -280f);
        confirm.listOfInputs = new[] { rotate, speed, factor, kernel };
        confirm.tiltControl = tilt;
        confirm.starShip = p.ship;
        confirm.debugButton = open.gameObject;
        confirm.debugMenu = menu;
        Make.Label("DebugConfirmLabel", confirm.transform, "CONFIRM");
        menu.SetActive(false);
    }
}
