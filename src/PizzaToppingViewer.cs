/*
 * Draws the equipped pizza from layered 2D sprites and passes the topping list to an ad for its
 * labels. RefreshUnlockStatus snapshots GameManager's active ids into _equippedToppings (crust,
 * sauce, cheese, meats, veggies, questionables, extra). It then redraws at once through
 * RefreshImage, or, when the pizza changed, plays a beam animation that calls RefreshImage on its
 * second frame. RefreshImage loads sprites from Resources by id, or, when shareView is set, copies
 * every layer from pizzaViewRef. RefreshLabels maps each id back to a Topping entry and hands the
 * list to the first active PizzaAd.
 */
using UnityEngine;
using System.Collections;

public class PizzaToppingViewer : MonoBehaviour {
	[System.Serializable]
	public class Topping {
		public string name;
		public int id;
		public int layerOrder;
		public UI2DSprite megaSprite;
		public UI2DSprite megaSpriteSub;

	}

	[System.Serializable]
	public class Anims {
		public UISprite[] sprites;
	}

	/// <summary>
	/// When true, the viewer mirrors pizzaViewRef's layers instead of loading its own sprites,
	/// refreshes on OnEnable and rebuilds the ad labels.
	/// </summary>
	public bool shareView = false;

	public Topping[] crusts;
	public Topping[] sauces;
	public Topping[] cheeses;
	public Topping[] twoDToppings;
	public Topping[] threeDToppings;
	public Topping[] megas;
	public int[] namePriorityOrder;

	public UI2DSprite crustLayer;
	public UI2DSprite sauceLayer;
	public UI2DSprite cheeseLayer;
	public UI2DSprite[] twoDLayers;
	public UI2DSprite[] threeDLayers;
	public UI2DSprite[] allMegaLayers;

	public GameObject[] animLayers;
	public Anims[] animFrames;

	public PizzaAd[] listOfAds;

	/// <summary>
	/// Rebuilt by every RefreshUnlockStatus call; index 0 always holds the crust id.
	/// </summary>
	private int[] _equippedToppings;
	/// <summary>
	/// The previous list, compared against the new one to decide whether the beam plays.
	/// </summary>
	private int[] _savedToppings;
	/// <summary>
	/// The last toppingNum passed in, and -1 until then; AssignTo2D always draws this id on
	/// twoDLayers[0].
	/// </summary>
	private int _newestTopping = -1;

	public UIPanel panelRef;

	public PizzaReferencer pizzaViewRef;

	void Start() {
		RefreshUnlockStatus(false, false, -1);
	}

	/// <summary>
	/// Returns true when the layer needs a new sprite. It compares the last four characters of the
	/// current sprite's name with the id: a sprite named "Topping2d_1234" matches id 1234 and is
	/// kept. An id without exactly four digits never matches, so it is reloaded every time.
	/// </summary>
	bool CheckAssignNew(UI2DSprite sprite, int id) {
		if(sprite.sprite2D == null) {
			return true;
		}
		string spstring = sprite.sprite2D.name;
		if(spstring.Substring(spstring.Length - 4, 4) == id.ToString()) {
			//no change
			return false;
		}
		return true;
	}

	/// <summary>
	/// Every layer except the crust is hidden first, and then only layers for ids in
	/// _equippedToppings are re-enabled, so nothing from the previous pizza stays visible.
	/// </summary>
	public void RefreshImage() {
		//Disable all layers
		sauceLayer.enabled = false;
		cheeseLayer.enabled = false;
		foreach(UI2DSprite sprite in twoDLayers) {
			sprite.enabled = false;
		}
		foreach(UI2DSprite sprite in threeDLayers) {
			sprite.enabled = false;
		}
		foreach(UI2DSprite megasprite in allMegaLayers) {
			megasprite.enabled = false;
		}
		//assign each layer to existing scene objects
		if(shareView) {
			//Check for megapizza
			for(int i = _equippedToppings.Length - 1; i > -1; i--) {
				if(GameManager.ActiveExtra == _equippedToppings[i]) {
					//display correct megapizza mask
					foreach(Topping top in megas) {
						if(_equippedToppings[i] == top.id) {
							top.megaSprite.enabled = true;
							if(top.megaSpriteSub != null) {
								top.megaSpriteSub.enabled = true;
							}
							break;
						}
					}
				}
			}
			// The shared view copies sprite and enabled state from pizzaViewRef layer by layer.
			// The 3D layers also copy depth, because the source set it from layerOrder.
			crustLayer.sprite2D = pizzaViewRef.crustRef.sprite2D;
			// Sauce 3036 uses its Topping's megaSprite in place of a sauce sprite, but
			// sauceLayer.enabled is still copied from the source afterwards.
			if(GameManager.ActiveSauce == 3036) {
				//megapizza image
				foreach(Topping top in sauces) {
					if(top.id == 3036) {
						top.megaSprite.enabled = true;
					}
				}
			} else {
				sauceLayer.sprite2D = pizzaViewRef.sauceRef.sprite2D;
			}
			sauceLayer.enabled = pizzaViewRef.sauceRef.enabled;
			cheeseLayer.sprite2D = pizzaViewRef.cheeseRef.sprite2D;
			cheeseLayer.enabled = pizzaViewRef.cheeseRef.enabled;
			for(int i = 0; i < twoDLayers.Length; i++) {
				twoDLayers[i].enabled = pizzaViewRef.twoDRef[i].enabled;
				twoDLayers[i].sprite2D = pizzaViewRef.twoDRef[i].sprite2D;
			}
			for(int i = 0; i < threeDLayers.Length; i++) {
				threeDLayers[i].enabled = pizzaViewRef.threeDRef[i].enabled;
				threeDLayers[i].sprite2D = pizzaViewRef.threeDRef[i].sprite2D;
				threeDLayers[i].depth = pizzaViewRef.threeDRef[i].depth;
			}
		} else {
			// Walking from the last id down to index 0 lets later toppings claim the first free 2D
			// and 3D layers; the crust at index 0 comes last.
			for(int i = _equippedToppings.Length - 1; i > -1; i--) {
				if(i == 0) {
					//crust
					if(CheckAssignNew(crustLayer, _equippedToppings[0])) {
						crustLayer.sprite2D = Resources.Load("PizzaToppings/Crust_" + _equippedToppings[0], typeof(Sprite)) as Sprite;
					}
				} else if(GameManager.ActiveSauce == _equippedToppings[i]) {
					if(GameManager.ActiveSauce == 3036) {
						//megapizza image
						foreach(Topping top in sauces) {
							if(top.id == 3036) {
								top.megaSprite.enabled = true;
							}
						}
					} else {
						//sauce
						sauceLayer.enabled = true;
						//check for already correct sprite
						if(CheckAssignNew(sauceLayer, _equippedToppings[i])) {
							sauceLayer.sprite2D = Resources.Load("PizzaToppings/Sauce_" + _equippedToppings[i], typeof(Sprite)) as Sprite;
						}
					}
				} else if(GameManager.ActiveCheese == _equippedToppings[i]) {
					//cheese
					cheeseLayer.enabled = true;
					//check for already correct sprite
					if(CheckAssignNew(cheeseLayer, _equippedToppings[i])) {
						cheeseLayer.sprite2D = Resources.Load("PizzaToppings/Cheese_" + _equippedToppings[i], typeof(Sprite)) as Sprite;
					}
				} else if(GameManager.ActiveExtra == _equippedToppings[i]) {
					//display correct megapizza mask
					foreach(Topping top in megas) {
						if(_equippedToppings[i] == top.id) {
							top.megaSprite.enabled = true;
							if(top.megaSpriteSub != null) {
								top.megaSpriteSub.enabled = true;
							}
							break;
						}
					}
				} else {
					//other, find correct layer
					bool found = false;
					foreach(Topping top in twoDToppings) {
						if(top.id == _equippedToppings[i]) {
							AssignTo2D(_equippedToppings[i]);
							found = true;
							break;
						}
					}
					if(!found) {
						foreach(Topping top in threeDToppings) {
							if(top.id == _equippedToppings[i]) {
								AssignTo3D(_equippedToppings[i], top.layerOrder);
								break;
							}
						}
					}
				}
			}
		}
		// Frees sprites that Resources.Load replaced, but only once MenuManager reports that
		// loading has finished.
		if(MenuManager.hasFullyLoaded) {
			Resources.UnloadUnusedAssets();
		}
	}

	void OnEnable() {
		if(shareView) {
			RefreshUnlockStatus(false);
		}
	}

	/// <summary>
	/// Two passes over GameManager use the same order. The first counts every id above zero, plus
	/// the crust, to size the array, and the second fills it. Example: crust 1001, sauce 2001, no
	/// cheese, meats {3001,0,0} and the rest empty give total 3 and [1001, 2001, 3001].
	/// </summary>
	public void RefreshUnlockStatus(bool toppingChange, bool newDelay = false, int toppingNum = -1) {
		if(toppingNum > -1) {
			_newestTopping = toppingNum;
		}
		//count total toppings
		int total = 1;
		if(GameManager.ActiveSauce > 0) {
			total++;
		}
		if(GameManager.ActiveCheese > 0) {
			total++;
		}
		foreach(int number in GameManager.ActiveMeats) {
			if(number > 0) {
				total++;
			}
		}
		foreach(int number in GameManager.ActiveVeggies) {
			if(number > 0) {
				total++;
			}
		}
		foreach(int number in GameManager.ActiveQuestionables) {
			if(number > 0) {
				total++;
			}
		}
		if(GameManager.ActiveExtra > 0) {
			total++;
		}
		_equippedToppings = new int[total];
		//save their ids
		_equippedToppings[0] = GameManager.ActiveCrust;
		total = 1;
		if(GameManager.ActiveSauce > 0) {
			_equippedToppings[total] = GameManager.ActiveSauce;
			total++;
		}
		if(GameManager.ActiveCheese > 0) {
			_equippedToppings[total] = GameManager.ActiveCheese;
			total++;
		}
		foreach(int number in GameManager.ActiveMeats) {
			if(number > 0) {
				_equippedToppings[total] = number;
				total++;
			}
		}
		foreach(int number in GameManager.ActiveVeggies) {
			if(number > 0) {
				_equippedToppings[total] = number;
				total++;
			}
		}
		foreach(int number in GameManager.ActiveQuestionables) {
			if(number > 0) {
				_equippedToppings[total] = number;
				total++;
			}
		}
		if(GameManager.ActiveExtra > 0) {
			// Extra is always the final slot, so total is not advanced.
			_equippedToppings[total] = GameManager.ActiveExtra;
		}
		//check for changes
		if(toppingChange) {
			// unchanged is true when every id matches; an unchanged pizza skips the animation
			// entirely.
			if(_savedToppings != null && _equippedToppings.Length == _savedToppings.Length) {
				bool unchanged = true;
				for(int i = 0; i < _equippedToppings.Length; i++) {
					if(_equippedToppings[i] != _savedToppings[i]) {
						//different
						unchanged = false;
						break;
					}
				}
				if(unchanged) {//they are the same
					// Even when nothing changed, the new array becomes the saved one; the image is
					// not redrawn and labels are not refreshed.
					_savedToppings = _equippedToppings;
					return;
				}
			}
			_savedToppings = _equippedToppings;
			// Hides every beam frame and stops all coroutines before starting again. A change that
			// arrives mid-animation, or during a pending AnimateDelay, restarts the beam from
			// frame 0 rather than running two at once.
			foreach(Anims anim in animFrames) {
				foreach(UISprite sp in anim.sprites) {
					if(sp.enabled) {
						sp.enabled = false;
					}
				}
			}
			StopAllCoroutines();
			if(newDelay) {
				StartCoroutine(AnimateDelay());
			} else {
				StartCoroutine(AnimateBeam());
			}
		} else {
			_savedToppings = _equippedToppings;
			RefreshImage();
		}
		// Reached on every path except the unchanged return. In the animated case the labels
		// update at once, before the redraw on frame 1.
		if(shareView) {
			RefreshLabels();
		}
	}

	IEnumerator AnimateDelay() {
		yield return new WaitForSeconds(0.8f);
		StartCoroutine(AnimateBeam());
	}

	/// <summary>
	/// Frames step every 0.1 s. Each frame's sprites are shown and the previous frame's are hidden,
	/// and the pizza is redrawn on frame 1 so the swap happens under the beam. panelRef.Refresh
	/// makes the panel take up each frame's sprite changes, and the last frame is hidden after the
	/// loop.
	/// </summary>
	IEnumerator AnimateBeam() {
	int frame = 0;
		GameManager.PlaySound("PizzaLaser", null, true, 1f);
		while(frame < animFrames.Length) {
			foreach(UISprite sp in animFrames[frame].sprites) {
				sp.enabled = true;
			}
			if(frame > 0) {
				foreach(UISprite sp in animFrames[frame - 1].sprites) {
					sp.enabled = false;
				}
			}
			if(frame == 1) {
				RefreshImage();
			}
			panelRef.Refresh();
			frame++;
			yield return new WaitForSeconds(0.1f);
		}
		foreach(UISprite sp in animFrames[animFrames.Length - 1].sprites) {
			sp.enabled = false;
		}
	}

	/// <summary>
	/// Uses the first disabled 2D layer. For the newest topping, that free layer takes over layer
	/// 0's sprite and layer 0 loads the new id, so the newest topping always sits on layer 0. When
	/// layer 0 itself is free, it is the layer found and is simply enabled.
	/// </summary>
	void AssignTo2D(int id) {
		foreach(UI2DSprite twoD in twoDLayers) {
			if(!twoD.enabled) {
				if(_newestTopping > 0 && id == _newestTopping) {
					if(twoDLayers[0].enabled) {
						twoD.enabled = true;
						if(CheckAssignNew(twoD, id)) {
							twoD.sprite2D = twoDLayers[0].sprite2D;
						}
					} else {
						twoDLayers[0].enabled = true;
					}
					if(CheckAssignNew(twoDLayers[0], id)) {
						twoDLayers[0].sprite2D = Resources.Load("PizzaToppings/Topping2d_" + id, typeof(Sprite)) as Sprite;
					}
					 
				} else {
					twoD.enabled = true;
					if(CheckAssignNew(twoD, id)) {
						twoD.sprite2D = Resources.Load("PizzaToppings/Topping2d_" + id, typeof(Sprite)) as Sprite;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Depth is 99 minus layerOrder: order 5 gives depth 94, so a higher layerOrder gives a smaller
	/// depth.
	/// </summary>
	void AssignTo3D(int id, int order) {
		foreach(UI2DSprite threeD in threeDLayers) {
			if(!threeD.enabled) {
				threeD.enabled = true;
				if(CheckAssignNew(threeD, id)) {
					threeD.sprite2D = Resources.Load("PizzaToppings/Topping3d_" + id, typeof(Sprite)) as Sprite;
				}
				threeD.depth = 99 - order;
				break;
			}
		}
	}

	/// <summary>
	/// Looks up each id in crusts, cheeses, sauces, 2D, 3D and megas, and the first match wins. An
	/// id that is already listed is skipped, so a duplicate id leaves null at its index, as does an
	/// id found in no list. Only the first active ad receives the list.
	/// </summary>
	void RefreshLabels() {
		Topping[] currentToppingList = new Topping[_equippedToppings.Length];
		for(int i = 0; i < _equippedToppings.Length; i++) {
			bool found = false;
			foreach(Topping top in crusts) {
				if(_equippedToppings[i] == top.id) {
					bool alreadyListed = false;
					foreach(Topping compare in currentToppingList) {
						if(compare != null && compare.id == top.id) {
							alreadyListed = true;
							break;
						}
					}
					if(!alreadyListed) {
						currentToppingList[i] = top;
						found = true;
						break;
					}
				}
			}
			if(!found) {
				foreach(Topping top in cheeses) {
					if(_equippedToppings[i] == top.id) {
						bool alreadyListed = false;
						foreach(Topping compare in currentToppingList) {
							if(compare != null && compare.id == top.id) {
								alreadyListed = true;
								break;
							}
						}
						if(!alreadyListed) {
							currentToppingList[i] = top;
							found = true;
							break;
						}
					}
				}
			}
			if(!found) {
				foreach(Topping top in sauces) {
					if(_equippedToppings[i] == top.id) {
						bool alreadyListed = false;
						foreach(Topping compare in currentToppingList) {
							if(compare != null && compare.id == top.id) {
								alreadyListed = true;
								break;
							}
						}
						if(!alreadyListed) {
							currentToppingList[i] = top;
							found = true;
							break;
						}
					}
				}
			}
			if(!found) {
				foreach(Topping top in twoDToppings) {
					if(_equippedToppings[i] == top.id) {
						bool alreadyListed = false;
						foreach(Topping compare in currentToppingList) {
							if(compare != null && compare.id == top.id) {
								alreadyListed = true;
								break;
							}
						}
						if(!alreadyListed) {
							currentToppingList[i] = top;
							found = true;
							break;
						}
					}
				}
			}
			if(!found) {
				foreach(Topping top in threeDToppings) {
					if(_equippedToppings[i] == top.id) {
						bool alreadyListed = false;
						foreach(Topping compare in currentToppingList) {
							if(compare != null && compare.id == top.id) {
								alreadyListed = true;
								break;
							}
						}
						if(!alreadyListed) {
							currentToppingList[i] = top;
							found = true;
							break;
						}
					}
				}
			}
			if(!found) {
				foreach(Topping top in megas) {
					if(_equippedToppings[i] == top.id) {
						bool alreadyListed = false;
						foreach(Topping compare in currentToppingList) {
							if(compare != null && compare.id == top.id) {
								alreadyListed = true;
								break;
							}
						}
						if(!alreadyListed) {
							currentToppingList[i] = top;
							break;
						}
					}
				}
			}
		}
		//label localization
		foreach(PizzaAd ad in listOfAds) {
			if(ad.gameObject.activeSelf) {
				ad.RefreshView(namePriorityOrder, currentToppingList, this);
				return;
			}
		}
	}
}
