/*
 * A pooled fuel pickup. StartActions runs on each spawn, or one frame after scene start, and picks
 * a random start speed, drift speed and direction; Drift then eases the speed from the start value
 * to the drift value over decelerateTime. The pickup homes in with growing speed once the starship
 * comes within range. That range is attractorRange when GameManager.AttractorRange is positive,
 * and defaultAttractorRange otherwise. Touching the ship grants fuel and despawns the pickup, and
 * distCheck despawns it once the ship has climbed too far above it.
 */
using UnityEngine;
using System.Collections;

public class LeftoverHeat : HelperObject
{
	#region Public Variables
	public float fuelToImpart = 15.0f;
	public float defaultAttractorRange = 30.0f;
	
	public float accelRate = 100.0f;
	public float minDriftSpeed = 1.0f;
	public float maxDriftSpeed = 10.0f;
	public float minInitialSpeed = 40.0f;
	public float maxInitialSpeed = 80.0f;
	public float decelerateTime = 1.5f;
	
	public bool starshipHasAttractor = false;
	public float attractorRange = 0.0f;
	#endregion
	
	#region Private Variables
	private bool _attracted = false;
	#endregion
	
	#region Non-Editor Variables
	private float _realMoveSpeed = 0.0f;
	private float _driftSpeed;
	private float _initialSpeed;
	private float _currentDeceleration;
	private Vector3 randDriftDir;
	#endregion
	
	
	void Start ()
	{
		// Only objects present when play starts take this path; spawned copies start through
		// OnSpawned.
		if(Time.time == 0)
		{
			StartCoroutine(DebugDelay());
		}
	}
	
	void OnBecameVisible()
	{
		if(!GameManager.HasCheckedScrap)
		{
			GameManager.TutorialManagerRef.CheckTutorialState(6004);
		}
	}
	
	private IEnumerator DebugDelay()
	{
		yield return null;
		StartActions();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// With an attractor, only attractorRange is checked, not defaultAttractorRange. Squared
		// distances avoid a square root; for example, attractorRange 40 attracts below 1600
		// squared units.
		if(starshipHasAttractor && !_attracted)
		{
			Drift();
			
			Vector3 posDiff = GameManager.StarShipPosition - transform.position;
			float posDiffSqrMagnitude = posDiff.sqrMagnitude;
			if(posDiffSqrMagnitude < attractorRange * attractorRange)
			{
				_attracted = true;
			}
		}
		else if(_attracted)
		{
			// Speed grows by accelRate each second, so 100 adds 50 per half second to whatever
			// drift speed it had. MoveTowards never overshoots the ship.
			_realMoveSpeed += accelRate * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position, GameManager.StarShipPosition, _realMoveSpeed * Time.deltaTime);
			GameManager.StarShip.attracting = true;
		}
		else
		{
			Drift();
			
			Vector3 posDiff = GameManager.StarShipPosition - transform.position;
			float posDiffSqrMagnitude = posDiff.sqrMagnitude;
			if(posDiffSqrMagnitude < defaultAttractorRange * defaultAttractorRange)
			{
				_attracted = true;
			}
		}
	}
	
	private void Drift()
	{
		if(_currentDeceleration < decelerateTime)
		{
			_currentDeceleration += Time.deltaTime;
			// SmoothStep clamps the fraction, so the last step lands exactly on _driftSpeed.
			// Example: start 60 and drift 5 give 32.5 halfway through, and the speed stays fixed
			// after the last step.
			_realMoveSpeed = Mathf.SmoothStep(_initialSpeed, _driftSpeed, _currentDeceleration / decelerateTime);
		}
		
		transform.Translate(randDriftDir * _realMoveSpeed * Time.deltaTime);
	}
	
	private void OnSpawned()
	{
		StartActions();
	}
	
	private void OnDespawn()
	{
		StopAllCoroutines();
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == GameManager.StarShipObject || (other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger"))
		{
			GameManager.StarShip.GiveFuel(fuelToImpart);
			PathologicalGames.PoolManager.Pools["Helpers"].Despawn(transform);
		}
	}
	
	private void StartActions()
	{
		_driftSpeed = Random.Range(minDriftSpeed, maxDriftSpeed);
		_initialSpeed = Random.Range(minInitialSpeed, maxInitialSpeed);
		_currentDeceleration = 0.0f;
		// Each life of a reused pickup starts out of range.
		_attracted = false;
		
		Vector2 r = Random.insideUnitCircle;
		// insideUnitCircle gives a length of up to 1, so the direction also scales the drift speed
		// down.
		randDriftDir = new Vector3(r.x, r.y, 0f);
		_realMoveSpeed = _initialSpeed;
		
		if(GameManager.AttractorRange > 0)
		{
			starshipHasAttractor = true;
		}
		
		attractorRange = GameManager.AttractorRange;
		StartCoroutine(distCheck());
	}
	
	private IEnumerator distCheck()
	{
		while(true)
		{
			// Checks once every six frames: five yields, the check, then one more yield.
			int i = 0;
			while(i < 5)
			{
				yield return null;
				i++;
			}
			
			if(GameManager.StarShipHeight - transform.position.y > GameManager.DestroyYOffset)
			{
				PathologicalGames.PoolManager.Pools["Helpers"].Despawn(transform);
			}
			yield return null;
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, attractorRange);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, defaultAttractorRange);
	}
}
