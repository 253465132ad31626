/*
 * While spawned, mirrors the sprite every wobbleRate seconds to make it wobble; despawning stops
 * the loop, so each respawn starts exactly one new loop.
 */
using UnityEngine;
using System.Collections;

public class BulletWobble : MonoBehaviour {

	private tk2dSprite _sprite;
	public float wobbleRate = 0.1f;

	void Awake () 
	{
		_sprite = GetComponent<tk2dSprite>();
	}

	void OnSpawned()
	{
		StartCoroutine(Wobble());
	}
	
	IEnumerator Wobble()
	{
		while (true)
		{
			yield return new WaitForSeconds(wobbleRate);
			if (_sprite.FlipX)
			{
				_sprite.FlipX = false;
			}
			else
			{
				_sprite.FlipX = true;
			}
		}
	}

	void OnDespawned()
	{
		StopAllCoroutines();
	}
}
