using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Removes a UI object after destroyTime, either each time it is enabled (so on each spawn from a
/// pool) or when Countdown is called.
/// </summary>
public class DestroyUIAfterSeconds : MonoBehaviour
{
	public bool usePoolManager;
	public bool countdownFromStart;
	public float destroyTime = 3f;

	private void OnEnable()
	{
		if(countdownFromStart)
		{
			StartCoroutine(DestroyTimer());
		}
	}

	public void Countdown()
	{
		if(!countdownFromStart)
		{
			StartCoroutine(DestroyTimer());
		}
	}

	private IEnumerator DestroyTimer()
	{
		yield return new WaitForSeconds(destroyTime);
		if(usePoolManager)
		{
			// Assumes a pool named "UI" exists and that it spawned this transform.
			PoolManager.Pools["UI"].Despawn(transform);
		}
		else
		{
			NGUITools.Destroy(gameObject);
		}
	}
}
