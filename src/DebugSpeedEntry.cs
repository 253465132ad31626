using UnityEngine;

/// <summary>
/// Debug entry box for the starting vertical speed; clicking only shows or hides the error label
/// and never writes the value back.
/// </summary>
public class DebugSpeedEntry : MonoBehaviour {
	public UIInput input;
	public UILabel errorLabel;

	// Use this for initialization
	void Start () {
		errorLabel.enabled = false;

		// startingVertSpeed holds a starting speed for each sector; the first is shown.
		input.label.text = GameManager.StarShip.startingVertSpeed[0].ToString();
	}

	void OnEnable() {
		errorLabel.enabled = false;
	}

	void OnClick() {
		float inputNum;

		// Anything that fails to parse, or parses to zero or less, shows the error label.
		if(float.TryParse(input.label.text, out inputNum)) {
			if(inputNum > 0)
				errorLabel.enabled = false;
			else
				errorLabel.enabled = true;
		}
		else 
			errorLabel.enabled = true;
	}
}
