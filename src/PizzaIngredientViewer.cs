/*
 * Shows the name, description, bonus text and icon for a topping chosen by id. Awake registers the
 * instance in MenuManager so other code can reach it, and Start records the bonus label's color
 * and width, then hides every widget. ShowIngredientInfo searches the regular catalog, then the
 * premium one; an unknown id returns and leaves the display unchanged. A locked topping shows only
 * its name and the lock icon.
 */
using UnityEngine;

public class PizzaIngredientViewer : MonoBehaviour {

public UILabel nameLabel;
public UILabel descriptionLabel;
public UILabel bonusLabel;
public UISprite ingredientIconLarge;
public UISprite lockIconLarge;
public UISprite descriptionBG;

public NewPizzaBonusWriter writerRef;

Color _defaultBonusColor;
int _defaultWidth;

	void Awake() {
		MenuManager.pizzaIngredientViewer = this;
	}

	// Use this for initialization
	void Start () {
		// Saved so each bonus case can restore the default color, and so the width can be reset
		// before the label is measured again.
		_defaultBonusColor = bonusLabel.color;
		_defaultWidth = bonusLabel.width;
		
		nameLabel.enabled = false;
		descriptionLabel.enabled = false;
		bonusLabel.enabled = false;
		ingredientIconLarge.enabled = false;
		lockIconLarge.enabled = false;
		descriptionBG.enabled = false;
	}

	public void ShowIngredientInfo(int ingredientID, string spriteName, bool locked) {
		PizzaToppingAttributes.Topping topping = null;

		for (int i = 0; i < GameManager.PizzaToppings.toppings.Length; i++) {
			if (GameManager.PizzaToppings.toppings[i].toppingID == ingredientID) {
				topping = GameManager.PizzaToppings.toppings[i];
				break;
			}
		}

		if (topping == null) {
			for (int i = 0; i < GameManager.PremiumToppings.toppings.Length; i++) {
				if (GameManager.PremiumToppings.toppings[i].toppingID == ingredientID) {
					topping = GameManager.PremiumToppings.toppings[i];
					break;
				}
			}
		}

		if (topping == null) {
			return;
		}
		
		nameLabel.enabled = true;
		nameLabel.text = topping.toppingName;

		if (!locked) {
			descriptionLabel.enabled = true;
			bonusLabel.enabled = true;
			ingredientIconLarge.enabled = true;
			lockIconLarge.enabled = false;
			descriptionBG.enabled = true;
			
			descriptionLabel.text = topping.description;
			ingredientIconLarge.spriteName = spriteName;
			
			// Resets to the authored width before new text is set, so the shrink at the end
			// measures at full width instead of the previous topping's width.
			bonusLabel.width = _defaultWidth;
			// bonusAmount is a fraction turned into a percent, e.g. 0.15 gives "+15% EXTRA FUEL";
			// "G7" keeps up to seven significant digits. An unlisted bonusID keeps the previous
			// text and color.
			switch (topping.bonusID) {
			case 501:
				//Always default (NoBonus)
				bonusLabel.enabled = false;
                descriptionBG.enabled = false;
				break;
			
			case 502:
				//Fuel Capacity
				bonusLabel.text = "+" + (topping.bonusAmount * 100f).ToString("G7") + "% EXTRA FUEL";
				bonusLabel.color = _defaultBonusColor;
				descriptionBG.color = writerRef.colorFuel;
				break;
				
			case 503:
				//Delivery Bar Increase
				bonusLabel.text = "+" + (topping.bonusAmount * 100f).ToString("G7") + "% DELIVERY BAR CAPACITY";
				bonusLabel.color = _defaultBonusColor;
				descriptionBG.color = writerRef.colorFuel;
				break;
				
			case 504:
				//Reduce Acceleration
				bonusLabel.text = "BEGIN RUNS " + (topping.bonusAmount * 100f).ToString("G7") + "% SLOWER";
				bonusLabel.color = Color.white;
				descriptionBG.color = writerRef.colorSpeed;
				break;
				
			// This bonus is shown in seconds, so the amount is used without the percent scaling.
			case 505:
				//More Driver Protection
				bonusLabel.text = "+" + (topping.bonusAmount).ToString("G7") + "s. DAMAGE PROTECTION AFTER HITS";
				bonusLabel.color = _defaultBonusColor;
				descriptionBG.color = writerRef.colorProt;
				break;
				
			case 506:
				//Extra Cash
				bonusLabel.text = "+" + (topping.bonusAmount * 100f).ToString("G7") + "% DELIVERY CASH EARNED";
				bonusLabel.color = _defaultBonusColor;
				descriptionBG.color = writerRef.colorCash;
				break;

            case 507:
                //Big Tip
                bonusLabel.text = "+1 CHANCE OF A HUGE TIP FOR DELIVERY";
                bonusLabel.color = _defaultBonusColor;
                descriptionBG.color = writerRef.colorTip;
                break;
            }
			
            bonusLabel.width = Mathf.RoundToInt(bonusLabel.printedSize.x);
        }
		else {
			descriptionLabel.enabled = false;
			bonusLabel.enabled = false;
			ingredientIconLarge.enabled = false;
			lockIconLarge.enabled = true;
			descriptionBG.enabled = false;
		}
	}
}
