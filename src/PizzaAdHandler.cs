/*
 * Writes the shop name, tagline and pizza name when enabled, then builds one descriptive sentence
 * from the active topping ids in GameManager. It merges the regular and premium catalogs, walks
 * them in catalog order and sorts each matching entry into the ingredient list, the cheese, the
 * sauce or the crust. Ingredient order therefore follows the catalog, not the order of selection.
 * Which of ingredients, sauce and cheese are present then picks the sentence pattern.
 */
using UnityEngine;

public class PizzaAdHandler : MonoBehaviour {

public UILabel pizzeriaName;
public UILabel pizzeriaTagline;
public UILabel pizzaName;
public UILabel pizzaIngredients;

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable () {
        pizzeriaName.text = GameManager.ShopName;
        pizzeriaTagline.text = GameManager.ShopTagline;
        pizzaName.text = GameManager.PizzaName;

        string ingredientsText = string.Empty;
        // Sized for every active meat, veggie and questionable id plus the single extra; _count
        // tracks how many entries are actually filled.
        string[] ingredients = new string[GameManager.ActiveMeats.Length
            + GameManager.ActiveVeggies.Length
            + GameManager.ActiveQuestionables.Length + 1]; //+1 for extra

        string cheese = string.Empty;
        string sauce = string.Empty;
        string crust = string.Empty;

        int _count = 0;
        bool _hasIngreds = false; bool _hasCheese = false;
        bool _hasSauce = false;
        bool _isFirst = true;

        PizzaToppingAttributes.Topping[] _allToppings 
            = new PizzaToppingAttributes.Topping[GameManager.PizzaToppings.toppings.Length + GameManager.PremiumToppings.toppings.Length];
		foreach (PizzaToppingAttributes.Topping t in GameManager.PizzaToppings.toppings)
		{
			_allToppings[_count] = t;
			_count++;
		}
		foreach (PizzaToppingAttributes.Topping t in GameManager.PremiumToppings.toppings)
		{
			_allToppings[_count] = t;
			_count++;
		}
		// _count is reused from here as the number of ingredient names collected.
		_count = 0;

		foreach (PizzaToppingAttributes.Topping t in _allToppings)
		{
		    // The flag lets each catalog entry land in one category only, checked in this order:
		    // meats, veggies, questionables, extra, cheese, sauce, crust.
		    bool _addedFlag = false;

		    foreach (int _id in GameManager.ActiveMeats) {
		        // Ids of zero or below are skipped as empty selections.
		        if (_id > 0 && _id == t.toppingID) {
		            ingredients[_count] = t.toppingName;
		            _hasIngreds = true;
		            _addedFlag = true;
		            _count++;
		            break;
		        }
		    }
		    if (!_addedFlag) {
		        foreach (int _id in GameManager.ActiveVeggies) {
		            if (_id > 0 && _id == t.toppingID) {
		                ingredients[_count] = t.toppingName;
		                _hasIngreds = true;
		                _addedFlag = true;
		                _count++;
		                break;
		            }
		        }
		    }
		    if (!_addedFlag) {
		        foreach (int _id in GameManager.ActiveQuestionables) {
		            if (_id > 0 && _id == t.toppingID) {
		                ingredients[_count] = t.toppingName;
		                _hasIngreds = true;
		                _addedFlag = true;
		                _count++;
		                break;
		            }
		        }
		    }
		    if (!_addedFlag && GameManager.ActiveExtra > 0 && GameManager.ActiveExtra == t.toppingID) {
		        ingredients[_count] = t.toppingName;
		        _hasIngreds = true;
		        _addedFlag = true;
		        _count++;
		    }
            if (!_addedFlag && GameManager.ActiveCheese > 0 && GameManager.ActiveCheese == t.toppingID) {
                cheese = t.toppingName;
                _hasCheese = true;
                _addedFlag = true;
            }
		    if (!_addedFlag && GameManager.ActiveSauce > 0 && GameManager.ActiveSauce == t.toppingID) {
		        sauce = t.toppingName;
		        _hasSauce = true;
		        _addedFlag = true;
		    }
            // Unlike the other categories, the crust match has no positive-id check and sets no
            // flag.
            if(!_addedFlag && GameManager.ActiveCrust == t.toppingID) {
                crust = t.toppingName;
            }
		}

        //String order:
        //If no toppings, no sauce, just cheese - covered in cheese
        //If no toppings, just sauce - on sauce
        //If just toppings - on toppings
        //If all three - everything

        //null case
		if (!_hasIngreds && !_hasSauce &&!_hasCheese) {
            // No toppings, sauce or cheese: the crust name is repeated with a joke line.
            ingredientsText = string.Empty 
                + crust.FirstCharToUpper() + ". "
                + "Just " + crust.ToLower() + ". "
                + "Can we even still call this pizza?";
		}

        //Cheese
		else if (!_hasIngreds && !_hasSauce && _hasCheese) {
            ingredientsText = string.Empty
                + crust.FirstCharToUpper() + " covered in "
                + cheese.ToLower() + ". " 
                + "More cheesy bread than pizza.";
		}

        //Sauce
		else if (!_hasIngreds && _hasSauce && !_hasCheese) {
			ingredientsText = string.Empty
				+ sauce.FirstCharToUpper() + " on "
				+ crust.ToLower() + ". "
                + "For those who don't like to choose: choose nothing!";
		}

        //Cheese + Sauce
		else if (!_hasIngreds && _hasSauce && _hasCheese) {
			// This is the only pattern without a closing period, e.g. "Mozzarella over tomato on
			// thin crust".
			ingredientsText = string.Empty
				+ cheese.FirstCharToUpper() + " over "
				+ sauce.ToLower() + " on "
				+ crust.ToLower();
		}
		else {
			// Copies only the filled entries, dropping the unused tail of the oversized
			// ingredients array.
			string[] _actualIngreds = new string[_count];
			for (int i = 0; i < _actualIngreds.Length; i++) {
				_actualIngreds[i] = ingredients[i];
			}

			// Only the first non-empty name is capitalised; the rest are lowercased so they read
			// mid-sentence.
			for (int i = 0; i < _actualIngreds.Length; i++) {
				if (_actualIngreds[i] != null && _actualIngreds[i] != string.Empty) {
                    if (_isFirst) {
                        _actualIngreds[i] = _actualIngreds[i].FirstCharToUpper();
                        _isFirst = false;
                    }
                    else
                        _actualIngreds[i] = _actualIngreds[i].ToLower();
				}
			}

			// Cheese, when present, always becomes the last item in the list; a single ingredient
			// gives e.g. "Ham and mozzarella ".
			if (_actualIngreds.Length == 1) {
				if (_hasCheese) {
					ingredientsText = string.Empty + _actualIngreds[0] + " and "
						+ cheese.ToLower() + " ";
				}
				else {
					ingredientsText = string.Empty + _actualIngreds[0] + " ";
                }
			}
			else if (_actualIngreds.Length == 2) {
				if (_hasCheese) {
					ingredientsText = string.Empty + _actualIngreds[0] + ", " + _actualIngreds[1] + " and "
						+ cheese.ToLower() + " ";
				}
				else {
					ingredientsText = string.Empty + _actualIngreds[0] + " and " + _actualIngreds[1] + " ";
                }
			}
			else if(_actualIngreds.Length > 2) {
				ingredientsText = string.Empty;
				// Example with Ham, Olives, Peppers and cheese Mozzarella: "Ham, " then "olives, "
				// then "peppers and mozzarella ". Without cheese, the second-to-last joint is "
				// and " instead.
				for (int i = 0; i < _actualIngreds.Length; i ++) {
					if (i < _actualIngreds.Length - 2) {
						ingredientsText += _actualIngreds[i] + ", ";
					}
					else if(i == _actualIngreds.Length - 2) {
						if (_hasCheese)
							ingredientsText += _actualIngreds[i] + ", ";
						else {
							ingredientsText += _actualIngreds[i] + " and ";
                        }
					}
					else {
						if (_hasCheese)
							ingredientsText += _actualIngreds[i] + " and " + cheese.ToLower() + " ";
						else {
                            ingredientsText += _actualIngreds[i] + " ";
                        }
					}
				}
			}

            if (_hasSauce) {
                ingredientsText += "over " + sauce.ToLower() + " ";
            }

            // Every ingredient sentence ends with the crust, e.g. "...over tomato on our thin
            // crust".
            ingredientsText += "on our " +  crust.ToLower();
		}

		pizzaIngredients.text = ingredientsText;
	}
}
