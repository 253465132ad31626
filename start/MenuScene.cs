// The menu scene (build index 0; the menu tutorial, index 4, is the same menu with its tutorial on):
// the menu manager, the load-in/out handler with its launch button, and the menu's screens.
using UnityEngine;

public static partial class MenuScene
{
    public static void Build(bool tutorial)
    {
        CommonScene.Parts common = CommonScene.Build(true, "Menu");
        Make.Object("AudioListener").AddComponent<AudioListener>();
        MenuManager menu = Make.Object("MenuManager").AddComponent<MenuManager>();

        Transform ui = common.center;
        MenuSceneLoadHandler loader = Make.Button<MenuSceneLoadHandler>("LaunchButton", ui, 0f, -400f);
        Make.Fill(loader);
        Make.Label("LaunchLabel", loader.transform, "LAUNCH");
        loader.jibberish = new[] { "RECALIBRATING OVEN", "WARMING UP THE CHEESE", "PLOTTING DELIVERY COURSE" };
        loader.transitionOutSprites = new[] { Make.Object("Out0", loader.transform), Make.Object("Out1", loader.transform), Make.Object("Out2", loader.transform), Make.Object("Out3", loader.transform) };
        loader.transitionInSprites = Make.Children<UISprite>("In", loader.transform, 3);
        loader.menuTextRef.text = "MAIN MENU";
        CommonScene.Finish(common);
    }
}
