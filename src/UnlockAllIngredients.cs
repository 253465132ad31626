/*
 * A toggle that unlocks every ingredient or resets them to default. Start treats all as unlocked
 * only when no IngredientUnlock entry is zero.
 */
using UnityEngine;

public class UnlockAllIngredients : MonoBehaviour 
{
	public UILabel label;
	
	private bool allUnlocked = true;
	
	// Use this for initialization
	void Start () 
	{
		foreach(int i in GameManager.IngredientUnlock)
		{
			if(i == 0)
			{
				allUnlocked = false;
				break;
			}
		}
		
		if(allUnlocked)
		{
			label.text = "Lock All \nIngredients";
		}
		else
		{
			label.text = "Unlock All \nIngredients";
		}
	}
	
	void OnClick () 
	{
		if(!allUnlocked)
		{
			// IDs are pre-incremented, so they run from 3001 to 3000 plus the array length, e.g.
			// 3001 to 3020 for 20 entries.
			int ingredientID = 3000;
			
			for(int i = 0; i < GameManager.IngredientUnlock.Length; i++)
			{
				ingredientID++;
				GameManager.SaveNewIngredient(ingredientID, false);
			}
			
			allUnlocked = true;
			label.text = "Lock All \nIngredients";
		}
		else
		{
			// Locking defers entirely to ResetIngredientsToDefault.
			GameManager.ResetIngredientsToDefault();
			allUnlocked = false;
			label.text = "Unlock All \nIngredients";
		}
		
	}
}
