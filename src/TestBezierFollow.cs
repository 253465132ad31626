using UnityEngine;

/// <summary>
/// Moves this object along a spline, looping from the start when the end is reached.
/// </summary>
public class TestBezierFollow : MonoBehaviour 
{
	public BezierSplineComponent spline;
	public float overrideSpeed;
	public bool maintainVertSpeed = true;
	public bool matchStarshipSpeed = true;
	public float percentOfStarshipSpeed = 1f;
	
	private float _speed;
	private BaseSpline.SplineIterator _splineIter;
	private Vector3 _tangent;
	private Vector3 _savedTangent = Vector3.zero;
	private float _savedSpeed;

	private void Awake () 
	{
		_splineIter = spline.Spline.GetIterator();
		_splineIter.SetTransform(spline.transform);
	}

	private void Start()
	{
		if(!maintainVertSpeed)
		{
			_speed = overrideSpeed;
		}
	}

	// Update is called once per frame
	private void Update() 
	{
		if(maintainVertSpeed)
		{
			_speed = GameManager.StarShip.VertSpeed;
		}

		_tangent = _splineIter.GetTangent();
		
		// Rescales the speed so the vertical rate matches the ship. Only recomputed when the
		// tangent or the speed differs from last frame's, and skipped when tangent.y is zero.
		// Tangent (3,4) at speed 8 gives 5/(4/8) = 10.
		if(_tangent.y != 0f && maintainVertSpeed && (_tangent != _savedTangent || _speed != _savedSpeed))
		{
			_speed = new Vector2(_tangent.x, _tangent.y).magnitude / (_tangent.y / _speed);
		}
		
		_splineIter.Iterate(_speed*Time.deltaTime);
		transform.position = _splineIter.GetPosition();
		
		if(_savedTangent != _tangent)
		{
			_savedTangent = _tangent;
		}
		_savedSpeed = _speed;
		
		// Wraps to the spline start once the offset reaches 100 percent.
		if(_splineIter.GetOffsetPercent() >= 1f)
		{
			_splineIter.Reset();
		}
	}
}
