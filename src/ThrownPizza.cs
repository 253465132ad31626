/*
 * A pooled projectile that moves horizontally at speed. It heads left when the ship is at or right
 * of the midpoint, or right of it otherwise, and reverseDelivery swaps the two. Remove spawns a
 * hit particle, or on a miss cancels the flawless delivery run, and then despawns.
 */
using UnityEngine;
using System.Collections;

public class ThrownPizza : MonoBehaviour 
{
	public Transform destroyParticle;
	public float speed = 50f;
	
	private Vector3 dir = Vector3.right;

	private void Update () 
	{
		transform.Translate(dir*speed*Time.deltaTime);
	}

	public void Remove(bool hit = true)
	{
		if(hit)
		{
			Transform spawned = PathologicalGames.PoolManager.Pools["Particles"].Spawn(destroyParticle, transform.position, Quaternion.identity);
			
			// The particle is mirrored on x when the pizza was moving left.
			if(dir == Vector3.left)
			{
				spawned.localScale = new Vector3(-spawned.localScale.x, spawned.localScale.y, spawned.localScale.z);
			}
		}
		else
		{
			// Reached when the pizza leaves the screen without hitting anything.
			if(GameManager.LevelManagerRef.DeliveryTrackerRef != null)
			{
				GameManager.LevelManagerRef.DeliveryTrackerRef.CancelFlawless();
			}
		}

		PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(transform);
	}

	private void OnSpawned()
	{
		if(GameManager.StarShipPosition.x >= GameManager.ExactMidPoint)
		{
			if(GameManager.reverseDelivery)
			{
				StartCoroutine(RightCheck());
			}
			else
			{
				StartCoroutine(LeftCheck());
				dir = Vector3.left;
			}
		}
		else
		{
			if(GameManager.reverseDelivery)
			{
				StartCoroutine(LeftCheck());
				dir = Vector3.left;
			}
			else
			{
				StartCoroutine(RightCheck());
			}
		}
	}
	
	/// <summary>
	/// OnSpawned only ever sets left, so dir must go back to right for the next reuse. Stopping the
	/// bounds check keeps a reused instance from running two.
	/// </summary>
	private void OnDespawned()
	{
		dir = Vector3.right;
		StopAllCoroutines();
	}

	IEnumerator RightCheck()
	{
		while(true)
		{
			// Seven skipped frames plus the yield at the loop's end mean bounds are checked every
			// eighth frame.
			for(int i = 0; i < 7; i++) { yield return null; }

			// The pizza counts as missed once it is 50 units past the right edge.
			if(transform.position.x > GameManager.RealBoundsTopRight.x+50f)
			{
				Remove(false);
			}
			
			yield return null;
		}
	}
	
	IEnumerator LeftCheck()
	{
		while(true)
		{
			for(int i = 0; i < 7; i++) { yield return null; }

			if(transform.position.x < GameManager.RealBoundsOrigin.x-50f)
			{
				Remove(false);
			}
			
			yield return null;
		}
	}
}
