/*
 * Shows one background sprite to match the loadout: the combined one when a starship ability is
 * active and shields exist, otherwise the fuel and shield backgrounds each on their own.
 */
using UnityEngine;

public class ShieldFuelBGPicker : MonoBehaviour 
{
	public UISprite fuelBG;
	public UISprite shieldBG;
	public UISprite bothBG;

	private void Start()
	{
		bool fuelStatus = false;
		bool shieldStatus = false;

		if (GameManager.ActiveStarshipAbility != 0) { fuelStatus = true; }
		if (GameManager.ShieldLevel > 0) { shieldStatus = true; }

		if (fuelStatus && shieldStatus) { bothBG.enabled = true; fuelBG.enabled = false; shieldBG.enabled = false; }
		else { fuelBG.enabled = fuelStatus; shieldBG.enabled = shieldStatus; }
	}

	private void OnEnable()
	{
		Start();
	}
}
