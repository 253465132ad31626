/*
 * Holds an obstacle list and a once-per-spawn trigger flag; both are reset on despawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : MonoBehaviour 
{
	public List<Obstacle> obstacleList = new List<Obstacle>();
	
	protected bool _called;

	public virtual void Trigger()
	{
		if (!_called)
		{
			_called = true;

		}
	}
	
	void OnDespawned()
	{
		_called = false;
		obstacleList.Clear();
	}
}
