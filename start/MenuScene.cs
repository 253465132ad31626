// The menu scene (build index 0; the menu tutorial, index 4, is the same menu with its tutorial on):
// the menu manager, the load-in/out handler with its launch button, and the menu's screens.
using UnityEngine;

public static partial class MenuScene
{
    /// <summary>What the parts of the scene builder hand each other.</summary>
    public class Parts
    {
        public CommonScene.Parts common;
        public Transform ui;
        public MenuManager menu;
        public MenuSceneLoadHandler loader;
        /// <summary>The main menu's buttons, each opening a screen in their place.</summary>
        public GameObject menuButtons;
        public bool tutorial;
    }

    public static void Build(bool tutorial)
    {
        var m = new Parts { common = CommonScene.Build(true, "Menu"), tutorial = tutorial };
        m.ui = m.common.center;
        Make.Object("AudioListener").AddComponent<AudioListener>();
        m.menu = Make.Object("MenuManager").AddComponent<MenuManager>();

        MenuSceneLoadHandler loader = Make.Button<MenuSceneLoadHandler>("LaunchButton", m.ui, 0f, -400f);
        m.loader = loader;
        Make.Fill(loader);
        // The block over the whole menu while it loads in or out.
        Make.Block(loader.clickPrevention, m.ui, 20);
        Make.Label("LaunchLabel", loader.transform, "LAUNCH");
        loader.jibberish = new[] { "RECALIBRATING OVEN", "WARMING UP THE CHEESE", "PLOTTING DELIVERY COURSE" };
        loader.transitionOutSprites = new[] { Make.Object("Out0", loader.transform), Make.Object("Out1", loader.transform), Make.Object("Out2", loader.transform), Make.Object("Out3", loader.transform) };
        loader.transitionInSprites = Make.Children<UISprite>("In", loader.transform, 3);
        loader.menuTextRef.text = "MAIN MENU";
        m.menuButtons = Make.Object("MenuButtons", m.ui, 0f, -100f);
        m.menuButtons.AddComponent<InterfaceElement>();
        Make.Sprite("SplashCover", m.ui, "splash").gameObject.AddComponent<SpriteDisableStart>();

        PizzaScreens(m);
        MoreScreens(m);
        Tutorial(m);
        DebugTools(m);
        MainButtons(m);
        CommonScene.Finish(m.common);
    }

    /// <summary>The main menu's buttons bob now and then, and fade back in each time the menu comes back.</summary>
    static void MainButtons(Parts m)
    {
        Transform buttons = m.menuButtons.transform;
        RandomWiggle wiggle = m.menuButtons.AddComponent<RandomWiggle>();
        wiggle.objects = new[] { buttons.Find("PizzaButton"), buttons.Find("PizzeriaButton"), buttons.Find("UpgradesButton"), buttons.Find("StoreButton") };
        wiggle.timeBetween = new Vector2(3f, 6f);
        wiggle.numWiggles = new[] { 1, 3 };
        MainMenuVisibilityHack back = m.menuButtons.AddComponent<MainMenuVisibilityHack>();
        back.mainScene = true;
        back.mainContainer = m.menuButtons;
        back.backButtonObject = m.ui.Find("OptionsGear").gameObject;
        back.backButtonAlpha = Make.Fade(back.backButtonObject, 0f, 1f);
        back.mainButtonsAlpha = System.Array.ConvertAll(wiggle.objects, b => Make.Fade(b.gameObject, 0f, 1f));
    }

    // Each screen of the menu is built in its own file.
    static partial void PizzaScreens(Parts m);
    static partial void MoreScreens(Parts m);
    static partial void Tutorial(Parts m);
    static partial void DebugTools(Parts m);
}
