/*
 * Shows the starship's current heat in kelvin on a label each frame, rounded up, and swaps to the
 * absolute-zero text once heat reaches zero or below.
 */
using UnityEngine;

public class TemperatureText : InterfaceElement
{
	public float lowWarningCutoff = 300;

	private UILabel thisLabel;

	private int temp;

	private Animation clip;

	public AbsZeroText absZeroText;

	private Starship starShipRef;

	private bool started;

	public override void Start()
	{
		base.Start();
		thisLabel = transform.GetComponent<UILabel>();
		temp = Mathf.CeilToInt(GameManager.StarShip.startingHeat);
		clip = GetComponent<Animation>();
		thisLabel.text = temp.ToString() + " K";
	}

	private void Update()
	{
		// Registers itself with the starship only once, on the first Update.
		if (!started)
		{
			started = true;
			starShipRef = GameManager.StarShip;
			starShipRef.TempTextRef = this;
		}

		// Rounding up shows 299.2 as 300 K.
		temp = Mathf.CeilToInt(GameManager.StarShip.CurrentHeat);
		thisLabel.text = temp.ToString() + " K";

		if (GameManager.StarShip.CurrentHeat <= 0) 
		{ 
			absZeroText.gameObject.SetActive(true);
			gameObject.SetActive(false); 
		}
	}

	public void Hit()
	{
	}
}
