/*
 * Once the ship's current heat rises above zero, swaps this element for the temperature readout by
 * showing tempText and hiding itself.
 */
using UnityEngine;

public class AbsZeroText : InterfaceElement
{
	public TemperatureText tempText;
	
	void Update ()
	{	
		if(GameManager.StarShip.CurrentHeat > 0)
		{
			tempText.gameObject.SetActive( true );
			this.gameObject.SetActive( false );
		}
	}
}
