// The flight scene's launch pad: the title panel and its start handler, the quick start of later loads,
// the liftoff and menu buttons, the pause button, and the HUD the run shows.
using UnityEngine;

public static partial class FlightScene
{
    /// <summary>A level button's block over the whole screen while a level loads in or out (off until the button
    /// turns it on). It rides on the button's slide (tweenPos), played forward off the screen once the level is in
    /// and back for the load-out.</summary>
    static void LoadBlock(ChangeLevelButton button, Transform ui)
    {
        TweenPosition slide = button.tweenPos;
        button.clickPrevention.transform.parent = slide.transform;
        Make.Block(button.clickPrevention.gameObject, ui, 20).enabled = false;
        slide.from = slide.transform.localPosition;
        slide.to = slide.from + new Vector3(0f, Screen.height * 2f, 0f);
    }

    static void LaunchPad(Parts p)
    {
        // Title, shown on the first load only (GameManager hides it on later loads).
        GameObject title = Make.Object("GameStartPanel", p.ui);
        title.AddComponent<UIPanel>();
        GameStartHandler start = title.AddComponent<GameStartHandler>();
        SkipTitle skip = Make.Button<SkipTitle>("Title", title.transform, 0f, 200f);
        skip.startHandler = start;
        Make.Label("TitleLabel", skip.transform, "PIZZA STARSHIP");
        FlashElement tapFlash = Make.Label("TapToSkip", skip.transform, "TAP TO START", 0f, -60f).gameObject.AddComponent<FlashElement>();
        tapFlash.flashSpeed = 0.6f;
        tapFlash.minAlpha = 0.3f;
        skip.gameObject.SetActive(false);
        start.titleObjects = new[] { skip.gameObject };
        start.alphaTweens = new[] { Make.Fade(title, 1f, 0f) };

        // Later loads start from the quick-start panel instead (hidden after its first frame here).
        GameObject quick = Make.Object("QuickStart", p.ui);
        quick.AddComponent<InterfaceElement>().disableOnStart = true;
        QuickLevelStartHandler quickStart = quick.AddComponent<QuickLevelStartHandler>();
        UISprite quickBG = Make.Sprite("QuickStartBG", quick.transform, "quickstart");
        quickStart.alphaTweens = new[] { Make.Fade(quickBG.gameObject, 1f, 0f) };

        // The pad's buttons; liftoff hides them and shows the HUD.
        GameObject pad = Make.Object("LaunchPad", p.ui);
        pad.AddComponent<UIPanel>();
        p.pad = pad.transform;
        LiftoffButton liftoff = Make.Button<LiftoffButton>("LiftoffButton", pad.transform, 0f, -300f);
        Make.Label("LiftoffLabel", liftoff.transform, "LIFTOFF");
        Make.Tween<TweenPosition>(liftoff.gameObject);
        liftoff.gameObject.AddComponent<ButtonTweenCorrection>();
        UISprite glow = Make.Sprite("PadGlow", pad.transform, "padglow", 0f, -300f);
        glow.gameObject.AddComponent<WaitFrames>().tweenToPlayOnComplete = Make.Fade(glow.gameObject, 0f, 1f);
        liftoff.gameStartHandlerRef = start;
        liftoff.objectToDisable = pad;
        start.liftoffButton = liftoff.gameObject;

        ChangeLevelButton menu = Make.Button<ChangeLevelButton>("MenuButton", pad.transform, -250f, -420f);
        Make.Label("MenuLabel", menu.transform, "MENU");
        menu.levelIDToLoad = 0;
        Make.Fill(menu, "newIngredientCounter");
        menu.jibberish = new[] { "REHEATING THE OVEN", "FOLDING THE BOXES", "COUNTING THE TIPS" };
        menu.transitionSprites = Make.Children<UISprite>("MenuTransition", menu.transform, 3);
        menu.hangOnLabel.text = "HANG ON";
        LoadBlock(menu, p.ui);

        LevelPreLoadHandler preload = Make.Object("LevelPreLoadHandler", p.ui).AddComponent<LevelPreLoadHandler>();
        preload.gameStartHandler = start;

        // The pause button is found by name when the scene loads, then hidden until liftoff.
        GameObject pauseObject = Make.Object("PauseButtonFinal", p.ui, 260f, 420f);
        UIPanel pausePanel = pauseObject.AddComponent<UIPanel>();
        TargetSpecificAnim pop = Make.Sprite("PauseIcon", pauseObject.transform, "pause").gameObject.AddComponent<TargetSpecificAnim>();
        pop.tweener = Make.Scale(pop.gameObject, Vector3.one, new Vector3(1.2f, 1.2f, 1f), 0.1f);
        Make.OnClick(pauseObject, pop, "Run");
        PauseButton pause = pauseObject.AddComponent<PauseButton>();
        pause.disableOnStart = true;
        pause.objectToDisable = pauseObject;

        GameObject pauseMenu = Make.Object("PauseMenu", p.ui);
        pauseMenu.AddComponent<UIPanel>();
        InterfaceElement pauseMenuElement = pauseMenu.AddComponent<InterfaceElement>();
        Make.Fade(Make.Label("PausedLabel", pauseMenu.transform, "PAUSED", 0f, 200f).gameObject, 0f, 1f, 0.2f);
        pauseMenu.AddComponent<AutoFadeEnabler>();
        Button resume = Make.Button<Button>("ResumeButton", pauseMenu.transform, 0f, 0f);
        Make.Label("ResumeLabel", resume.transform, "RESUME");
        resume.elementToActivate = pause;
        resume.objectToDisable = pauseMenu;
        ChangeLevelButtonSecondary quit = Make.Button<ChangeLevelButtonSecondary>("QuitButton", pauseMenu.transform, 0f, -120f);
        Make.Label("QuitLabel", quit.transform, "QUIT TO MENU");
        quit.levelIDToLoad = 0;
        quit.mainButton = false;
        Make.Fill(quit, "newIngredientCounter");
        quit.jibberish = menu.jibberish;
        LoadBlock(quit, p.ui);
        pause.elementToActivate = pauseMenuElement;
        pauseMenu.SetActive(false);

        GameObject hudObject = Make.Object("HUD", p.ui);
        UIPanel hud = hudObject.AddComponent<UIPanel>();
        p.hud = hudObject.transform;
        hudObject.SetActive(false);
        liftoff.panelsToEnable = new[] { hud, pausePanel };
        liftoff.panelsToDisable = new UIPanel[0];

        UISprite flash = Make.Sprite("ScreenFlashElement", p.ui, "white");
        flash.alpha = 0f;
    }

    static void Hud(Parts p)
    {
        Make.Label("Speed", p.hud, "00000000", -200f, 440f).gameObject.AddComponent<KilometersPerHour>();
        UILabel heat = Make.Label("Temperature", p.hud, "", 200f, 440f);
        heat.gameObject.AddComponent<Animation>();
        TemperatureText heatText = heat.gameObject.AddComponent<TemperatureText>();
        AbsZeroText zero = Make.Label("AbsoluteZero", p.hud, "ABSOLUTE ZERO", 200f, 440f).gameObject.AddComponent<AbsZeroText>();
        zero.tempText = heatText;
        heatText.absZeroText = zero;
        zero.gameObject.SetActive(false);
    }
}
