/*
 * Copies the pizza name into the attached label each frame. When used as a background (isBG) while
 * the entry input is enabled, it shows the typed text left-aligned; otherwise it shows the stored
 * name, centred.
 */
using UnityEngine;

public class PizzaNameViewer : MonoBehaviour {

	public bool isBG = false;
	public UIInput entryInput;

	UILabel _label;
	UILabel _entryLabel;

	// Use this for initialization
	void Start () {
		_label = GetComponent<UILabel>();
		if(entryInput != null) {
			_entryLabel = entryInput.GetComponent<UILabel>();
		}
		// With no UILabel on this object the component disables itself, so Update never runs
		// without a label.
		if(_label == null) enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (!isBG) { // is the label itself
            _label.text = GameManager.PizzaName.ToUpper();
        } else if(entryInput.enabled) {
			_label.alignment = NGUIText.Alignment.Left;
			_label.text = _entryLabel.text;
		}
		else {
			_label.alignment = NGUIText.Alignment.Center;
			_label.text = GameManager.PizzaName.ToUpper();
		}
	}
	
	/// <summary>
	/// Shows the typed text uppercased and re-centred at once; empty input leaves the label text as
	/// it is.
	/// </summary>
	public void ForceUpdate() {
		if(_entryLabel.text != string.Empty)
			_label.text = _entryLabel.text.ToUpper();
			
		if(_label.alignment != NGUIText.Alignment.Center)
			_label.alignment = NGUIText.Alignment.Center;
	}
}
