/*
 * Spins an object about z at rate degrees per second, resolving random to a fixed direction once
 * at Start; each frame it overwrites the whole rotation, starting from zero.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour 
{
	public enum DIR
	{
		clockwise,
		couterclockwise,
		random
	}
	
	public float rate;
	public DIR direction;
	
	private int _coef = -1;
	
	private Vector3 _rot = Vector3.zero;
	
	void Start()
	{
		if (direction == DIR.random)
		{
			int randomDir = Random.Range(0, 2);
			
			if (randomDir == 0)
				direction = DIR.clockwise;
			else
				direction = DIR.couterclockwise;
		}
		
		if (direction == DIR.couterclockwise)
			_coef = 1;
	}
	
	void Update()
	{
		_rot.z += rate * Time.deltaTime * _coef;
		transform.eulerAngles = _rot;
	}
}
