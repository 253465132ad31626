/*
 * Moves the object along a Bezier spline, optionally waiting until its renderer is first seen.
 * Setup binds a spline iterator and restarts the speed schedule. Update then advances the iterator
 * by speed times frame time, and applies each SpeedChanges percentage once the travelled offset
 * reaches it. At the end of the path, with handoff enabled, another component takes over and this
 * one stops moving the object. OnDespawned clears the iterator, so Setup must run again before the
 * next Update.
 */
using UnityEngine;
using PathologicalGames;

[AddComponentMenu("Obstacles/Add Bezier")]
public class BezierController : MonoBehaviour 
{
	public BezierSplineComponent spline;
	public float overrideSpeed;
	public bool handoffMovementWhenComplete;
	public MonoBehaviour movementHandoffClass;
	public bool startAtRandomPosition;
	public bool playOnVisible;
	
	private bool _handedOff;
	public bool maintainVertSpeed = true;
	public bool matchStarshipSpeed = true;
	public float percentOfStarshipSpeed = 1.0f;
	
	private float _speed;
	private float _savedSpeed;
	private float _startPercent;
	private bool _startPercentKept;
	private BaseSpline.SplineIterator _splineIter;
	private Vector3 _tangent;
	private bool _visibleVerified;
	
	
	public SpeedChanges[] speedChanges;
	private SpeedChanges _nextSpeedChange;
	private int speedChangeIterator;

	void Start()
	{
		if (handoffMovementWhenComplete) {
			movementHandoffClass.enabled = false;
		}

		// Setup runs here only when Time.time is zero, so an object enabled later moves only after
		// Setup has been given a spline.
		if (Time.time == 0)
			Setup(spline);
	}

	void Update () 
	{
		// Until the renderer reports visible once, Update returns early and the object stays put;
		// after that, visibility is no longer checked.
		if (playOnVisible && !_visibleVerified) {
			if (renderer.isVisible) {
				_visibleVerified = true;
			} else {
				return;
			}
		}

		if (!_handedOff) {
			if (maintainVertSpeed) {
				_speed = GameManager.StarShip.FullVertSpeed * percentOfStarshipSpeed;
			}

			
			_tangent = _splineIter.GetTangent();
			// Scales path speed so the vertical component matches _speed: speed = |tangent.xy| *
			// _speed / tangent.y. Example: tangent (3,4), _speed 100 gives 5 / (4/100) = 125. A
			// horizontal tangent (zero tangent.y) keeps _speed as it is.
			if (_tangent.y != 0 && maintainVertSpeed) {
				if (_tangent != _savedTangent || _speed != _savedSpeed) {
					_speed = (new Vector2(_tangent.x, _tangent.y)).magnitude / (_tangent.y / _speed) ;
				}
			}
				



			_splineIter.Iterate(_speed * Time.deltaTime);
			transform.position = _splineIter.GetPosition();

			if (_savedTangent != _tangent) {
				_savedTangent = _tangent;
			}

			if (_savedSpeed != _speed) {
				_savedSpeed = _speed;
			}

			//checks for speed changes in the bezier, if any exist and are valid
			if (speedChanges != null && _nextSpeedChange != null && _splineIter.GetOffset() >= _nextSpeedChange.distanceTravelled)
			{
				percentOfStarshipSpeed = _nextSpeedChange.percentOfStarshipSpeed;
				// Entries are used in array order, at most one per frame, so their
				// distanceTravelled values should rise along the array; after the last entry no
				// further changes are checked.
				if (speedChangeIterator + 1 < speedChanges.Length)
				{
					speedChangeIterator++;
					_nextSpeedChange = speedChanges[speedChangeIterator];
				}
				else
				{
					_nextSpeedChange = null;
				}
			}
				
			if (handoffMovementWhenComplete) {
				// Once handed off, the whole movement block is skipped, so the handoff fires a
				// single time per spawn; the message carries the speed just used and needs no
				// receiver.
				if (_splineIter.GetOffsetPercent() >= 1.0f) {
					movementHandoffClass.enabled = true;
					_handedOff = true;
					movementHandoffClass.gameObject.SendMessage("Handoff", _savedSpeed, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	

	
	public void OnDespawned() {
		if (movementHandoffClass != null) { 
			movementHandoffClass.enabled = false;
		}

		// Clearing these lets a reused object wait for visibility and travel a new spline again.
		_handedOff = false;
		_visibleVerified = false;

		_splineIter = null;
		spline = null;
	}

	
	public void Setup(BezierSplineComponent assignedSpline) {
		_splineIter = null;
		spline = null;
		
		spline = assignedSpline;
		_splineIter = spline.Spline.GetIterator();
		_splineIter.SetTransform(spline.transform);
		_splineIter.Reset();
		
		if (startAtRandomPosition) {
			// The start offset is a random distance from zero up to the full spline length.
			_splineIter.SetOffset(Random.Range(0.0f, spline.Spline.Length));
		}
		
		if (!maintainVertSpeed) {
			_speed = overrideSpeed;
		}
		
		// The percentage set before the first Setup (authored, or copied in by a spawner), which the
		// speed changes overwrite as the object travels, is where each later Setup starts again.
		if (!_startPercentKept) {
			_startPercent = percentOfStarshipSpeed;
			_startPercentKept = true;
		}
		percentOfStarshipSpeed = _startPercent;
		if (speedChanges.Length > 0)
		{
			_nextSpeedChange = speedChanges[0];
			speedChangeIterator = 0;
		}
	}

	public BaseSpline.SplineIterator SplineIter {
		get { return _splineIter; }
	}
	
	private Vector3 _savedTangent = Vector3.zero;

	[System.Serializable]
	public class SpeedChanges
	{
		public float distanceTravelled;
		public float percentOfStarshipSpeed;
	}
}
