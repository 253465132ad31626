/*
 * Endless background tiles: each tile spawns the next tile of prefabName from the "Ambient" pool
 * at its anchor, or despawns itself, when told to. On each spawn every SkyMid child gets a random
 * rotation. Tiles present at startup also record the anchor-to-ship height in GameManager.
 */
using UnityEngine;
using System.Collections;

public class QuickTiler : MonoBehaviour 
{
	public string prefabName;
	public Transform anchor;
	public GameObject removeTrigger;
	public GameObject createTrigger;

	private GameObject newTile;
	
	// Use this for initialization
	void Start () 
	{
		// Only tiles that exist when the scene starts, at time zero, record the distance.
		if(Time.time == 0f)
		{
			StartCoroutine(Delay());
		}
	}

	IEnumerator Delay()
	{
		// Waits one frame before reading positions.
		yield return 1;

		GameManager.AnchorDist = anchor.position.y - GameManager.StarShipHeight;;
	}

	void OnSpawned()
	{
		SkyMid [] mids = GetComponentsInChildren<SkyMid>();

		foreach(SkyMid m in mids)
		{
			m.RandomRotate();
		}
	}
	
	public void DestroyPrevTile()
	{
		PathologicalGames.PoolManager.Pools["Ambient"].Despawn(transform);
	}

	public void CreateTile()
	{
		PathologicalGames.PoolManager.Pools["Ambient"].Spawn(prefabName, anchor.position, Quaternion.identity);
	}
}
