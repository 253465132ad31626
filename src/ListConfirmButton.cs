/*
 * Confirm button for the debug menu. On click it restores normal time, parses each listed input as
 * a float and writes it to the starship or tilt control field chosen by that input's DebugEntry
 * type. It then plays the menu's disappear animation, and once the clip ends it shows the debug
 * button and hides the menu.
 */
using UnityEngine;
using System.Collections;

public class ListConfirmButton : MonoBehaviour {
	public UIInput[] listOfInputs;
	public TiltControl tiltControl;
	public Starship starShip;
	public GameObject debugButton;
	public GameObject debugMenu;
	Animation disappearAnim;

	// Use this for initialization
	void Start () {
		disappearAnim = debugMenu.GetComponent<Animation>();
	}
	
	void OnClick () {
		// Only raises a slowed time scale back to 1; a scale above 1 is left as it is.
		if(Time.timeScale < 1)
			Time.timeScale = 1.0f;
			
		if(listOfInputs.Length > 0) {
			foreach(UIInput entry in listOfInputs) {
				float newNum;
				string entryText = entry.label.text;
				// Parses with the invariant culture, so a decimal point is expected, and text that
				// does not parse throws.
				newNum = float.Parse(entryText, System.Globalization.CultureInfo.InvariantCulture);
				DebugEntry.VARTYPE thisType = entry.gameObject.GetComponent<DebugEntry>().varType;
				
				switch(thisType) {
					case DebugEntry.VARTYPE.horizontalSpeed:
						starShip.rotateSpeed = newNum;
						break;
					case DebugEntry.VARTYPE.verticalSpeed:
						break;
					case DebugEntry.VARTYPE.tiltFactor:
						tiltControl.tiltFactor = newNum;
						break;
					case DebugEntry.VARTYPE.kernelWidth:
						tiltControl.LowPassKernelWidthInSeconds = newNum;
						break;
				}
			}
		}
		
		StartCoroutine("Disabler");
	}
	
	IEnumerator Disabler() {
		// Play animations.
		disappearAnim.Play("DebugDisappear");
		
		// Timing.
		float disappearTime = disappearAnim.GetClip("DebugDisappear").length;
		// Waits for the clip's length, so the menu is hidden only after the animation has
		// finished.
		yield return new WaitForSeconds(disappearTime);
		
		// Turn switch back on and flip debug menu off.
		debugButton.SetActive(true);
		debugMenu.SetActive(false);
	}
}
