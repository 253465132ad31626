/*
 * Fills the attached label with the names of unlocked toppings by matching each positive id in the
 * unlock list against the ids in the topping table.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListOfUnlocks : MonoBehaviour {
	private UILabel label;
	string fullList;
	List<string> activeUnlocks = new List<string>();
	
	// Use this for initialization
	void Start () {
		label = GetComponent<UILabel>();
		Refresh();
	}
	
	public void Refresh() {
		activeUnlocks.Clear();
		
		// Who's active?
		foreach (int id in GameManager.IngredientUnlock)
		{
			// Ids of zero or below are skipped, and a match ends the inner search, so each id adds
			// at most one name.
			if (id > 0) 
			{
				foreach (PizzaToppingAttributes.Topping topping in GameManager.PizzaToppings.toppings) {
					if (id == topping.toppingID) {
						activeUnlocks.Add (topping.toppingName);
						break;
					}
				}
			}
		}
		
		// Set the label.
		if(activeUnlocks.Count > 0) {
			fullList = string.Empty;
			foreach (string entry in activeUnlocks)
			{
				fullList += entry;
				// Every name is followed by a comma and a space, the last one included.
				fullList += ", ";
			}
		}
		else
			fullList = "NO UNLOCKS FOUND";
		
		label.text = fullList;
	}
}
