/*
 * Runs a menu button's level change behind a timed screen transition made of NGUI sprites, labels
 * and tweens. A click either loads the level at once (simple mode) or hides the menu and plays
 * MenuItemTransition or the direct tweens, then AnimUpDelay and TriggerRemainderAnim, which ends
 * in GameManager.LoadLevel. SubsequentLoadPrepare runs the reverse: it covers the screen, then
 * LoadInto and GameEnabler reveal and restore the menu, while OnScreenCheck may switch to simple
 * mode. The main button blocks clicks from Start until InitialLoadTween's delayed hide, or
 * Update's maxTime fallback, clears the overlay.
 */
using UnityEngine;
using System.Collections;

public class ChangeLevelButton : MonoBehaviour
{
	public int levelIDToLoad;
	[Multiline]
	public string[] jibberish;
	public UISprite[] transitionSprites;
	public UISprite[] menuButtonSprites;
	public GameObject[] anchorsToDisable;
	public UISprite overlay;
	public TweenPosition tweenPos;
	public TweenColor scanlineColorTween;
	public UISprite staticSprite, scanlines, paperSoft, fullHangBG, halfHangBG;
	public UILabel loadingLabel, jibberishLabel, hangOnLabel;
	public Color hangOnColor;
	public UISprite mainBG;
    public GameObject fullContainer, newIngredientCounter;
    public UIWidget clickPrevention;
    public GameObject fadeToBlack;
    public TweenAlpha fadeToBlackAlpha;
    /// <summary>
    /// When true, OnClick skips every animation and loads at once; OnScreenCheck can switch this on
    /// at runtime.
    /// </summary>
    public bool simpleModeOn = true;
    /// <summary>
    /// Chooses how Start behaves and whether OnClick hides menu sprites and anchors and plays
    /// MenuItemTransition before the loading animation.
    /// </summary>
    public bool mainButton = true;
	/// <summary>
	/// Seconds between steps of the frame-stepped coroutines; with the default,
	/// TriggerRemainderAnim's 10 steps take 0.3s and LoadInto's 5 steps take 0.15s.
	/// </summary>
	public float transitionRate = 0.03f;
    public float maxTime = 4f;

    /// <summary>
    /// True while the initial reveal is pending; Update counts toward maxTime only while it is set,
    /// and whichever hide path runs first clears it.
    /// </summary>
    private bool _forceBegin = true;
    private float _elapsedMax = 0f;
    private bool _forceEnd = false;
    /// <summary>
    /// Blocks re-entry into OnClick; set by a click or by SubsequentLoadPrepare and cleared only at
    /// the end of GameEnabler.
    /// </summary>
    private bool _loadingIn = false;
    /// <summary>
    /// Keeps the handle so StopOnScreenCheck can stop this particular coroutine.
    /// </summary>
    private IEnumerator _onScreenCheck;
	
    void Start()
    {
        // Non-main buttons clear _forceBegin here, so Update's fallback timer never runs for them.
        if (mainButton)
        {
            clickPrevention.enabled = true;
            if (!fullContainer.activeSelf)
            {
                fullContainer.SetActive(true);
            }
        }
        else
        {
            _forceBegin = false;
        }
    }
	
	void Update ()
    {
        // If the reveal hasn't happened within maxTime (4s by default), do the same hide as
        // DisableItemsInitialDelay and play the tween; StopAllCoroutines cancels anything still
        // pending on this component first.
        if (_forceBegin)
        {
            _elapsedMax += Time.deltaTime;
            if (_elapsedMax >= maxTime)
            {
                StopAllCoroutines();
                tweenPos.enabled = true;
                tweenPos.PlayForward();
                overlay.enabled = false;
                scanlines.enabled = false;
                staticSprite.enabled = false;
                paperSoft.enabled = false;
                fullHangBG.enabled = false;
                halfHangBG.enabled = false;
                loadingLabel.enabled = false;
                jibberishLabel.enabled = false;
                hangOnLabel.enabled = false;
                clickPrevention.enabled = false;
                _forceBegin = false;
                _elapsedMax = 0;
            }
        } 
        else if (_forceEnd)
        {
            _elapsedMax += Time.deltaTime;
            if (_elapsedMax >= maxTime)
            {
                ChangeLevel();
            }
        }
	}
	
	public void InitialLoadTween()
	{
        tweenPos.enabled = true;
		tweenPos.PlayForward();
		StartCoroutine(DisableItemsInitialDelay());
	}
	
	IEnumerator DisableItemsInitialDelay()
	{
        // The hide runs one frame after PlayForward rather than in the same frame.
        yield return null;
        overlay.enabled = false;
        scanlines.enabled = false;
        staticSprite.enabled = false;
        paperSoft.enabled = false;
        fullHangBG.enabled = false;
        halfHangBG.enabled = false;
        loadingLabel.enabled = false;
        jibberishLabel.enabled = false;
        hangOnLabel.enabled = false;
        clickPrevention.enabled = false;
        // Clearing _forceBegin stops Update's fallback from repeating this hide.
        _forceBegin = false;
        _elapsedMax = 0;
	}
	
	public void SubsequentLoadPrepare()
	{
		foreach(GameObject go in anchorsToDisable)
		{
			go.SetActive(false);	
		}
		// Shows the full "hang on" cover immediately; LoadInto then flickers it away while
		// OnScreenCheck runs alongside.
		overlay.enabled = true;
        clickPrevention.enabled = true;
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
		StartCoroutine(LoadInto());
		_onScreenCheck = OnScreenCheck();
		StartCoroutine(_onScreenCheck);
	}
    
    IEnumerator LoadInto()
    {
        int frame = 0;
		while(frame < 5)
		{
			switch(frame)
			{
				case 0:
                    staticSprite.enabled = true;
					staticSprite.alpha = 0.2f;
					paperSoft.enabled = false;
					fullHangBG.enabled = false;
					halfHangBG.enabled = true;
					hangOnLabel.enabled = false;
					break;
				case 1:
					// PlayerPrefs.GetInt returns 0 for a missing key, so the sound plays unless
					// "sfx" is stored as exactly 1.
					if(PlayerPrefs.GetInt("sfx") != 1)
                    {GameManager.PlaySound("MenuDeinvoke");}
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
					staticSprite.color = Color.white;
					staticSprite.alpha = 0.2f;
					paperSoft.enabled = false;
					break;
				case 3:
					hangOnLabel.color = hangOnColor;
					break;
				case 4:
					hangOnLabel.color = Color.white;
					staticSprite.alpha = 0.4f;
					break;
			}
			
			frame++;
			yield return new WaitForSeconds(transitionRate);
		}
		fadeToBlack.SetActive(false);
		hangOnLabel.enabled = false;
		// Step 1 replaced the text with "OK"; restoring it keeps TriggerRemainderAnim showing the
		// usual label on the next click.
		hangOnLabel.text = "HANG ON";
		staticSprite.enabled = false;
		scanlineColorTween.PlayReverse();
		tweenPos.PlayForward();
        StartCoroutine(GameEnabler());
    }

    IEnumerator GameEnabler()
    {
        // Waits the tween's duration so the teardown happens only after the panel has finished
        // moving.
        yield return new WaitForSeconds(tweenPos.duration);
		overlay.enabled = false;
        scanlines.enabled = false;
        staticSprite.enabled = false;
        paperSoft.enabled = false;
        fullHangBG.enabled = false;
        halfHangBG.enabled = false;
        loadingLabel.enabled = false;
        jibberishLabel.enabled = false;
        hangOnLabel.enabled = false;
        mainBG.enabled = false;
        clickPrevention.enabled = false;
		_forceBegin = false;
		_elapsedMax = 0;
		// Brings back the menu sprites and anchors that OnClick and SubsequentLoadPrepare hid.
		foreach(UISprite s in menuButtonSprites)
		{
			s.enabled = true;
		}
		foreach(GameObject go in anchorsToDisable)
		{
			go.SetActive(true);	
		}
		_loadingIn = false;
		// Stopping the 5s check here keeps it from hiding fullContainer and forcing simple mode
		// after the menu is already restored.
		StopOnScreenCheck();
    }

    void StopOnScreenCheck()
    {
        // Does nothing when no check is stored; clearing the field afterwards marks that none is
        // pending.
        if (_onScreenCheck != null)
        {
            StopCoroutine(_onScreenCheck);
            _onScreenCheck = null;
        }
    }

    /// <summary>
    /// Returns early while the menu is disallowed or a transition or load is already under way;
    /// subclasses override this to adjust clicks.
    /// </summary>
    protected virtual void OnClick()
    {
        if (GameManager.LevelManagerRef.DisallowMenu)
            return;

        if (_loadingIn)
            return;

        _loadingIn = true;

	    if (simpleModeOn)
	    {
	        ChangeLevel();
	    }
	    else
	    {
	        // Stops the pending check so it cannot hide fullContainer or flip simpleModeOn in the
	        // middle of this transition.
	        StopOnScreenCheck();
	        if (!fullContainer.activeSelf)
	        {
	            fullContainer.SetActive(true);
	        }

	        GameManager.MusicManagerRef.FadeOutLevelLoad();

	        if (mainButton)
	        {
	            foreach (UISprite s in menuButtonSprites)
	            {
	                s.enabled = false;
	            }

	            foreach (GameObject go in anchorsToDisable)
	            {
	                go.SetActive(false);
	            }
	        }

	        mainBG.enabled = true;
	        clickPrevention.enabled = true;

	        if (newIngredientCounter != null)
	            newIngredientCounter.SetActive(false);

	        fadeToBlack.SetActive(true);
	        scanlines.enabled = true;
	        staticSprite.enabled = false;
	        paperSoft.enabled = false;
	        fullHangBG.enabled = false;
	        halfHangBG.enabled = false;
	        loadingLabel.enabled = false;
	        jibberishLabel.enabled = false;
	        hangOnLabel.enabled = false;

	        overlay.enabled = true;

	        // Both branches end in AnimUpDelay, then TriggerRemainderAnim, then ChangeLevel; the
	        // main button first steps through its transition sprites.
	        if (mainButton)
	        {
	            StartCoroutine(MenuItemTransition());
	        }
	        else
	        {
	            scanlineColorTween.enabled = true;
	            scanlineColorTween.PlayForward();
	            tweenPos.PlayReverse();
	            GameManager.PlaySound("MenuInvoke");
	            StartCoroutine(AnimUpDelay());
	        }
	    }
	}
	
	/// <summary>
	/// Shows each transition sprite in turn and hides the one before it, one step every
	/// transitionRate*2; with 4 sprites: 0 on, then 1 on/0 off, then 2 on/1 off with the reversed
	/// tween starting, then 3 on/2 off, and the last is hidden after the loop. The array needs at
	/// least one sprite for that final hide.
	/// </summary>
	IEnumerator MenuItemTransition()
	{
		int i = 0;
        while (i < transitionSprites.Length)
        {
            transitionSprites[i].enabled = true;
			if(i > 0)
			{
				transitionSprites[i-1].enabled = false;
			}
			if(i == 2)
			{
				tweenPos.PlayReverse();
			}
            yield return new WaitForSeconds(transitionRate * 2);
            i += 1;
        }

        transitionSprites[transitionSprites.Length - 1].enabled = false; 
		
		scanlineColorTween.enabled = true;
		scanlineColorTween.PlayForward();
		GameManager.PlaySound("MenuInvoke");
		fadeToBlackAlpha.PlayReverse();
        StartCoroutine(AnimUpDelay());
	}
	
	IEnumerator AnimUpDelay()
	{
		// Delays the loading flicker until the position tween has had its full duration.
		yield return new WaitForSeconds(tweenPos.duration);
        StartCoroutine(TriggerRemainderAnim());
	}
	
	/// <summary>
	/// Ten flicker steps that cycle the loading label, static, scanlines and random text, ending on
	/// the full "hang on" screen before the level load starts.
	/// </summary>
	IEnumerator TriggerRemainderAnim()
	{
		int frame = 0;
		while(frame < 10)
		{
			switch(frame)
			{
				case 0:
					loadingLabel.enabled = true;
					loadingLabel.color = Color.white;
					loadingLabel.effectColor = Color.white.WithAlpha(0.6f);
					paperSoft.enabled = true;
					paperSoft.alpha = 0.5f;
					break;
				case 1:
					loadingLabel.color = Color.black;
					loadingLabel.effectColor = Color.black.WithAlpha(0.6f);
					scanlines.color = Color.white;
					scanlines.alpha = 0.2f;
					staticSprite.enabled = true;
					staticSprite.alpha = 0.6f;
					jibberishLabel.enabled = true;
					jibberishLabel.alpha = 0.5f;
					RandomJibberish();
					break;
				case 2:
					loadingLabel.enabled = false;
					staticSprite.alpha = 0.4f;
					scanlines.alpha = 0.4f;
					RandomJibberish();
					break;
				case 3:
					staticSprite.alpha = 0.2f;
					jibberishLabel.alpha = 1f;
					RandomJibberish();
					break;
				case 4:
					staticSprite.alpha = 0.4f;
					jibberishLabel.alpha = 0.25f;
					loadingLabel.enabled = true;
					loadingLabel.alpha = 0.3f;
					RandomJibberish();
					break;
				case 5:
					staticSprite.alpha = 0.2f;
					loadingLabel.alpha = 0.4f;
					jibberishLabel.alpha = 0.4f;
					RandomJibberish();
					break;
				case 6:
					staticSprite.alpha = 0.4f;
					loadingLabel.alpha = 0.6f;
					paperSoft.alpha = 0.6f;
					RandomJibberish();
					break;
				case 7:
					staticSprite.alpha = 0.6f;
					loadingLabel.alpha = 0.3f;
					paperSoft.alpha = 0.4f;
					jibberishLabel.alpha = 0.3f;
					RandomJibberish();
					break;
				case 8:
					paperSoft.alpha = 0.6f;
					loadingLabel.alpha = 0.4f;
					staticSprite.alpha = 0.4f;
					jibberishLabel.enabled = false;
					hangOnLabel.enabled = true;
					hangOnLabel.color = hangOnColor;
					halfHangBG.enabled = true;
					break;
				case 9:
					paperSoft.alpha = 1f;
					loadingLabel.enabled = false;
					staticSprite.enabled = false;
					hangOnLabel.color = Color.white;
					halfHangBG.enabled = false;
					fullHangBG.enabled = true;
					break;
			}
			
			frame++;
			yield return new WaitForSeconds(transitionRate);
		}
		ChangeLevel();
	}
	
	IEnumerator OnScreenCheck()
	{
		// After 5s, a still-visible mainBG hides the container and sets simple mode, so later
		// clicks load without animation.
		yield return new WaitForSeconds(5f);
		if(mainBG.isVisible)
		{
			fullContainer.SetActive(false);
			simpleModeOn = true;
		}
	}
	
	void RandomJibberish()
	{
		// The integer Random.Range excludes its maximum, so the index runs from 0 to Length-1; the
		// array needs at least one entry.
		jibberishLabel.text = jibberish[Random.Range(0, jibberish.Length)];
	}
	
	void ChangeLevel()
	{
		GameManager.LoadLevel(levelIDToLoad);
	}
}
