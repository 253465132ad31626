using UnityEngine;
using PathologicalGames;

/// <summary>
/// Resets the run: clears pooled objects, resets the ship and ground, and hides the game over
/// panel.
/// </summary>
public class RestartButton : Button {
	public GameObject[] elementsToDisable;
	public GameObject[] elementsToEnable;
	public GameObject groundRef;
	public GameOverElement gameOverElement;
	
	public override void OnClick () {
		//Enable all staging game objects
		foreach(GameObject go in elementsToEnable) {
			go.SetActive(true);
		}
		//despawn any and all spawned objects
		GameObject[] tagPools = GameObject.FindGameObjectsWithTag("Pool");
		if(tagPools != null) {
			foreach(GameObject go in tagPools) {
				PoolManager.Pools[go.GetComponent<SpawnPool>().poolName].DespawnAll(false);
			}
		}
		//reset ship
		GameManager.StarShip.Reset();
		GameManager.LevelManagerRef.goodAlertRef.ResetAll();
		//Respawn starting ground chunk
		PoolManager.Pools["Chunks"].Spawn(groundRef.transform, Vector3.zero, Quaternion.identity);
		//Disable all staging game objects
		if(elementsToDisable != null) {
			foreach(GameObject go in elementsToDisable) {
				go.SetActive(false);
			}
		}
		//Enable start menu
		if(gameOverElement != null) {
			gameOverElement.FullReset();
		}
		// Restores normal time in case game over had paused or slowed it.
		Time.timeScale = 1.0f;
		//Play sound
		GameManager.PlaySound("RestartGameOverButton", null, true, 1f);
		//Disable game over panel
		transform.parent.gameObject.SetActive(false);
	}
}
