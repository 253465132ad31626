/*
 * Fills this object's UI sprite with the cannon's charge while its down state is set, and empties
 * it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
public class PizzaChargeBar: MonoBehaviour{
	UISprite sprite;
	
	void Awake () {
		sprite = this.GetComponent<UISprite>();	
	}

	void Update(){
		if (GameManager.Cannon != null && GameManager.Cannon.DownState == true) {
			// Adds the charge to the energy already spent, over total energy: with energy 10,
			// CurrentEnergy 8 and charge 3, the fill is 0.5.
			sprite.fillAmount = (GameManager.Cannon.CurrentCharge + (GameManager.Cannon.energy - GameManager.Cannon.CurrentEnergy)) / GameManager.Cannon.energy;
		} else if (GameManager.Cannon != null)
		{
			// When no cannon exists, neither branch runs, so the last fill stays.
			sprite.fillAmount = 0;
		}
}
}
