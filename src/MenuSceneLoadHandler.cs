/*
 * Drives the menu scene's frame-by-frame entrance and its exit into a level. Start hides the menu,
 * blocks clicks and runs LoadIn, a sequence of sprite and label steps spaced by transitionRate,
 * alongside OnScreenCheck. OnClick then either loads levelIDToLoad at once in simple mode or runs
 * RunOut, another stepped sequence that ends in ChangeLevel. Update holds two maxTime timeouts,
 * chosen by _forceBegin and _forceEnd: one snaps the entrance to its end state, the other loads
 * the level. _loadingIn is the click lock shared by these paths.
 */
using UnityEngine;
using System.Collections;

public class MenuSceneLoadHandler : MonoBehaviour
{
    public int levelIDToLoad = 1;

    /// <summary>
    /// When set, OnClick loads the level directly without RunOut; OnScreenCheck can turn it on.
    /// </summary>
    public bool simpleModeOn;
    public bool overrideStart;

    /// <summary>
    /// Text blocks that RandomJibberish picks from during RunOut; it needs at least one entry,
    /// since it indexes with Random.Range.
    /// </summary>
    [Multiline]
    public string[] jibberish;

    /// <summary>
    /// RunOut switches entries 0 to 3 on one after another, so at least four are needed;
    /// transitionInSprites needs at least three for LoadIn.
    /// </summary>
    public GameObject[] transitionOutSprites;
    public UISprite[] transitionInSprites;
    public GameObject[] elementsToDisable;
    public GameObject clickPrevention;
    /// <summary>
    /// Seconds between sequence steps; at 0.03 LoadIn's 9 steps take at least 0.27 s and RunOut's
    /// 12 at least 0.36 s.
    /// </summary>
    public float transitionRate = 0.03f;

    /// <summary>
    /// Timeout in seconds for both the load-in fallback and the forced level load in Update.
    /// </summary>
    public float maxTime = 4f;

    public UILabel menuTextRef;
    public GameObject[] menuElementWidgets;
    public TweenAlpha[] menuElementsAlpha;
    public TweenHeight menuLinesScale;
    public TweenAlpha menuLinesAlpha;

    public UISprite staticSprite;
    public UISprite scanlines;
    public UISprite paperSoft;
    public UISprite fullHangBG;
    public UISprite halfHangBG;
    public UILabel loadingLabel;
    public UILabel jibberishLabel;
    public UILabel hangOnLabel;
    public Color hangOnColor;

    public GameObject[] UIToDestroy;

    public GameObject fadeToBlack;
    public TweenAlpha fadeToBlackAlpha;

    private float _elapsedMax;
    /// <summary>
    /// Starts true, so the load-in timeout in Update counts from the first frame even when
    /// overrideStart skips Start's setup.
    /// </summary>
    private bool _forceBegin = true;
    private bool _forceEnd;

    public GameObject loadWidget;

    /// <summary>
    /// Lock that makes OnClick ignore clicks while loading in, or once a level load has begun.
    /// </summary>
    private bool _loadingIn;

    private void Awake()
    {
        // Makes the loading widget show from scene start; OnScreenCheck may hide it later.
        if (!loadWidget.activeSelf) loadWidget.SetActive(true);
    }

    private void Start()
    {
        // With overrideStart no load-in runs, but Update still snaps the menu to its end state
        // after maxTime, because _forceBegin stays true.
        if (overrideStart) return;

        foreach (GameObject g in menuElementWidgets)
        {
            if (g != null) g.SetActive(false);
        }

        // Blocks input until LoadIn or the timeout finishes and reopens it.
        clickPrevention.SetActive(true);
        _loadingIn = true;

        scanlines.color = Color.white;
        scanlines.alpha = 0.4f;
        staticSprite.enabled = false;
        paperSoft.enabled = true;
        halfHangBG.enabled = false;
        fullHangBG.enabled = true;
        loadingLabel.enabled = false;
        hangOnLabel.enabled = true;
        jibberishLabel.enabled = false;

        // LoadIn is started by reference, but OnScreenCheck by name below, because
        // StopCoroutine(string) in Update, LoadIn and OnClick only stops coroutines that were
        // started by name.
        StartCoroutine(LoadIn());

        //If loading too slow, check to see if user can see menu, if it's ok then go to simple mode to start menu
        StartCoroutine("OnScreenCheck");
    }

    private IEnumerator PreloadCheck()
    {
        //Wait for 8 frames to detect preload
        int frame = 0;
        while (frame < 8)
        {
            frame++;
            yield return null;
        }

        //If preload successful, continue with load in
        StartCoroutine(LoadIn());

        //If loading too slow, check to see if user can see menu, if it's ok then go to simple mode to start menu
        StartCoroutine("OnScreenCheck");
    }

    private void Update()
    {
        //End elements fast forwarding
        if (_forceBegin)
        {
            // Counts frame time since scene start; reaching maxTime applies in one frame the same
            // end state that LoadIn reaches.
            _elapsedMax += Time.deltaTime;
            if (_elapsedMax >= maxTime)
            {
                hangOnLabel.text = "HANG ON";

                menuTextRef.color = menuTextRef.color;

                paperSoft.enabled = false;
                halfHangBG.enabled = false;
                fullHangBG.enabled = false;
                loadingLabel.enabled = false;
                hangOnLabel.enabled = false;
                jibberishLabel.enabled = false;

                staticSprite.enabled = false;
                scanlines.enabled = false;
                StopCoroutine("OnScreenCheck");

                clickPrevention.SetActive(false);
                _loadingIn = false;

                _forceBegin = false;
                _elapsedMax = 0;

                // Stops LoadIn mid-sequence so it cannot overwrite the end state on a later step.
                StopAllCoroutines();

                return;
            }
        }
        //If load is by force, bring it to a close
        else if (_forceEnd)
        {
            _elapsedMax += Time.deltaTime;

            if (_elapsedMax >= maxTime)
            {
                _elapsedMax += Time.deltaTime;

                //Change level if ready
                if (_elapsedMax >= maxTime)
                {
                    ChangeLevel();
                    return;
                }
            }
        }
    }

    private IEnumerator LoadIn()
    {
        int frame = 0;
        // Saved because step 8 tints menuTextRef with hangOnColor; it is put back after the last
        // step.
        Color savedMenuColor = menuTextRef.color;

        // Each pass runs one step of the switch, then waits transitionRate, so step n shows about
        // n × transitionRate seconds in.
        while (frame < 9)
        {
            switch (frame)
            {
                case 0:
                    staticSprite.enabled = true;
                    staticSprite.alpha = 0.2f;
                    fullHangBG.enabled = false;
                    halfHangBG.enabled = true;
                    hangOnLabel.enabled = false;
                    break;

                case 1:
                    // The sound plays unless the "sfx" preference is exactly 1; a missing key
                    // reads as 0 and plays it.
                    if (PlayerPrefs.GetInt("sfx") != 1) GameManager.PlaySound("MenuDeinvoke", null, true, 1f);
                    paperSoft.alpha = 0.5f;
                    staticSprite.color = hangOnColor;
                    staticSprite.alpha = 0.4f;
                    paperSoft.enabled = true;
                    paperSoft.alpha = 0.4f;
                    halfHangBG.enabled = false;

                    fullHangBG.enabled = true;
                    hangOnLabel.enabled = true;
                    hangOnLabel.text = "OK";
                    break;

                case 2:
                    paperSoft.alpha = 0.25f;
                    staticSprite.color = Color.white;
                    staticSprite.alpha = 0.2f;
                    break;

                case 3:
                    paperSoft.alpha = 0.1f;
                    hangOnLabel.color = hangOnColor;
                    staticSprite.alpha = 0.3f;
                    break;

                case 4:
                    paperSoft.enabled = false;
                    fullHangBG.alpha = 0.6f;
                    hangOnLabel.color = Color.white;
                    hangOnLabel.alpha = 0.6f;
                    staticSprite.alpha = 0.4f;

                    // Step 4 reveals the menu widgets hidden in Start and fades them in.
                    foreach (GameObject g in menuElementWidgets)
                    {
                        if (g != null) g.SetActive(true);
                    }

                    foreach (TweenAlpha t in menuElementsAlpha)
                    {
                        if (t != null) t.PlayForward();
                    }
                    break;

                case 5:
                    staticSprite.alpha = 0.5f;
                    fullHangBG.alpha = 0.2f;
                    hangOnLabel.alpha = 0.2f;
                    // Steps 5 to 7 show transitionInSprites 0, 1 and 2 one at a time, each hidden
                    // again on the next step.
                    transitionInSprites[0].enabled = true;
                    break;

                case 6:
                    staticSprite.alpha = 0.4f;
                    fullHangBG.enabled = false;
                    // Alphas are reset to 1 while hidden, so the next show of these elements
                    // starts opaque.
                    fullHangBG.alpha = 1f;
                    hangOnLabel.enabled = false;
                    hangOnLabel.alpha = 1f;
                    transitionInSprites[0].enabled = false;
                    transitionInSprites[1].enabled = true;
                    break;

                case 7:
                    staticSprite.alpha = 0.28f;
                    scanlines.alpha = 0.28f;
                    transitionInSprites[1].enabled = false;
                    transitionInSprites[2].enabled = true;
                    break;

                case 8:
                    staticSprite.alpha = 0.12f;
                    scanlines.alpha = 0.12f;
                    transitionInSprites[2].enabled = false;
                    menuTextRef.color = hangOnColor;
                    menuLinesScale.PlayForward();
                    menuLinesAlpha.PlayForward();
                    break;
            }

            frame++;
            yield return new WaitForSeconds(transitionRate);
        }
        // After the last step the entrance is over: the timeout is disarmed, OnScreenCheck is
        // stopped and clicks are unblocked.
        fadeToBlack.SetActive(false);

        hangOnLabel.text = "HANG ON";
        _forceBegin = false;
        _elapsedMax = 0;

        menuTextRef.color = savedMenuColor;

        staticSprite.enabled = false;
        scanlines.enabled = false;
        StopCoroutine("OnScreenCheck");

        clickPrevention.SetActive(false);
        _loadingIn = false;

        yield break;
    }

    private void OnClick()
    {
        // Ignores clicks while LoadIn runs, and every click after the first one that starts a
        // load.
        if (_loadingIn) return;
        _loadingIn = true;

        if (simpleModeOn)
        {
            // Simple mode skips RunOut and the forced timeout and loads the level at once.
            ChangeLevel();
            return;
        }
        // Stops the pending visibility check so it cannot switch on simple mode or hide loadWidget
        // during RunOut.
        StopCoroutine("OnScreenCheck");

        if (!loadWidget.activeSelf) loadWidget.SetActive(true);
        // Update will now load the level after maxTime even if RunOut has not finished; the
        // load-in timeout no longer runs.
        _forceBegin = false;
        _forceEnd = true;
        _elapsedMax = 0;
        _loadingIn = true;
        clickPrevention.SetActive(true);

        StartCoroutine(RunOut());
    }

    private IEnumerator RunOut()
    {
        int frame = 0;

        // Twelve steps spaced by transitionRate, then ChangeLevel; each case runs in its own pass.
        while (frame < 12)
        {
            switch (frame)
            {
                case 0:
                    // Step 0 starts the fade, the exit sound and the music fade-out, and fades the
                    // menu elements out over 0.05 s instead of their set duration.
                    fadeToBlack.SetActive(true);
                    fadeToBlackAlpha.PlayReverse();
                    GameManager.PlaySound("MenuInvoke", null, true, 1f);
                    GameManager.MusicManagerRef.FadeOutLevelLoad();

                    transitionOutSprites[0].SetActive(true);

                    foreach (TweenAlpha t in menuElementsAlpha)
                    {
                        if (t != null)
                        {
                            t.enabled = true;
                            t.duration = 0.05f;
                            t.PlayReverse();
                        }
                    }
                    break;

                case 1:
                    // Destroys every object listed in UIToDestroy; transitionOutSprites 0 to 3 are
                    // then shown one per step until step 4 hides the last.
                    for (int i = 0; i < UIToDestroy.Length; i++)
                    {
                        Destroy(UIToDestroy[i]);
                    }
                    transitionOutSprites[0].SetActive(false);
                    transitionOutSprites[1].SetActive(true);
                    scanlines.enabled = true;
                    scanlines.alpha = 0.4f;
                    staticSprite.enabled = true;
                    staticSprite.alpha = 0.2f;
                    break;

                case 2:
                    transitionOutSprites[1].SetActive(false);
                    transitionOutSprites[2].SetActive(true);
                    staticSprite.alpha = 0.4f;
                    break;

                case 3:
                    // Inactive NGUI draw calls are released here, and unused assets are unloaded
                    // on step 4, before the level load.
                    UIDrawCall.ReleaseInactive();
                    transitionOutSprites[2].SetActive(false);
                    transitionOutSprites[3].SetActive(true);
                    jibberishLabel.enabled = true;
                    jibberishLabel.alpha = 0.5f;
                    loadingLabel.enabled = true;
                    loadingLabel.alpha = 0.5f;
                    staticSprite.alpha = 0.2f;
                    // From step 3 to step 10 each step shows another random jibberish entry, so
                    // the text changes every transitionRate seconds.
                    RandomJibberish();
                    break;

                case 4:
                    Resources.UnloadUnusedAssets();
                    transitionOutSprites[3].SetActive(false);
                    staticSprite.alpha = 0.4f;
                    paperSoft.enabled = true;
                    paperSoft.alpha = 0.5f;
                    RandomJibberish();
                    break;

                case 5:
                    staticSprite.alpha = 0.2f;
                    loadingLabel.alpha = 1f;
                    RandomJibberish();
                    break;

                case 6:
                    loadingLabel.alpha = 0.5f;
                    paperSoft.alpha = 1f;
                    RandomJibberish();
                    staticSprite.alpha = 0.3f;
                    break;

                case 7:
                    jibberishLabel.alpha = 0.25f;
                    loadingLabel.alpha = 0.75f;
                    staticSprite.alpha = 0.4f;
                    RandomJibberish();
                    break;

                case 8:
                    loadingLabel.enabled = false;
                    staticSprite.alpha = 0.2f;
                    jibberishLabel.alpha = 0.6f;
                    RandomJibberish();
                    break;

                case 9:
                    paperSoft.alpha = 0.5f;
                    jibberishLabel.alpha = 0.25f;
                    staticSprite.alpha = 0.4f;
                    RandomJibberish();
                    break;

                case 10:
                    loadingLabel.enabled = true;
                    loadingLabel.alpha = 0.5f;
                    staticSprite.alpha = 0.6f;
                    RandomJibberish();
                    break;

                case 11:
                    // The last step ends on the hang-on look, which the lines after the loop
                    // complete before loading.
                    jibberishLabel.enabled = false;
                    loadingLabel.enabled = false;
                    staticSprite.color = hangOnColor;
                    staticSprite.alpha = 0.3f;
                    hangOnLabel.enabled = true;
                    hangOnLabel.color = hangOnColor;
                    halfHangBG.enabled = true;
                    break;
            }

            frame++;
            yield return new WaitForSeconds(transitionRate);
        }
        paperSoft.alpha = 1f;
        staticSprite.enabled = false;

        hangOnLabel.color = Color.white;
        halfHangBG.enabled = false;
        fullHangBG.enabled = true;

        ChangeLevel();
    }

    private IEnumerator OnScreenCheck()
    {
        yield return new WaitForSeconds(5f);

        // After 5 s, if the static sprite still reports visible, the loading widget is hidden and
        // simple mode makes the next click load the level directly.
        if (staticSprite.isVisible)
        {
            loadWidget.SetActive(false);
            simpleModeOn = true;
        }

        yield break;
    }

    private void RandomJibberish()
    {
        // Random.Range with ints excludes the upper bound, so the index spans 0 to Length − 1.
        jibberishLabel.text = jibberish[Random.Range(0, jibberish.Length)];
    }

    private void ChangeLevel()
    {
        // Reached from the end of RunOut, from Update's forced-end timeout or from a simple-mode
        // click.
        GameManager.LoadLevel(levelIDToLoad);
    }
}
