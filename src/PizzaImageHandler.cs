/*
 * Shows the equipped pizza as a fixed set of sprites, each named "pizza_" plus an ingredient id.
 * Refresh rebuilds every slot from GameManager's active ids and runs once at Start.
 * ReceiveNewIngredient and DisableIngredient change a single slot from their arguments without
 * reading GameManager, so the sprites follow whichever was called last. An id of zero marks an
 * empty slot and hides its sprite.
 */
using UnityEngine;

public class PizzaImageHandler : MonoBehaviour {
	private const string prefix = "pizza_";

	public UISprite crustSprite;
	public UISprite cheeseSprite;
	public UISprite sauceSprite;
	public UISprite[] meatSprites = new UISprite[3];
	public UISprite[] veggieSprites = new UISprite[3];
	public UISprite[] questionableSprites = new UISprite[4];
	public UISprite[] extraSprites = new UISprite[1];

	void Start() {
		Refresh();
	}

	public void Refresh() {
		// The crust has no zero check, so it is always shown; an ActiveCrust of 0 still sets the
		// name "pizza_0".
		crustSprite.spriteName = prefix + GameManager.ActiveCrust; crustSprite.enabled = true;
		if(GameManager.ActiveSauce != 0) {
			sauceSprite.spriteName = prefix + GameManager.ActiveSauce; sauceSprite.enabled = true;
		} else {
			sauceSprite.enabled = false;
		}
		if(GameManager.ActiveCheese != 0) {
			cheeseSprite.spriteName = prefix + GameManager.ActiveCheese; cheeseSprite.enabled = true;
		} else {
			cheeseSprite.enabled = false;
		}
		if(GameManager.ActiveExtra != 0) {
			extraSprites[0].spriteName = prefix + GameManager.ActiveExtra; extraSprites[0].enabled = true;
		} else {
			extraSprites[0].enabled = false;
		}
		// These loops run over GameManager's array lengths, not the sprite arrays, so each sprite
		// array needs at least as many entries as its GameManager counterpart or the index throws;
		// for example, ActiveMeats of length 3 needs all three meatSprites.
		for(int i = 0; i < GameManager.ActiveMeats.Length; i++) {
			if(GameManager.ActiveMeats[i] != 0) {
				meatSprites[i].spriteName = prefix + GameManager.ActiveMeats[i]; meatSprites[i].enabled = true;
			} else {
				meatSprites[i].enabled = false;
			}
		}
		for(int i = 0; i < GameManager.ActiveVeggies.Length; i++) {
			if(GameManager.ActiveVeggies[i] != 0) {
				veggieSprites[i].spriteName = prefix + GameManager.ActiveVeggies[i]; veggieSprites[i].enabled = true;
			} else {
				veggieSprites[i].enabled = false;
			}
		}
		for(int i = 0; i < GameManager.ActiveQuestionables.Length; i++) {
			if(GameManager.ActiveQuestionables[i] != 0) {
				questionableSprites[i].spriteName = prefix + GameManager.ActiveQuestionables[i]; questionableSprites[i].enabled = true;
			} else {
				questionableSprites[i].enabled = false;
			}
		}
	}

	void Update() {
	}

	/// <summary>
	/// position is used only for meat, veggie, questionable and extra; crust, cheese and sauce
	/// ignore it. Example: (meat, 12, 2) names meatSprites[2] "pizza_12" and enables it.
	/// </summary>
	public void ReceiveNewIngredient(IngredientSelection.TYPE type, int id, int position = 0) {
		switch(type) {
			case IngredientSelection.TYPE.crust:
				crustSprite.spriteName = prefix + id; crustSprite.enabled = true;
				break;
			case IngredientSelection.TYPE.cheese:
				cheeseSprite.spriteName = prefix + id; cheeseSprite.enabled = true;
				break;
			case IngredientSelection.TYPE.sauce:
				sauceSprite.spriteName = prefix + id; sauceSprite.enabled = true;
				break;
			case IngredientSelection.TYPE.meat:
				meatSprites[position].spriteName = prefix + id; meatSprites[position].enabled = true;
				break;
			case IngredientSelection.TYPE.veggie:
				veggieSprites[position].spriteName = prefix + id; veggieSprites[position].enabled = true;
				break;
			case IngredientSelection.TYPE.questionable:
				questionableSprites[position].spriteName = prefix + id; questionableSprites[position].enabled = true;
				break;
			case IngredientSelection.TYPE.extra:
				extraSprites[position].spriteName = prefix + id; extraSprites[position].enabled = true;
				break;
		}
	}

	/// <summary>
	/// id is never read, because only type and position pick the sprite. There is no crust case, so
	/// passing the crust type changes nothing.
	/// </summary>
	public void DisableIngredient(IngredientSelection.TYPE type, int id, int position = 0) {
		switch(type) {
			case IngredientSelection.TYPE.cheese:
				cheeseSprite.enabled = false;
				break;
			case IngredientSelection.TYPE.sauce:
				sauceSprite.enabled = false;
				break;
			case IngredientSelection.TYPE.meat:
				meatSprites[position].enabled = false;
				break;
			case IngredientSelection.TYPE.veggie:
				veggieSprites[position].enabled = false;
				break;
			case IngredientSelection.TYPE.questionable:
				questionableSprites[position].enabled = false;
				break;
			case IngredientSelection.TYPE.extra:
				extraSprites[position].enabled = false;
				break;
		}
	}
}
