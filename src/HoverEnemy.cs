using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// Hover enemy that waits until the ship is within followVertRange, then holds a fixed height above
/// the ship, tracks its x and fires every spawnRate seconds, and finally escapes sideways. Runs
/// OutOfRange, then InRange, then EndEscape; OnSpawned resets it to OutOfRange.
/// </summary>
public class HoverEnemy : Obstacle {
	private enum STATE {
		outOfRange,
		inRange,
		endEscape
	}

	private enum TILT {
		fullRight,
		tiltingRight,
		centered,
		tilingLeft,
		fulLeft
	}
	public float followVertRange;	// How far away from vertically does it stop following the ship? ... we'll use regular speed to do this.
	public float followVertTime;	// After being in the vertical range, how long before we think of that as the target? We'll then run.
	public bool useDistanceInsteadOfTime;
	public float moveSpeed;			// The speed that the enemy follows at.
	public float escapeSpeed;		// The speed that it escapes at.
	public float spawnRate = 3f;	// The amount of delay between spawns.
	public float rapidFireRate = 0.2f;	// The delay between each bullet being fired in a rapid fire
	public int rapidFireNumShots = 4;	// How many shots in a rapid fire?
	public Transform spawnedObject;	// The object to spawn upon firing.
	public string spawnedObjectPool;
	public bool rapidFire;			// Fires a burst of shots if true. Otherwise fires a single shot.
	public float spawnedObjectAngle;// How many degrees we can shoot the object out.
	public Transform firingPosition;// Where will we fire from?
	public MuzzleFlash muzzleFlash;
	public string[] headSpriteNames = new string[] {"Mine_Inactive", "Mine_Active"};
	public bool triggersNewChunkOnEnd;	// If True, triggers a new chunk upon ending its fly away
	public Transform newChunkPos;		// Where should we place the new chunk?
	public bool isMineSpitter;			// Determines whether the head regrows after firing instead of switching eye sprites
	public tk2dBaseSprite headSprite;	// The sprite for the head we're changing states on
	public GameObject bodyObject;		// The body object that'll rotate based on where the ship is
	public float introDistance = 100f;	// How far away you can start the flight.
	public float introTime = 1f;		// How long it should take to get from the vert range to introDistance
	public float maxTiltDegrees = 10f;	// The maximum tilt the object makes when it tries to look at the ship
	public float eyeTime = 0.25f;		// How long the eyes will last for.
	public string fireSound;			// What sound will it make when firing?
	public GameObject[] wings = new GameObject[2];	// The two wing game objects for the hover enemy
	public float tiltTime = 0.5f;			// The amount of time it takes to tilt to full tilt.
	public float tiltThreshold = 100f;		// Gets reset between these values.
	private TILT tiltState = TILT.centered;
	private Vector3 defaultHeadScale = Vector3.one;


	// Note regarding the tilting: Tilting should stop at a certain point, or else it'll look weird. Instead, we need to
	// use an interpolation between the rotation when we switch it, so as to make it look smooth. Tilting in and out should be
	// smooth in and slowly getting faster. Opposite is how it should be tilting out, with it being straight when it's mid between switching.

	private PlaySoundResult hoverSound;
	private bool _hasIntroed;
	private float _startY = -1f;
	private float elapsed;
	private STATE state = STATE.outOfRange;
	private bool escapeLeft;
	private float fromRotation;
	private bool toCenter;
	private bool _firstFire;
	private bool _leftFire;

	protected override void Awake()
	{
		defaultHeadScale = this.headSprite.scale;
		base.Awake ();
	}

	public override void Start () {
		base.Start ();
	}
	
	public override void Update () {
		switch (state) {
			case STATE.outOfRange:
				OutOfRangeUpdate ();
				MoveToMatch ();
				break;
			case STATE.inRange:
				InRangeUpdate ();
				MoveToMatch ();
				break;
			case STATE.endEscape:
				EndEscapeUpdate ();
				break;
		}
	}

	void OutOfRangeUpdate()
	{
		Vector3 diff = GameManager.StarShipPosition - transform.position;
		float sqrDist = diff.sqrMagnitude;

		// Compares squared distances to avoid a square root, so followVertRange is squared here
		// too. The check runs only while out of range, so the timer and firing coroutines start
		// once per spawn.
		if (sqrDist < followVertRange * followVertRange) {
			// Start the timer.
			if (useDistanceInsteadOfTime) {
				// Coroutines are started by name so StopAllCoroutines in Exit can end them along
				// with the rest.
				StartCoroutine ("FollowDistanceCheck");
			} else {
				StartCoroutine ("FollowTimer");
			}

			// Change states.
			state = STATE.inRange;
			StartCoroutine ("FireTrigger");
		}
	}

	void InRangeUpdate()
	{
		// We're doing the intro effect here.
		if (!_hasIntroed) {
			elapsed += Time.deltaTime;
			// Once elapsed passes introTime it is reset to 0 and not used again by the intro,
			// because _hasIntroed stays true until the next spawn.
			if (elapsed > introTime) {
				_hasIntroed = true;
				elapsed = 0f;
			}
		}
	}

	void EndEscapeUpdate()
	{
		Vector3 dir;

		if (escapeLeft) {
			dir = Vector3.left;

		} else {
			dir = Vector3.right;
		}

		this.transform.Translate (dir * Time.deltaTime * escapeSpeed);
	}

	void MoveToMatch()
	{
		// x and z move toward the ship at moveSpeed per second. y is not followed through
		// MoveTowards because target keeps the current y.
		float amount = moveSpeed * Time.deltaTime;
		Vector3 target = new Vector3(GameManager.StarShipPosition.x, transform.position.y, GameManager.StarShipPosition.z);

		target = Vector3.MoveTowards (transform.position, target, amount);

		if (state == STATE.inRange) {
			if (_hasIntroed) {
				// After the intro the height jumps straight to followVertRange above the ship,
				// with no easing.
				target.y = GameManager.StarShipHeight + followVertRange;
			} else {
				// Is it below or above its middle point..?
				if (elapsed <= introTime * 0.5f) {	// because introTime is to make it one direction, so it's half.
					target.y = Mathf.Lerp (GameManager.StarShipHeight + followVertRange, 
						GameManager.StarShipHeight + followVertRange - introDistance, elapsed / (introTime * 0.5f));
				} else {
					target.y = Mathf.SmoothStep (GameManager.StarShipHeight + followVertRange - introDistance, GameManager.StarShipHeight + followVertRange, 
						(elapsed - (introTime * 0.5f))/(introTime - (introTime * 0.5f)));
				}
			}
		}

		this.transform.position = target;

		// The body tilts a fixed 5 degrees only when more than tiltThreshold away from the ship in
		// x. Otherwise it snaps level, so the interpolated Tilt coroutine is not used here.
		if (target.x > GameManager.StarShipPosition.x + tiltThreshold) {
			this.bodyObject.transform.eulerAngles = new Vector3 (0f, 0f, -5f);
		} else if (target.x < GameManager.StarShipPosition.x - tiltThreshold) {
			this.bodyObject.transform.eulerAngles = new Vector3 (0f, 0f, 5f);
		} else {
			this.bodyObject.transform.rotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Returns the signed shortest turn from one angle to another in degrees. Negative inputs are
	/// first moved into 0 to 360, and 0 and 360 count as equal.
	/// </summary>
	private float CalcShortestRot(float from, float to)
	{
		if (from < 0f) {
			from += 360f;
		}

		if (to < 0f) {
			to += 360f;
		}

		// Two special cases.
		if ((from == to) || (from == 0f && to == 360f) || (from == 360f && to == 0f)) {
			return 0f;
		}

		float firstVer = 360f - from + to;
		float secondVer = from - to;

		if (from < to) {
			if (to > 0f) {
				firstVer = to - from;
				secondVer = (360f - to + from);
			} else {
				firstVer = 360f - to + from;
				secondVer = to - from;
			}
		}

		return (firstVer <= secondVer) ? firstVer : secondVer * -1f;
	}

	private IEnumerator Tilt()
	{
		float elTime = 0f;
		float target = 0f;

		if (toCenter) {
			target = 0f;
		} else if (tiltState == TILT.tilingLeft) {
			target = maxTiltDegrees;
		} else if (tiltState == TILT.tiltingRight) {
			target = -maxTiltDegrees;
		}
		
		// Lerps from fromRotation to target over tiltTime, then sets tiltState to the matching
		// full or centered state.
		while (elTime < tiltTime) {
			elTime += Time.deltaTime;
			float angle = 0f;
			angle = Mathf.Lerp(fromRotation, target, elTime / tiltTime);

			bodyObject.transform.eulerAngles = new Vector3 (0f, 0f, angle);
			yield return null;
		}

		bodyObject.transform.Rotate (new Vector3 (0f, 0f, target));

		if (toCenter) {
			tiltState = TILT.centered;
			toCenter = false;
		} else if (tiltState == TILT.tilingLeft) {
			tiltState = TILT.fulLeft;
		} else if (tiltState == TILT.tiltingRight) {
			tiltState = TILT.fullRight;
		}
	}

	IEnumerator FollowTimer(){
		yield return new WaitForSeconds (followVertTime);

		// Stop following the player, and go horizontal.
		Exit ();
	}

	IEnumerator FollowDistanceCheck()
	{
		this._startY = transform.position.y;
		// Here followVertTime is a distance: the enemy exits once it has risen that many units
		// above where the check started.
		while (transform.position.y - this._startY <= followVertTime) {
			yield return null;
		}
		this.Exit ();
	}

	void Exit()
	{
		// The enemy escapes toward the side of the midpoint it is already on and tilts 5 degrees
		// that way.
		if (transform.position.x <= GameManager.ExactMidPoint) {
			escapeLeft = true;
			bodyObject.transform.eulerAngles = new Vector3 (0f, 0f, -5f);
		} else {
			escapeLeft = false;
			bodyObject.transform.eulerAngles = new Vector3 (0f, 0f, 5f);
		}

		// Trigger the new chunk if appropriate.
		if (triggersNewChunkOnEnd) {
			// TopChunkPoint is set before the request so the level manager sees the new top before
			// placing the chunk.
			GameManager.LevelManagerRef.TopChunkPoint = newChunkPos.position.y;
			GameManager.LevelManagerRef.RequestNewChunk (new Vector3 (0f, newChunkPos.position.y, 0f));
		}

		state = STATE.endEscape;
		// This also stops FireTrigger, Flap and any running rapid fire or head regrow, so the
		// wings stop flapping and the head stays in whatever state it was in during the escape.
		StopAllCoroutines ();
		StartCoroutine ("DistCheck");
	}
	
	IEnumerator FireTrigger(){
		// Trigger the fire every given time.
		while (state == STATE.inRange) {
			// The wait comes before the first shot, so the enemy first fires spawnRate seconds
			// after entering range.
			yield return new WaitForSeconds (spawnRate);
			if (this.spawnedObject != null) {
				if (rapidFire) {
					StartCoroutine (RapidFire ());
				} else {
					FireAction ();

					if (!isMineSpitter) {
						headSprite.spriteId = headSprite.GetSpriteIdByName (headSpriteNames [1]);
						StartCoroutine ("EyeEndDelay");
					} else {
						headSprite.scale = Vector3.zero;
						StartCoroutine("RegrowHead");
					}
				}
			}
		}
	}

	IEnumerator RegrowHead()
	{
		// The head regrows in three quarters of the fire interval, so it is full size again before
		// the next shot.
		float duration = this.spawnRate * 0.75f;
		float elapsed = 0f;
		while (elapsed < duration) {
			elapsed += Time.deltaTime;
			float s = Mathf.Lerp (0f, defaultHeadScale.x, elapsed / duration);
			headSprite.scale = new Vector3(s, s, 1f);
			yield return null;
		}

		headSprite.scale = defaultHeadScale;
	}

	IEnumerator RapidFire()
	{
		int count = 0;
		if (!isMineSpitter) {
			headSprite.spriteId = headSprite.GetSpriteIdByName (headSpriteNames [1]);
		}
		while(count < rapidFireNumShots){
			FireAction ();
			count++;
			yield return new WaitForSeconds (this.rapidFireRate);
		}

		if (!isMineSpitter) {
			headSprite.spriteId = headSprite.GetSpriteIdByName (headSpriteNames [0]);
		}
	}

	void FireAction()
	{
		// Are we doing a different fire algorithm?
		float firingAngle = 0f;
		// A normal enemy always fires at a random angle within ±spawnedObjectAngle. A mine spitter
		// does that only on its first shot and then alternates sides: a left shot is followed by
		// one on the right (0 to +angle), and a right shot by one on the left.
		if (!this.isMineSpitter || !_firstFire) {
			firingAngle = Random.Range (-spawnedObjectAngle, spawnedObjectAngle);
			_firstFire = true;
			if (isMineSpitter && firingAngle < 0f) {
				_leftFire = true;
			}
		} else if (_leftFire) {
			// it was firing on the left, now give it a new round of bullets on the right.
			firingAngle = Random.Range(0f, spawnedObjectAngle);
			_leftFire = false;
		} else {
			// it was on the right, now this turn is left.
			firingAngle = Random.Range (-spawnedObjectAngle, 0f);
			_leftFire = true;
		}

		// Adding 180 degrees points the projectile down the screen toward the ship, before the
		// random offset.
		Quaternion firingRot = Quaternion.Euler(new Vector3(0f, 0f, 180 + firingAngle));

		if (muzzleFlash != null) {
			muzzleFlash.Trigger ();
		}

		Vector3 firePos;
		if (firingPosition != null) {
			firePos = firingPosition.position;
		} else {
			firePos = this.transform.position;
		}
		// Uses the ship's z so the projectile shares the ship's depth plane and can collide with
		// it.
		firePos.z = GameManager.StarShipPosition.z;

		if (fireSound != string.Empty) {
			if (firingPosition != null) {
				GameManager.PlaySound(fireSound, firingPosition, false);
			} else {
				GameManager.PlaySound (fireSound, this.transform, false);
			}

		}
		PoolManager.Pools [spawnedObjectPool].Spawn (spawnedObject, firePos, firingRot);
	}

	IEnumerator EyeEndDelay()
	{
		yield return new WaitForSeconds(eyeTime);
		headSprite.spriteId = headSprite.GetSpriteIdByName (headSpriteNames [0]);
	}

	public override AnimationOneShot BlowUp (bool isSpecial, bool noMoney = false)
	{
		// When the enemy is destroyed before it escapes, the next chunk is still requested so the
		// level keeps going. After the escape, Exit has already made the request, so it is not
		// repeated.
		if (state != STATE.endEscape && triggersNewChunkOnEnd) {
			GameManager.LevelManagerRef.TopChunkPoint = newChunkPos.position.y;
			GameManager.LevelManagerRef.RequestNewChunk (new Vector3 (0f, newChunkPos.position.y, 0f));
		}

		base.BlowUp (isSpecial, noMoney);
		return null;
	}

	public override void OnDespawned ()
	{
		if (this.hoverSound != null) {
			this.hoverSound.ActingVariation.FadeOutNow (1f);
			this.hoverSound = null;
		}
		// The fire-side alternation and the start height are cleared because pooled instances are
		// reused.
		this._firstFire = false;
		this._leftFire = false;
		this._startY = -1f;
		base.OnDespawned ();
	}

	public override void OnSpawned ()
	{
		state = STATE.outOfRange;
		this._hasIntroed = false;
		elapsed = 0f;
		toCenter = false;
		tiltState = TILT.centered;
		bodyObject.transform.localRotation = Quaternion.identity;
		hoverSound = GameManager.PlaySoundAndSave ("FollowerIdle", transform);

		if (!isMineSpitter) {
			headSprite.spriteId = headSprite.GetSpriteIdByName (headSpriteNames [0]);
		} else {
			headSprite.scale = defaultHeadScale;
		}

		StartCoroutine ("Flap");
		base.OnSpawned ();

		if (this.muzzleFlash != null) {
			this.muzzleFlash.Reset ();
		}
	}

	IEnumerator Flap()
	{
		Vector3 wingScale = Vector3.one;
		while (true) {
			// Every 0.03 s both wings flip vertically, with x mirrored between the left and right
			// wing.
			yield return new WaitForSeconds (0.03f);
			wingScale.y *= -1f;
			wingScale.x = 1f;
			wings [0].transform.localScale = wingScale;
			wingScale.x = -1f;
			wings [1].transform.localScale = wingScale;
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere (transform.position, followVertRange);
	}
}
