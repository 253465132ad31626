/*
 * Manages a pooled level section. On spawn it fills its spawn areas and runs its spawners, then
 * records its top edge as the level's highest point. It also starts a coroutine that despawns the
 * chunk once the ship has climbed far enough past it. Spawn areas run in child order, and each
 * area receives the enemy positions of the area before it. Delivery chunks are removed through the
 * level manager rather than the Chunks pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;

public class Chunk : MonoBehaviour {
	public bool overrideDisappearTopPoint;
	public Transform overrideDisappearPosition;
	private float overrideY;

	private float defaultRate;
	private int _randCheckInterval;
	public StarglowArea starglowArea;
	
	private ChunkTop chunkTop;
	private float chunkTopY;

	public float addedVert;
	public bool isDelivery;
	
	private float heightOfChunk;
	
	private bool above;

	void Start() {
		// Integer Random.Range excludes 12, so each chunk waits 5 to 11 frames plus one trailing
		// frame between checks; this spreads the checks of many chunks across frames.
		_randCheckInterval = Random.Range(5, 12);

		PreRuntimePoolItem poolItem = GetComponent<PreRuntimePoolItem>();
		if (poolItem != null) {
			// A chunk placed in the scene that its pool item does not despawn at start runs the
			// spawn logic itself.
			if (!poolItem.despawnOnStart) {
				OnSpawned();
			}
		}
	}

	public void OverrideYTop() {
		chunkTopY = chunkTop.transform.position.y;
	}
	
	void OnSpawned() {
		chunkTop = GetComponentInChildren<ChunkTop>();
				
		SpawnArea[] spawnAreas = GetComponentsInChildren<SpawnArea>();
		if (spawnAreas != null) {
			for (int i = 0; i < spawnAreas.Length; i++) {
				if (i > 0) {
					if (spawnAreas[i - 1].EnemyTransformList.Count > 0) {
						foreach (Vector3 enemyPosition in spawnAreas[i - 1].EnemyTransformList) {
							spawnAreas[i].AddToTransformList(enemyPosition);
						}
					}
				}

				spawnAreas[i].SpawnAll();
			}
		}
		
		//all spawners should spawn onSpawned
		Spawner[] spawners = GetComponentsInChildren<Spawner>();
		if (spawners != null) {
			foreach(Spawner spawner in spawners) {
				spawner.Create();
			}
		}
			
		
		SpawnerBasic[] basicSpawners = GetComponentsInChildren<SpawnerBasic>();
		if (basicSpawners != null) {
			foreach(SpawnerBasic spawner in basicSpawners) {
				spawner.Create();
			}
		}
		
		SpawnerNew[] newSpawners = GetComponentsInChildren<SpawnerNew>();
		if (newSpawners != null) {
			foreach(SpawnerNew spawner in newSpawners) {
				if (!spawner.createOnTrigger) {
					spawner.Create();
				}
			}
		}
				
		// addedVert raises the recorded top, and the height is measured from the chunk's origin to
		// that top: a top of 1500 at origin 1000 gives 500.
		chunkTopY = chunkTop.transform.position.y + addedVert;
		heightOfChunk = chunkTopY - transform.position.y;
		
		GameManager.LevelManagerRef.TopChunkPoint = chunkTopY;
		
		if (overrideDisappearTopPoint) {
			overrideY = overrideDisappearPosition.position.y;
		}
		
		StartCoroutine(DistCheck());	
	}
	
	void OnDespawned() {
		StopAllCoroutines();
		above = false;
	}
	
	void Update() {
		if (!above) {
			if (starglowArea != null) {
				if (GameManager.StarShipPosition.y >= starglowArea.transform.position.y) {
					above = true;
				}
			}
		}
	}
	
	IEnumerator DistCheck() 
	{
	 	while (true) {
			for (int i = 0; i < _randCheckInterval; i++)
				yield return null;

			// The chunk is removed when the ship is more than DestroyYOffset above the chosen
			// line; for example, ship 2600, top 1500 and offset 1000 give 1100, so it despawns.
			if (GameManager.StarShipHeight - chunkTopY > GameManager.DestroyYOffset && !overrideDisappearTopPoint) {
				if (isDelivery)
					GameManager.LevelManagerRef.DestroyDelivery(false);
				else
					PoolManager.Pools["Chunks"].Despawn(transform);
			}
			else if (GameManager.StarShipHeight - overrideY > GameManager.DestroyYOffset && overrideDisappearTopPoint) {
				if (isDelivery)
					GameManager.LevelManagerRef.DestroyDelivery(false);
				else
					PoolManager.Pools["Chunks"].Despawn(transform);
			}
			
			yield return null;
		}
	}

	public void ForceDespawn() {
		if (this.gameObject.activeSelf) {
			if (isDelivery)
				GameManager.LevelManagerRef.DestroyDelivery(false);
			else
				PoolManager.Pools["Chunks"].Despawn(transform);
		}
	}

	
	public float HeightOfChunk {
		get {return heightOfChunk;}
	}


	public float ChunkTopY {
		get {return chunkTopY;}
	}
}
