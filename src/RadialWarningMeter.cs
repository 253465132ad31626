/*
 * Shows a radial meter for StarShip.ZoneDamageAmount and registers itself with the ship at Start.
 * Trigger switches it on in caution. While it is on, Update recolours and shrinks the bar every
 * frame, moving to a flashing warning at or above warningThreshold and back to caution below it.
 * When damage reaches zero in caution, CountdownToFade calls Reset after graceTimer, which hides
 * everything and returns the meter to off.
 */
using UnityEngine;
using System.Collections;

public class RadialWarningMeter : MonoBehaviour {

	/// <summary>
	/// Update ignores off, so the bar only moves after Trigger.
	/// </summary>
	private enum STATE : int {
		off = 0,
		onCaution = 1,
		onWarning = 2,
	}

	public UISprite radialBar;
	public UISprite cautionSprite;
	public UISprite warningSprite;
	public Color startColor;
	public Color endColor;
	public float startValue = 0.935f;
	public float graceTimer = 1.0f;
	public float warningThreshold = 0.75f;
	public float timeBetweenWarnings = 1.0f;

	private UISprite _thisSprite;
	private STATE state;

	void Awake() {
		_thisSprite = GetComponent<UISprite>();
	}

	// Use this for initialization
	void Start () {
		GameManager.StarShip.WarningMeter = this;
		Reset();
	}
	
	// Update is called once per frame
	void Update () {
		switch(state) {
			case STATE.onWarning:
				RadialModification();
				if(GameManager.StarShip.ZoneDamageAmount < warningThreshold) {
					state = STATE.onCaution;
					// The string form of StopCoroutine stops only a coroutine started by name,
					// which is how WarningFlash is started.
					StopCoroutine("WarningFlash");
					warningSprite.enabled = false;
					cautionSprite.enabled = true;
				}
				break;
			case STATE.onCaution:
				RadialModification();
				if(GameManager.StarShip.ZoneDamageAmount >= warningThreshold) {
					state = STATE.onWarning;
					cautionSprite.enabled = false;
					StartCoroutine("WarningFlash");
				}
				// While damage stays at zero, every frame starts another CountdownToFade; the
				// first to finish calls Reset, and its StopAllCoroutines cancels the others.
				if(GameManager.StarShip.ZoneDamageAmount <= 0.0f) {
					cautionSprite.enabled = false;
					StartCoroutine("CountdownToFade");
				}
				break;
		}
	}

	public void Reset() {
		StopAllCoroutines();
		radialBar.color = startColor;
		warningSprite.enabled = false;
		cautionSprite.enabled = false;
		radialBar.enabled = false;
		_thisSprite.enabled = false;
		state = STATE.off;
	}

	IEnumerator WarningFlash() {
		warningSprite.enabled = true;
		while(true) {
			yield return new WaitForSeconds(timeBetweenWarnings);
			if(warningSprite.enabled) {
				warningSprite.enabled = false;
			} else {
				warningSprite.enabled = true;
			}
		}
	}

	IEnumerator CountdownToFade() {
		yield return new WaitForSeconds(graceTimer);
		Reset();
	}

	void RadialModification() {
		radialBar.color = Color.Lerp(startColor, endColor, GameManager.StarShip.ZoneDamageAmount);
		// Damage 0 gives startValue (0.935), 0.5 gives 0.4675 and 1 gives 0; Color.Lerp clamps
		// damage to the 0–1 range.
		radialBar.fillAmount = (1.0f - GameManager.StarShip.ZoneDamageAmount) * startValue;
	}

	/// <summary>
	/// Shows the meter in caution; Update moves it to warning past warningThreshold.
	/// </summary>
	public void Trigger() {
		// Cancels a pending fade or flash. When damage is already at or above the threshold, the
		// caution sprite stays off and Update starts the flash on the next frame.
		StopAllCoroutines();
		if(GameManager.StarShip.ZoneDamageAmount < warningThreshold) {
			cautionSprite.enabled = true;
		}
		// The meter shows from here on; Update fills the bar.
		radialBar.enabled = _thisSprite.enabled = true;
		state = STATE.onCaution;
	}
}
