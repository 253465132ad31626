/*
 * When the ship, or one of its direct children other than a weapon or its collision trigger,
 * enters, this waits one frame and then calls Create on every assigned spawner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class SpawnTrigger : BaseTrigger {	
	private SpawnerNew _mySpawner;
	/// <summary>
	/// This list is not cleared on despawn, so assignments persist when the object is reused.
	/// </summary>
	private List<SpawnerNew> spawners = new List<SpawnerNew>();
	
	private void OnTriggerEnter (Collider other) 
	{
		if (other.gameObject == GameManager.StarShipObject || (other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger"))
		{
			if (spawners.Count > 0)
				StartCoroutine(Delay());
		}
	}
	
	IEnumerator Delay()
	{
		yield return null;
		
		foreach (SpawnerNew s in spawners)
			s.Create();
	}
	
	public void Assign(SpawnerNew spawner)
	{
		spawners.Add(spawner);
	}
	
	void OnDespawned()
	{
		StopAllCoroutines();
	}
}
