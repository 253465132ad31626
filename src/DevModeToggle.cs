/*
 * Sets the attached toggle to animate its change instead of switching instantly; Switch does
 * nothing.
 */
using UnityEngine;

public class DevModeToggle : MonoBehaviour {

	private UIToggle _toggle;
	// Use this for initialization
	void Start () {
		_toggle = GetComponent<UIToggle>();
		_toggle.instantTween = false;
	}
	
	public void Switch()
	{
	}
}
