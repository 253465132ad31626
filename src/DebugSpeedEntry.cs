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

		input.label.text = GameManager.StarShip.startingVertSpeed.ToString();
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
