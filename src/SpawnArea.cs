using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class SpawnArea : MonoBehaviour {
	private class VertZone {
		public float zoneStart = -1;
		public float zoneEnd = -1;
	};
	
	public float minDistBetweenEnemies = 50f;		// the minimum distance between any two spawned enemies
	public float minRotate = 115f;						// the minimum rotation for enemy ships
	public float maxRotate = 245f;						// the maximum rotation for enemy ships
	public string poolName = "Enemies";					// the name of the pool to spawn enemies from

	private const float zDepth = 1.95f;						// the depth at which to instantiate objects
	public GameObject[] enemyPrefabs;						// the enemy prefabs to choose from
	
	public int minEnemies;									// the total number of enemies to spawn with predetermined zones in play
	public int maxEnemies;
	public int numVertZones;								// the number of vertical zones to spawn within
	public int[] ignoredVertZones;							// a list of zones to ignore for this spawn area.
	public string replacementPoolName = "Helpers";			// the name of the pool from which to spawn a special replacement object
	public Transform areaTop;								// the y position at which to spawn
	public bool randRotate;									// whether or not to rotate the ship randomly

	public bool replaceOneSpawnAtRandom;					// should we replace one of the enemies with a special object? (could be helpers, powerups, etc)
	public Transform replacementSpawner;					// which spawner object should we use to replace one of the enemies?

	private VertZone[] vertZones;

	private List<Vector3> enemyTransformList = new List<Vector3>();

	private int _replacementGroup;
	
	#region BUILT_IN
	void Awake() {
		if ( numVertZones > 0 ) {
			// Only this zone gets replaceOne. If it is listed in ignoredVertZones, no replacement
			// spawns at all.
			_replacementGroup = Random.Range(0, numVertZones);
			vertZones = new VertZone[numVertZones];
			
			// build the zones out there.
			float vertZoneSize = (GameManager.RealBoundsTopRight.x - GameManager.RealBoundsOrigin.x) / numVertZones;
			for (int i = 0; i < numVertZones; i++ ) {
				vertZones[i] = new VertZone();
				if ( i == 0 ) {
					vertZones[i].zoneStart = GameManager.RealBoundsOrigin.x;
					vertZones[i].zoneEnd = GameManager.RealBoundsOrigin.x + vertZoneSize;
				} else {
					vertZones[i].zoneStart = vertZones[i-1].zoneEnd;
					vertZones[i].zoneEnd = vertZones[i].zoneStart + vertZoneSize;
					
					// Clamps float drift so the last zone never passes the right bound.
					if ( vertZones[i].zoneEnd > GameManager.RealBoundsTopRight.x ) {
						vertZones[i].zoneEnd = GameManager.RealBoundsTopRight.x;
					}
				}
			}
		}
	}
	
	void Start () {		
	}

	/// <summary>
	/// Pooled areas are reused. Clearing stops a pending spawn and drops old positions that would
	/// block new placements.
	/// </summary>
	void OnDespawned() {
		StopAllCoroutines();
		enemyTransformList.Clear();
	}

	public List<Vector3> EnemyTransformList {
		get {
			return enemyTransformList;
		}
	}
	#endregion
	
	#region PUBLIC_API
	/// <summary>
	/// Positions added here also count toward the spacing check for later spawns.
	/// </summary>
	public void AddToTransformList( Vector3 toAdd ) {
		enemyTransformList.Add(toAdd);
	}
	#endregion

	private void SpawnGroup(float minX, float maxX, bool replaceOne = false) {
		int amountToSpawn;
		if ( minEnemies == maxEnemies ) {
			amountToSpawn = maxEnemies;
		} else {
			// The integer Random.Range excludes its max, hence the +1. For example, a min of 2 and
			// a max of 4 yields 2, 3 or 4.
			amountToSpawn = Random.Range(minEnemies, maxEnemies+1);
		}
		
		if ( amountToSpawn > 0 ) {
		
			// The index is counted within this group, so at most one replacement per group.
			int replacementNum = Random.Range(0, amountToSpawn);
			for ( int i = 0; i < amountToSpawn; i++ ) {
				// keep checking until we find a suitable
				// location for our enemy.
				for ( int j = 0; j < 5; j++ ) {
					float x = Random.Range( minX, maxX );
					float y = Random.Range( transform.position.y, areaTop.position.y );
	
					bool goodLocation = true;
					Vector3 newPosition = new Vector3(x, y, zDepth);
					
					if ( enemyTransformList.Count > 0 ) {
						for ( int k = 0; k < enemyTransformList.Count; k++ ) {
							Vector3 diff = enemyTransformList[k] - newPosition;
							
							float dist = diff.sqrMagnitude;
							// Squared distances avoid a square root. The default of 50 compares
							// against 2500.
							if ( dist < minDistBetweenEnemies*minDistBetweenEnemies ) {
								goodLocation = false;
							}
						}
					}
					
					if ( goodLocation ) {
						enemyTransformList.Add(newPosition);
						
						int enemyIndex = Random.Range(0, enemyPrefabs.Length );

						Quaternion rotation = Quaternion.identity;
						if ( randRotate ) {
							// Rotation is only about the z axis, in degrees.
							float rot = Random.Range(minRotate, maxRotate);
							rotation.eulerAngles = new Vector3(0,0,rot);
						}
						
						// The replacement only happens if the spawn at replacementNum finds a spot
						// within its five tries. Otherwise this group gets no replacement.
						if ( i == replacementNum && (replaceOne && replaceOneSpawnAtRandom ) ) {
							PathologicalGames.PoolManager.Pools[replacementPoolName].Spawn(replacementSpawner, newPosition, rotation);
						} else {
							PathologicalGames.PoolManager.Pools[poolName].Spawn(enemyPrefabs[enemyIndex].transform, newPosition, rotation );
						}
						
						break;
					}
				}
			}
		}
	}
	
	public void SpawnAll() {
		StartCoroutine(SpawnAllDelay());
	}
	
	private IEnumerator SpawnAllDelay() {
		// wait one frame before spawning
		yield return 1;
		
		if ( numVertZones > 0 && vertZones != null ) {
			for ( int i = 0; i < numVertZones; i++ ) {
				bool replacementTime = false;
				if ( i == _replacementGroup ) {
					replacementTime = true;
				}
				
				bool good = true;
				if ( ignoredVertZones != null ) {
					foreach( int izone in ignoredVertZones ) {
						if ( izone == i ) {
							good = false;
						}
					}
				}
				
				if ( good ) {
					SpawnGroup(vertZones[i].zoneStart, vertZones[i].zoneEnd, replacementTime);
				}
			}
		} else {
			// With no zones, the whole width is one group and is always eligible for a
			// replacement.
			SpawnGroup(GameManager.RealBoundsOrigin.x, GameManager.RealBoundsTopRight.x, true);
		}
	}
}
