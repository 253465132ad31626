/*
 * Moves a pooled object along its local up axis, switching speed at set distances and returning
 * itself to its pool by one of three rules. Update moves it and adds up its vertical world
 * movement; OnSpawned resets the counters and starts the DestroyCheck coroutine, which OnDespawned
 * stops, so a reused object never runs two checks at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SimpleVertMover : MonoBehaviour 
{
	[System.Serializable]
	public class SpeedChanges
	{
		public float distance;
		public float speed;
	}
	
	public enum DESTROYTYPE
	{
		onNormalOffset,
		onAboveScreen,
		onDistanceTravelled
	}
	
	public string poolName;
	public float startingSpeed;
	public SpeedChanges[] speedChanges;
	public DESTROYTYPE destroyType;
	public float distanceToDestroy;
	
	private float distanceTravelled;
	private float currentSpeed;
	private Vector3 prevLoc;
	private SpeedChanges nextSpeedChange;
	private float spriteHeight;
	private bool _stopped;
	
	void Start()
	{
		spriteHeight = GetComponent<tk2dBaseSprite>().GetBounds().size.y;
		
		// Objects present when play begins run the spawn setup here.
		if (Time.time == 0.0f)
			OnSpawned();
	}
	
	public void Stop()
	{
		// This halts movement only; the destroy check keeps running.
		_stopped = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_stopped)
			return;
		
		prevLoc = transform.position;
		transform.Translate(Vector3.up * currentSpeed * Time.deltaTime);
		distanceTravelled += (transform.position.y - prevLoc.y);
		
		// Entries are taken in array order, at most one per frame: with {10,5},{30,2} the speed
		// becomes 5 at distance 10 and 2 at distance 30.
		if (speedChanges != null && nextSpeedChange != null && distanceTravelled >= nextSpeedChange.distance ) 
		{
			currentSpeed = nextSpeedChange.speed;
			
			for (int i = 0; i < speedChanges.Length; i++)
			{
				if (nextSpeedChange == speedChanges[i])
				{
					if (i+1 < speedChanges.Length)
						nextSpeedChange = speedChanges[i+1];
					else
						nextSpeedChange = null;
					
					break;
				}
			}
		}
		
		if (destroyType == DESTROYTYPE.onDistanceTravelled && distanceTravelled >= distanceToDestroy)
			PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
	}
	
	private IEnumerator DestroyCheck()
	{
		while (true)
		{
			// The check runs about every sixth frame; distance-based despawning is handled in
			// Update instead.
			for(int i = 0; i < 5; i++)
			{
				yield return null;
			}
			
			switch(destroyType)
			{
			case DESTROYTYPE.onNormalOffset:
				if (GameManager.StarShipHeight - transform.position.y > GameManager.DestroyYOffset)
				{
					PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
				}
				break;
			case DESTROYTYPE.onAboveScreen:
				if (transform.position.y > GameManager.RealBoundsTopRight.y + spriteHeight)
					PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
				break;
			case DESTROYTYPE.onDistanceTravelled:
				break;
			}
			
			yield return null;
		}
	}
	
	void OnSpawned()
	{
		_stopped = false;
		distanceTravelled = 0.0f;
		currentSpeed = startingSpeed;
		prevLoc = transform.position;
		
		StartCoroutine(DestroyCheck());
		
		if (speedChanges != null && speedChanges.Length > 0)
			nextSpeedChange = speedChanges[0];
	}
	
	void OnDespawned()
	{
		StopAllCoroutines();
		distanceTravelled = 0.0f;
		nextSpeedChange = null;
	}
}
