/*
 * Debug button that turns listed objects on and others off when hit, and can hide itself.
 */
using UnityEngine;

public class QuickDebugActivator : MonoBehaviour {
	public GameObject [] objectsToEnable;
	public GameObject [] objectsToDisable;
	public bool onlyOnChunkLevel = false;
	public bool disableThis = true;
	// Use this for initialization
	void Start () {
		// With onlyOnChunkLevel set, the button hides itself at start unless the level manager
		// reports a debug chunk scene.
		if(onlyOnChunkLevel && !GameManager.LevelManagerRef.debugChunkScene)
			gameObject.SetActive(false);
	}
	
	public void ButtonHit() {
		if(objectsToEnable != null)
		foreach(GameObject go in objectsToEnable)
			go.SetActive(true);
		if(objectsToDisable != null)
		foreach(GameObject go in objectsToDisable)
			go.SetActive(false);
		if(disableThis)
			gameObject.SetActive(false);
	}
}
