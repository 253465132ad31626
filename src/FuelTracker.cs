/*
 * Shows the starship's fuel as up to three 100-unit tank gauges plus an overflow gauge. Start
 * places the star and overflow markers for the current upgrade level and hides tanks above it.
 * LateUpdate compares the fuel with the last value it saw and refreshes on any change, playing the
 * tween on increases once the game time passes one second.
 */
using UnityEngine;

public class FuelTracker : MonoBehaviour 
{
	private const float _capacity = 100f;
	public UISprite smallTank, mediumTank, largeTank, leftoverTank;
	public Transform starObject, overflowObject;
	public float[] starPositions;
	public float[] overflowPositions;
	
	private UIPlayTween _tween;
	private float _storedFuel;
	
	void Start()
	{
		_tween = GetComponent<UIPlayTween>();
		_storedFuel = GameManager.StarShip.CurrentFuel;
		// Both position arrays are indexed by upgrade level, so they need an entry for each level
		// in use (0 to 2 in Refresh).
		starObject.localPosition = new Vector3(starPositions[GameManager.FuelUpgradeLevel], starObject.localPosition.y, starObject.localPosition.z);
		overflowObject.localPosition = new Vector3(overflowPositions[GameManager.FuelUpgradeLevel], overflowObject.localPosition.y, overflowObject.localPosition.z);
		// Level 2 keeps all three tanks, so it needs no case.
		switch(GameManager.FuelUpgradeLevel)
		{
			case 1:
				largeTank.gameObject.SetActive(false);
				break;
			case 0:
				largeTank.gameObject.SetActive(false);
				mediumTank.gameObject.SetActive(false);
				break;
		}
		Refresh();
	}

	void LateUpdate()
	{
        if(GameManager.StarShip == null)
            return;

		if(_storedFuel != GameManager.StarShip.CurrentFuel)
		{
			Refresh();
			if(_storedFuel < GameManager.StarShip.CurrentFuel && GameManager.TimeTime > 1f)
			{
				_tween.Play(true);
			}
			_storedFuel = GameManager.StarShip.CurrentFuel;
		}
	}
	
	/// <summary>
	/// Resets every gauge, then fills small, medium and large in turn at 100 each and puts any
	/// excess into leftover; at level 1 with 250 fuel, small and medium are full and leftover is
	/// 0.5, and at level 0 with 60 fuel small is 0.6.
	/// </summary>
	private void Refresh()
	{
		float storedFuel = GameManager.StarShip.CurrentFuel;
		leftoverTank.fillAmount = largeTank.fillAmount = mediumTank.fillAmount = 
		smallTank.fillAmount = 0f;
		switch(GameManager.FuelUpgradeLevel)
		{
			case 2:
				if(storedFuel > 300f)
				{
					smallTank.fillAmount = largeTank.fillAmount = mediumTank.fillAmount = 1f;
					leftoverTank.fillAmount = (storedFuel - 300f) / _capacity;	
				}	
				else if (storedFuel > 200f)
				{
					smallTank.fillAmount = mediumTank.fillAmount = 1f;
					largeTank.fillAmount = (storedFuel - 200f) / _capacity;	
				}
				else if (storedFuel > _capacity)
				{
					smallTank.fillAmount = 1f;
					mediumTank.fillAmount = (storedFuel - _capacity) / _capacity;	
				}		
				else
				{
					smallTank.fillAmount = storedFuel / _capacity;
				}
				break;	
			case 1:
				if(storedFuel > 200f)
				{
					smallTank.fillAmount = mediumTank.fillAmount = 1f;
					leftoverTank.fillAmount = (storedFuel - 200f) / _capacity;	
				}	
				else if (storedFuel > _capacity)
				{
					smallTank.fillAmount = 1f;
					mediumTank.fillAmount = (storedFuel - _capacity) / _capacity;	
				}		
				else
				{
					smallTank.fillAmount = storedFuel / _capacity;
				}
				break;	
			case 0:
				if(storedFuel > _capacity)
				{
					smallTank.fillAmount = 1f;
					leftoverTank.fillAmount = (storedFuel - _capacity) / _capacity;	
				}		
				else
				{
					smallTank.fillAmount = storedFuel / _capacity;
				}
				break;
		}
	}
}
