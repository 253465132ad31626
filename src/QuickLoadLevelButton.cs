/*
 * Loads the scene with build index levelNumToLoad when clicked.
 */
using UnityEngine;

public class QuickLoadLevelButton : MonoBehaviour {
	public int levelNumToLoad = 0;
	
	void OnClick()
	{
		Application.LoadLevel(levelNumToLoad);
	}
}
