/*
 * Shows one row of sprites for each shield the player's ship currently has. It polls
 * CurrentShields each LateUpdate, skips while StarShip is null and redraws only when the count
 * changes.
 */
using UnityEngine;

public class ShieldTracker : MonoBehaviour 
{
	[System.Serializable]
	public class ShieldElement
	{
		public UISprite[] sprites;
	}
	
	public ShieldElement[] shieldElements;
	int _storedShieldNum;

	void Start()
	{
		_storedShieldNum = GameManager.StarShip.CurrentShields;
		Refresh();
	}

	void LateUpdate()
	{
		if (GameManager.StarShip == null)
		{
			return;
		}
		if (_storedShieldNum != GameManager.StarShip.CurrentShields)
		{
			_storedShieldNum = GameManager.StarShip.CurrentShields;
			Refresh();
		}
	}

	void Refresh()
	{
		for (int i = 0; i < shieldElements.Length; ++i)
		{
			// Rows below the count are shown: 2 shields with 4 rows lights rows 0 and 1.
			if (i < _storedShieldNum && _storedShieldNum > 0)
			{
				for (int j = 0; j < shieldElements[i].sprites.Length; ++j)
				{
					shieldElements[i].sprites[j].enabled = true;
				}
			}
			else
			{
				for (int j = 0; j < shieldElements[i].sprites.Length; ++j)
				{
					shieldElements[i].sprites[j].enabled = false;
				}
			}
		}
	}
}
