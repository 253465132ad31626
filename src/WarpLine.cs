/*
 * Ambient streak from the "Ambient" pool. Each spawn randomizes its scale and speed and places it
 * just above the top of the view. Update moves it down, and a coroutine despawns it once it falls
 * below the camera. Despawning stops that coroutine, so a respawn starts a fresh one.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;

public class WarpLine : MonoBehaviour 
{
	public float minYScale;
	public float maxYScale;

	public float minXScale;
	public float maxXScale;

	public float minSpeed;
	public float maxSpeed;

	private float _yScale;
	private float _xScale;
	private float _speed;

	private float _halfHeight;

	private tk2dBaseSprite _sprite;

	private void Awake()
	{
		_sprite = GetComponent<tk2dBaseSprite>();
	}

	private void OnSpawned()
	{
		_yScale = Random.Range(minYScale, maxYScale);
		_xScale = Random.Range(minXScale, maxXScale);
		_sprite.scale = new Vector3(_xScale, _yScale, 1);

		_halfHeight = _sprite.GetBounds().extents.y;

		transform.position = new Vector3(transform.position.x, GameManager.FollowCam.UnshakenPosition.y + _halfHeight + GameManager.RealBoundsTopRight.y, 1.95f);

		_speed = Random.Range(minSpeed, maxSpeed);

		StartCoroutine(DistCheck());
	}

	private IEnumerator DistCheck()
	{
		while (true)
		{
			// These six waits plus the one below run the check once every seventh frame.
			for (int i = 0; i < 6; i++) { yield return null; }
			if (transform.position.y + _halfHeight < GameManager.FollowCam.UnshakenPosition.y) { PoolManager.Pools["Ambient"].Despawn(transform); }
			yield return null;
		}
	}

	private void Update()
	{
		transform.Translate(Vector3.down * _speed * Time.deltaTime);
	}

	private void OnDespawned()
	{
		StopAllCoroutines();
	}

}
