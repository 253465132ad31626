/*
 * Binds a toggle to the ship's screenClearingShield flag. Start shows the current flag, and Switch
 * writes later changes back and saves them with ES2.
 */
using UnityEngine;
using System.Collections;

public class ScreenClearingShieldCheckbox : MonoBehaviour 
{
	private UIToggle _toggle;
	private bool _initialized;

	// Use this for initialization
	void Start () 
	{
		_toggle = GetComponent<UIToggle>();
		_toggle.value = GameManager.StarShip.screenClearingShield;
		// Set only after the value is assigned, so a change event raised by that assignment does
		// not reach the save in Switch.
		_initialized = true;
		_toggle.instantTween = false;
	}

	IEnumerator InitValue()
	{
		yield return 1;
		_toggle.value = GameManager.StarShip.screenClearingShield;
		_initialized = true;
	}

	public void Switch()
	{
		if(_initialized)
		{
			GameManager.StarShip.screenClearingShield = _toggle.value;
			ES2.Save<bool>(_toggle.value, ExtensionsClass.ToFile("shieldClearScreen", GameManager.Gravy));
		}
	}
}
