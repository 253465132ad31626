// The flight scene's alerts and game-over screen: the cash alert that banks the run's money, the EMR
// overlay, the customer heads, the flight action button and the game-over panels.
using UnityEngine;

public static partial class FlightScene
{
    /// <summary>A label that slides in from the right (the game-over title and subtitle).</summary>
    static ReposGameOverTextAnim SlidingLabel(string name, Transform parent, float y, UILabel bottom, ResizeToText bottomBG)
    {
        UILabel label = Make.Label(name, parent, "", 0f, y);
        Make.Tween<TweenPosition>(label.gameObject);
        Make.Tween<TweenHeight>(label.gameObject);
        ReposGameOverTextAnim anim = label.gameObject.AddComponent<ReposGameOverTextAnim>();
        anim.bottomLabelPos = bottom;
        anim.bottomLabelBG = bottomBG;
        return anim;
    }

    static TextCountdown Countdown(string name, Transform parent, TextCountdown.TYPE type, float y, UILabel final, GameOverButton button)
    {
        UILabel label = Make.Label(name, parent, "$0", 0f, y);
        TextCountdown count = label.gameObject.AddComponent<TextCountdown>();
        count.type = type;
        count.minTime = 0.5f;
        count.maxTime = 2f;
        count.finalLabel = final;
        count.gameOverButton = button;
        UISprite bg = Make.Sprite(name + "BG", parent, "labelBG", 0f, y);
        ResizeToText resize = bg.gameObject.AddComponent<ResizeToText>();
        resize.label = label;
        count.myResizeToText = resize;
        return count;
    }

    static void GameOver(Parts p)
    {
        LevelManager level = p.common.levelManager;
        level.goodAlertRef = Make.Fill(Make.Child<GoodAlertHandler>("GoodAlert", p.ui, 0f, 300f));

        GameObject emrOverlay = Make.Object("EMROverlay", p.ui);
        level.emrOverlayPanel = emrOverlay.AddComponent<UIPanel>();
        level.emrHandler = Make.Fill(emrOverlay.AddComponent<EMRHandler>());
        emrOverlay.SetActive(false);

        HeadSelector heads = Make.Fill(Make.Child<HeadSelector>("HeadSelector", p.hud, -220f, 300f));
        heads.gameObject.AddComponent<UI2DSprite>();
        heads.randomHeadsSingleColor = new[] { new Sprite { name = "Head_Single" } };
        heads.randomHeadsMultiColor = new[] { new Sprite { name = "Head_Multi" } };
        heads.randomHeadColors = new[] { Color.white, new Color(1f, 0.8f, 0.6f) };

        FlightActionButton action = Make.Button<FlightActionButton>("FlightActionButton", p.hud, 0f, -400f);
        Make.Label("ActionLabel", action.transform, "ACTION");

        // The game-over screen: a panel of labels that slide and count in, over the launch pad.
        GameObject screen = Make.Object("GameOver", p.ui);
        GameOverManager gameOver = screen.AddComponent<GameOverManager>();
        GameObject panelObject = Make.Object("GameOverPanel", screen.transform);
        UIPanel panel = panelObject.AddComponent<UIPanel>();
        Transform t = panelObject.transform;
        gameOver.gameOverPanels = new[] { panel };
        gameOver.groundRef = p.ground;
        gameOver.gameOverStrings = new[] { "GAME OVER", "OUT OF HEAT", "DELIVERY FAILED" };
        gameOver.topFloatPanel = Make.Sprite("TopFloatPanel", t, "panel", 0f, 380f);
        gameOver.bottomFloatPanel = Make.Sprite("BottomFloatPanel", t, "panel", 0f, -200f);
        gameOver.lowerBottomFloatPane = Make.Sprite("LowerBottomFloatPane", t, "panel", 0f, -380f);
        gameOver.veryBottomBG = Make.Sprite("VeryBottomBG", t, "panel", 0f, -460f);

        GameOverButton button = Make.Button<GameOverButton>("GameOverButton", t, 0f, -400f);
        button.fastForwardSprite = Make.Sprite("FastForward", button.transform, "fastforward");
        button.okLabel = Make.Label("OkLabel", button.transform, "OK");
        button.okLabel.enabled = false;
        button.managerRef = gameOver;

        UILabel lower = Make.Label("LowerTitle", Make.Object("LowerSlot", t, 0f, 200f).transform, "");
        UISprite lowerBG = Make.Sprite("LowerTitleBG", t, "labelBG", 0f, 200f);
        ResizeToText lowerResize = lowerBG.gameObject.AddComponent<ResizeToText>();
        lowerResize.label = lower;
        gameOver.initialGameOverText = SlidingLabel("GameOverTitle", t, 300f, lower, lowerResize);
        gameOver.gameOverSubtitle = Make.Label("GameOverSubtitle", t, "", 0f, 250f);

        UILabel runFinal = Make.Label("RunEarned", t, "", 0f, 100f);
        UILabel totalFinal = Make.Label("TotalCash", t, "", 0f, 40f);
        TextCountdown run = Countdown("RunCount", t, TextCountdown.TYPE.thisRun, 100f, runFinal, button);
        TextCountdown total = Countdown("TotalCount", t, TextCountdown.TYPE.overall, 40f, totalFinal, button);
        gameOver.countdowns = new[] { run, total };

        GameOverConsoleText console = Make.Label("Console", t, "", 0f, -60f).gameObject.AddComponent<GameOverConsoleText>();
        console.initialStrings = new[] { "> RUN COMPLETE", "> DELIVERY LOG SAVED" };
        console.finalCountdownRef = total;
        console.gameOverButton = button;
        run.consoleTextRef = console;
        total.consoleTextRef = console;
        gameOver.consoleRef = console;

        gameOver.highScoreLabel = Make.Label("HighScore", t, "", 0f, -160f);
        gameOver.highScoreTween = Make.Tween<TweenColor>(gameOver.highScoreLabel.gameObject);
        gameOver.highScoreTween.to = Color.yellow;

        UISprite mid = Make.Sprite("SmallMidPanel", t, "panel", 0f, 0f);
        gameOver.smallMidPanelTween = Make.Move(mid.gameObject, new Vector3(0f, -600f), Vector3.zero);
        UISprite midBack = Make.Sprite("SmallMidPanelReverse", t, "panel", 0f, 0f);
        gameOver.smallMidPanelReverseTween = Make.Move(midBack.gameObject, Vector3.zero, new Vector3(0f, -600f));
        // When the panel has slid away after the OK, the screen is put back for the next game over.
        gameOver.smallMidPanelReverseTween.onFinished.Add(new EventDelegate(gameOver, "ResetAll"));
        midBack.enabled = false;
        panelObject.SetActive(false);
    }
}
