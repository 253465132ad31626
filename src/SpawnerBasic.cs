/*
 * Spawns the assigned prefab into the named pool at this object's position and rotation, only when
 * both the prefab and the pool name are set.
 */
using UnityEngine;

public class SpawnerBasic : MonoBehaviour 
{
	public Transform prefabToSpawn;
	public string poolName;
	
	private tk2dSprite _sprite;
	
	public void Create()
	{
		if (prefabToSpawn != null && poolName != null)
			PathologicalGames.PoolManager.Pools[poolName].Spawn(prefabToSpawn, transform.position, transform.rotation);
	}
}
