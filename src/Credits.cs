/*
 * Runs a credits panel and its social-link buttons. Enabling the object plays an alpha tween and a
 * position tween forward, and Close plays only the position tween in reverse and then deactivates
 * the object. `_animating` makes the buttons and Close ignore input while either animation runs.
 * Each link button plays a sound and tries the Twitter or Facebook app URL first. After one second
 * it opens the web URL, unless a pause callback set `_appPaused` in the meantime.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour {

	public TweenAlpha fullAlphaTween;
	public TweenPosition fullPositionTween;
	
	private bool _appPaused = false;
	private bool _animating = false;
	
	/// <summary>
	/// This sets the flag on any pause callback, whether pausing or resuming, and the open
	/// coroutines read it after their one-second wait.
	/// </summary>
	void OnApplicationPause(bool isInPause)
    {
        _appPaused = true;
    }
	
	public void OpenElreTra() {
		if (_animating)
			return;
		
		GameManager.PlaySound("RestartGameOverButton", null, true, 1);
		OpenTwitter("StudioAccount");
	}
	
	public void OpenQuavivo() {
		if (_animating)
			return;
		
		GameManager.PlaySound("RestartGameOverButton", null, true, 1);
		OpenTwitter("dev_one");
	}
	
	public void OpenSylelix() {
		if (_animating)
			return;
		
		GameManager.PlaySound("RestartGameOverButton", null, true, 1);
		OpenTwitter("dev_two");
	}
	
	public void OpenLannoza() {
		if (_animating)
			return;
		
		GameManager.PlaySound("RestartGameOverButton", null, true, 1);
		OpenTwitter("artist_three");
	}
	
	public void OpenZenteRa() {
		if (_animating)
			return;
		
		GameManager.PlaySound("RestartGameOverButton", null, true, 1);
		// A flag left over from an earlier app switch would suppress this attempt's web fallback,
		// so it is cleared and any pending open coroutine is stopped first.
		if (_appPaused) {
			StopAllCoroutines();
			_appPaused = false;
		}
		
		StartCoroutine( IOpenFacebook("100000000000001") );
	}
	
	/// <summary>
	/// The flag is cleared only by AnimationDelay, so an enable during a running animation does not
	/// restart the tweens.
	/// </summary>
	void OnEnable () {
		if (!_animating)
			Open ();
	}
	
	public void Open () {
		_animating = true;
		
		fullAlphaTween.ResetToBeginning();
		fullAlphaTween.PlayForward();
		fullPositionTween.ResetToBeginning();
		fullPositionTween.PlayForward();
		
		StartCoroutine (AnimationDelay (false));
	}
	
	public void Close () {
		if (_animating)
			return;
		
		GameManager.PlaySound("MenuDeinvoke", null, true, 1);
		_animating = true;
		
		fullPositionTween.PlayReverse();
		
		StartCoroutine (AnimationDelay (true));
	}
	
	/// <summary>
	/// Both directions wait the position tween's duration, and closing waits 0.1s longer before
	/// deactivating: a 0.5s tween gives 0.6s.
	/// </summary>
	IEnumerator AnimationDelay (bool outgoing = false) {
		float delay = fullPositionTween.duration;
		if (outgoing)
			delay += .1f;
		
		yield return new WaitForSeconds (delay);
		
		_animating = false;
		
		if (outgoing)
			this.gameObject.SetActive (false);
	}
	
	IEnumerator IOpenFacebook (string accountName) {
        Application.OpenURL("fb://profile/" + accountName );
        yield return new WaitForSeconds(1f);
		
        if (_appPaused) {
            _appPaused = false;
        } else {
            Application.OpenURL("http://www.facebook.com/" + accountName);
        }
    }
	
	public void OpenTwitter(string accountName) {
        if (_appPaused) {
            StopAllCoroutines();
            _appPaused = false;
        }
        StartCoroutine( IOpenTwitter(accountName) );
    }

    IEnumerator IOpenTwitter(string accountName) {
        Application.OpenURL("twitter:///user?screen_name=" + accountName );
        yield return new WaitForSeconds(1f);
        if (_appPaused) {
            _appPaused = false;
        } else {
            Application.OpenURL("http://www.twitter.com/" + accountName);
        }
    }
	
}
