/*
 * While enabled, spawns a randomly chosen prefab from particleToSpawn out of the "Particles" pool
 * near this object, at random intervals; OnEnable starts the loop and OnDisable stops it.
 */
using UnityEngine;
using System.Collections;
using System;
using PathologicalGames;

public class FakeParticleSystem : MonoBehaviour
{	
	public Transform[] particleToSpawn;
	public Vector2 spawnRate;
	public Vector2 jitter;
	
	
	
	private Vector3 pos;
	
	void OnEnable(){
		StartCoroutine(SpawnDelay());

	}

	IEnumerator SpawnDelay(){
		// Each wait is drawn anew between spawnRate.x and spawnRate.y seconds, so the intervals
		// vary.
		float _spawnRate = UnityEngine.Random.Range(spawnRate.x,spawnRate.y);
	
		while(true){
			yield return new WaitForSeconds(_spawnRate);
			pos = transform.position;
			// Offsets fall within plus or minus jitter on x and y, while z keeps the object's
			// depth.
			pos.x += UnityEngine.Random.Range(-jitter.x, jitter.x);
			pos.y += UnityEngine.Random.Range(-jitter.y, jitter.y);
			PoolManager.Pools["Particles"].Spawn(particleToSpawn[UnityEngine.Random.Range(0,particleToSpawn.Length)], pos, Quaternion.identity); 
			_spawnRate = UnityEngine.Random.Range(spawnRate.x,spawnRate.y);
		}
	}
	
	void OnDisable(){
		StopAllCoroutines();
	}
}
