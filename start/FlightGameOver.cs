// The flight scene's alerts and game-over screen: the cash alert that banks the run's money, the EMR
// overlay, the customer heads, the flight action button and the game-over panels.
using UnityEngine;

public static partial class FlightScene
{
    /// <summary>A tween's end, wired as the inspector did, calls a method of another script.</summary>
    static void OnTweenEnd(UITweener tween, MonoBehaviour target, string method) => tween.onFinished.Add(new EventDelegate(target, method));

    /// <summary>The cash pop-up: the amount scales in, pulses on each new amount, then flies to the run's cash and is banked.</summary>
    static GoodAlertHandler Alerts(Transform parent)
    {
        GoodAlertHandler alert = Make.Child<GoodAlertHandler>("GoodAlert", parent, 0f, 250f);
        Vector3 small = new Vector3(0.2f, 0.2f, 1f);

        alert.sectorUnlockObject = Make.Object("SectorUnlock", alert.transform, 0f, 100f);
        alert.sectorUnlockLabel = Make.Label("SectorUnlockLabel", alert.sectorUnlockObject.transform, "");
        alert.sectorUnlockTween = Make.Scale(alert.sectorUnlockObject, small, Vector3.one);
        alert.sectorUnlockObject.SetActive(false);

        GameObject cash = Make.Object("CashEarned", alert.transform);
        alert.cashEarnedObject = cash;
        GameObject pop = Make.Object("CashPop", cash.transform);
        alert.finalMoveTweenPos = Make.Move(pop, Vector3.zero, Vector3.zero, 0.4f);
        alert.finalMoveTweenScale = Make.Scale(pop, Vector3.one, Vector3.zero, 0.4f);
        // Once it has reached the run's cash the pop-up is put away (the next amount shows it again).
        OnTweenEnd(alert.finalMoveTweenPos, cash.AddComponent<InterfaceElement>(), "Deactivate");
        alert.initialMoneyTween = Make.Scale(pop, small, Vector3.one, 0.2f);
        alert.moneyLabel = Make.Label("MoneyLabel", pop.transform, "");
        alert.moneyRefreshTween = Make.Scale(alert.moneyLabel.gameObject, new Vector3(1.3f, 1.3f, 1f), Vector3.one, 0.2f);
        alert.bonusLabel = Make.Label("BonusLabel", cash.transform, "", 0f, -50f);
        alert.bonusLabel.enabled = false;
        alert.bonusTween = Make.Scale(alert.bonusLabel.gameObject, small, Vector3.one, 0.2f);
        cash.SetActive(false);

        // Where the run's cash is shown in the HUD (FlightDelivery's RunCash label).
        alert.moveToPoint = Make.Object("CashTarget", alert.transform, 0f, 150f).transform;
        return alert;
    }

    /// <summary>The customer's face after a delivery (happy) or a crash into someone (angry).</summary>
    static HeadSelector Heads(Transform parent)
    {
        GameObject g = Make.Object("HeadSelector", parent, -220f, 300f);
        UI2DSprite face = g.AddComponent<UI2DSprite>();
        face.enabled = false;
        HeadSelector heads = g.AddComponent<HeadSelector>();
        heads.randomHeadsSingleColor = new[] { new Sprite { name = "Head_Robot" }, new Sprite { name = "Head_Alien" } };
        heads.randomHeadsMultiColor = new[] { new Sprite { name = "Head_Human" }, new Sprite { name = "Head_Kid" } };
        heads.randomHeadColors = new[] { Color.white, new Color(1f, 0.8f, 0.6f), new Color(0.55f, 0.35f, 0.2f) };
        heads.scaleTween = Make.Scale(g, Vector3.zero, Vector3.one, 0.25f);
        heads.angryContainer = Make.Object("AngryContainer", g.transform);
        Make.Sprite("AngryMark", heads.angryContainer.transform, "head_angry", 40f, 40f);
        heads.angryContainer.SetActive(false);
        heads.happyContainer = Make.Object("HappyContainer", g.transform);
        Make.Sprite("HappyMark", heads.happyContainer.transform, "head_happy", 40f, 40f);
        heads.happyContainer.SetActive(false);
        heads.staticSprite = Make.Sprite("HeadStatic", g.transform, "static");
        heads.staticTween = Make.Fade(heads.staticSprite.gameObject, 0f, 1f, 0.25f);
        heads.staticSprite.alpha = 0f;
        return heads;
    }

    /// <summary>A label that slides in from the right, stays, then drops into the lower slot.</summary>
    static ReposGameOverTextAnim SlidingLabel(string name, Transform parent, float y, UILabel bottom, ResizeToText bottomBG)
    {
        UILabel label = Make.Label(name, parent, "", 0f, y);
        label.SetDimensions(400, 40);
        ReposGameOverTextAnim anim = label.gameObject.AddComponent<ReposGameOverTextAnim>();
        anim.initialMoveTween = Make.Tween<TweenPosition>(label.gameObject, 0.4f);
        anim.shrinkTween = Make.Tween<TweenPosition>(label.gameObject, 0.3f);
        Make.Tween<TweenHeight>(label.gameObject, 0.3f);
        anim.hasLower = true;
        anim.bottomLabelPos = bottom;
        anim.bottomLabelBG = bottomBG;
        // On screen: after its stay it goes down to the lower slot.
        OnTweenEnd(anim.initialMoveTween, anim, "Delay");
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
        level.goodAlertRef = Alerts(p.ui);

        GameObject emrOverlay = Make.Object("EMROverlay", p.ui);
        level.emrOverlayPanel = emrOverlay.AddComponent<UIPanel>();
        level.emrHandler = Make.Fill(emrOverlay.AddComponent<EMRHandler>());
        emrOverlay.SetActive(false);

        Heads(p.hud);

        FlightActionButton action = Make.Button<FlightActionButton>("FlightActionButton", p.hud, 0f, -400f);
        Make.Label("ActionLabel", action.transform, "ACTION");

        // The game-over screen: a top and a bottom panel that slide in over the launch pad and out again.
        GameObject screen = Make.Object("GameOver", p.ui);
        GameOverManager gameOver = screen.AddComponent<GameOverManager>();
        Transform s = screen.transform;
        gameOver.groundRef = p.ground;
        gameOver.gameOverStrings = new[] { "Out of heat", "Frozen solid", "The pizzas got cold", "Your ship needs a reheat" };

        // Layout marks: where the panels come to rest (hidden after the first frame).
        gameOver.topFloatPanel = Make.Sprite("TopFloatPanel", s, "panel", 0f, -600f);
        gameOver.bottomFloatPanel = Make.Sprite("BottomFloatPanel", s, "panel", 0f, gameOver.bottomOffset);
        gameOver.lowerBottomFloatPane = Make.Sprite("LowerBottomFloatPane", s, "panel", 0f, -380f);
        gameOver.lowerBottomFloatPane.SetDimensions(640, 160);

        GameObject top = Make.Object("GameOverTop", s, 0f, 600f);
        top.AddComponent<UIPanel>();
        gameOver.topTweens = new[] { Make.Move(top, new Vector3(0f, 600f), Vector3.zero, 0.5f) };
        GameObject bottom = Make.Object("GameOverBottom", s, 0f, -700f);
        bottom.AddComponent<UIPanel>();
        TweenPosition bottomIn = Make.Move(bottom, new Vector3(0f, -700f), Vector3.zero, 0.5f);
        gameOver.bottomTweens = new[] { bottomIn };
        gameOver.bottomReverseTweens = new[] { Make.Move(bottom, Vector3.zero, new Vector3(0f, -700f), 0.5f) };
        gameOver.gameOverPanels = new[] { top.GetComponent<UIPanel>(), bottom.GetComponent<UIPanel>() };
        Transform t = top.transform, b = bottom.transform;

        // Top: the title, the reason sliding in under it, the best run.
        Make.Label("GameOverHeader", t, "GAME OVER", 0f, 380f);
        UILabel lower = Make.Label("LowerTitle", Make.Object("LowerSlot", t, 0f, 330f).transform, "");
        lower.SetDimensions(300, 24);
        UISprite lowerBG = Make.Sprite("LowerTitleBG", t, "labelBG", 0f, 330f);
        ResizeToText lowerResize = lowerBG.gameObject.AddComponent<ResizeToText>();
        lowerResize.label = lower;
        ReposGameOverTextAnim reason = SlidingLabel("GameOverSubtitle", t, 250f, lower, lowerResize);
        gameOver.initialGameOverText = reason;
        gameOver.gameOverSubtitle = reason.GetComponent<UILabel>();
        gameOver.highScoreLabel = Make.Label("HighScore", t, "", 0f, 200f);
        gameOver.highScoreTween = Make.Tween<TweenColor>(gameOver.highScoreLabel.gameObject);
        gameOver.highScoreTween.from = Color.white;
        gameOver.highScoreTween.to = Color.yellow;

        GameOverElement banner = Make.Child<GameOverElement>("GameOverBanner", t, 0f, 150f);
        banner.failureLabel = Make.Label("FailureLabel", banner.transform, "MISSION FAILED");
        banner.levelCompleteLabel = Make.Label("LevelCompleteLabel", banner.transform, "SECTOR CLEAR");
        banner.levelCompleteLabel.gameObject.SetActive(false);
        banner.tapToContinueLabel = Make.Label("TapToContinue", banner.transform, "TAP TO CONTINUE", 0f, -40f);
        banner.tapToContinueLabel.gameObject.SetActive(false);
        level.gameOverElement = banner;

        // Bottom: the cash panel that rises and counts, the console, the skip/OK button and the restart button.
        GameObject mid = Make.Object("SmallMidPanel", b, 0f, -400f);
        gameOver.smallMidPanelTween = Make.Move(mid, new Vector3(0f, -400f), new Vector3(0f, 20f), 0.4f);
        // The cash panel rises once the reason has come in (a skip stops the reason, and so this, too).
        OnTweenEnd(reason.initialMoveTween, gameOver.smallMidPanelTween, "PlayForward");
        gameOver.veryBottomBG = Make.Sprite("VeryBottomBG", b, "panel", 0f, -460f);

        GameOverButton button = Make.Button<GameOverButton>("GameOverButton", b, 0f, -380f);
        button.fastForwardSprite = Make.Sprite("FastForward", button.transform, "fastforward");
        button.okLabel = Make.Label("OkLabel", button.transform, "OK");
        button.okLabel.enabled = false;
        button.managerRef = gameOver;

        Transform m = mid.transform;
        UILabel runFinal = Make.Label("RunBanked", m, "CASH BANKED", 0f, 60f);
        runFinal.enabled = false;
        TextCountdown run = Countdown("RunCount", m, TextCountdown.TYPE.thisRun, 60f, runFinal, button);
        TextCountdown total = Countdown("TotalCount", m, TextCountdown.TYPE.overall, 0f, null, button);
        gameOver.countdowns = new[] { run, total };
        OnTweenEnd(gameOver.smallMidPanelTween, run, "StartCount");
        OnTweenEnd(gameOver.smallMidPanelTween, total, "StartCount");

        UILabel consoleLabel = Make.Label("Console", b, "", -200f, -160f);
        consoleLabel.SetDimensions(400, 120);
        consoleLabel.pivot = UIWidget.Pivot.TopLeft;
        consoleLabel.overflowMethod = UILabel.Overflow.ClampContent;
        GameOverConsoleText console = consoleLabel.gameObject.AddComponent<GameOverConsoleText>();
        console.initialStrings = new[] { "> FLIGHT LOG CLOSED.", "> SHIP RECOVERED. DEBRIEF:" };
        // The OK comes when both the console and this run's count (the one that finishes last) are done.
        console.finalCountdownRef = run;
        console.gameOverButton = button;
        run.consoleTextRef = console;
        total.consoleTextRef = console;
        gameOver.consoleRef = console;

        gameOver.upgrades = System.Array.ConvertAll(MenuScene.UpgradesForSale, u => new GameOverManager.Upgrades
            { label = u.name.ToUpper(), id = u.id, cost = u.cost, dependency = u.dependency, sectorUnlockDependency = u.sector });

        // The older restart path: the banner's button, shown a moment after the game over; it puts the
        // screen back as the OK does.
        GameObject restartObject = Make.Sprite("RestartButton", b, "RestartButton", 220f, -380f).gameObject;
        Make.OnClick(restartObject, gameOver, "ResetAll");
        RestartButton restart = restartObject.AddComponent<RestartButton>();
        Make.Label("RestartLabel", restartObject.transform, "RESTART");
        restart.groundRef = p.ground.gameObject;
        restart.gameOverElement = banner;
        restart.disableThis = false;
        banner.restartButton = restart;
        restartObject.SetActive(false);

        // The wipe that clears the screen after the OK; when it is through, the screen is put back and the pad shows.
        UISprite wipe = Make.Sprite("SmallMidPanelReverse", s, "panel", 0f, 0f);
        gameOver.smallMidPanelReverseTween = Make.Move(wipe.gameObject, Vector3.zero, new Vector3(0f, -1000f), 0.5f);
        OnTweenEnd(gameOver.smallMidPanelReverseTween, gameOver, "ResetAll");
        wipe.enabled = false;

        gameOver.elementsToDisableOnRestart = new[] { p.hud.gameObject, p.ui.Find("PauseButtonFinal").gameObject };
        gameOver.elementsToEnableOnRestart = new[] { p.pad.gameObject };
        top.SetActive(false);
        bottom.SetActive(false);
    }
}
