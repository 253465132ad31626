/*
 * Spawns randomly picked ambient prefabs from the "Ambient" pool at this object's position, at
 * random intervals. Start turns each entry's rate into an inclusive range of tickets. After a
 * fixed 4.5 second delay, OnSpawned sets the first wait. Countdown then spawns forever and draws a
 * new wait between minTime and maxTime each time.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class GroundSpawner : MonoBehaviour 
{
	[System.Serializable]
	public class OBJECTS
	{
		public Transform prefab;
		public int rate;
		[HideInInspector]
		public int __lowRate = 0;
		[HideInInspector]
		public int __highRate = 0;
	}

	public OBJECTS[] objects;
	public int layerModifier = 0;
	
	private int _fullRate = 0;
	
	public float minTime = 2F;
	public float maxTime = 4F;
	private float _time = 0F;
	private float _elapsed = 0F;
	
	// Use this for initialization
	private void Start ()
	{
		if(objects == null)
		{
			this.enabled = false;
			return;
		}
		// Ranges follow one another: rates 3, 1, 2 give 1–3, 4–4 and 5–6, with _fullRate 6. A rate
		// of 0 gives a low above the high, so that entry is never picked.
		for(int i = 0; i < objects.Length; i++)
		{
			if(i == 0)
			{
				objects[i].__lowRate = 1;
			}
			else
			{
				objects[i].__lowRate = _fullRate + 1;
			}
			
			_fullRate += objects[i].rate;
			objects[i].__highRate = _fullRate;
		}
		
		StartCoroutine(InitialDelay());
	}
	
	IEnumerator InitialDelay()
	{
		yield return new WaitForSeconds(4.5F);
		OnSpawned();
	}
	
	private void OnSpawned()
	{
		_time = Random.Range(minTime, maxTime);
		// Subtracting up to maxTime staggers the first spawn. With minTime 2, maxTime 4, a first
		// draw of 3 and lilBit 3.5, _time becomes -0.5, so an object is created at once and a new
		// wait is drawn.
		float lilBit = Random.Range(0F, maxTime);
		_time = _time - lilBit;
		if(_time <= 0)
		{
			//create immediate object
			Create();
			_time = Random.Range(minTime, maxTime);
		}
		
		StartCoroutine(Countdown());
	}
	
	IEnumerator Countdown()
	{
		while(true)
		{
			yield return new WaitForSeconds(_time);
			Create();
			_time = Random.Range(minTime, maxTime);
		}
	}
	
	private void Create()
	{
		// The integer Random.Range excludes its upper bound, so pick runs from 1 to _fullRate and
		// falls inside exactly one ticket range.
		int pick = Random.Range(1, _fullRate + 1);
		
		Transform pickedObject = null;
		foreach(OBJECTS ob in objects)
		{
			if(pick >= ob.__lowRate && pick <= ob.__highRate)
			{
				pickedObject = ob.prefab;
				break;
			}
		}
		
		if(pickedObject != null)
		{
			Transform spawned = PoolManager.Pools["Ambient"].Spawn(pickedObject, transform.position, Quaternion.identity);
			// A nonzero layerModifier shifts every sprite's sorting order. GroundVehicle's
			// OnDespawned restores the orders it recorded in Awake.
			if(layerModifier != 0)
			{
				tk2dBaseSprite[] sprites = spawned.GetComponentsInChildren<tk2dBaseSprite>();
				if(sprites != null)
				{
					for(int i = 0; i < sprites.Length; i++)
					{
						sprites[i].SortingOrder += layerModifier;
					}
				}
			}
			
		}
	}
	
	private void OnDespawned()
	{
		// Stops the endless Countdown loop.
		StopAllCoroutines();
	}
}
