using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// Pooled visual bubble that follows the ship, grows by sprite scale, fades near the end and
/// despawns itself.
/// </summary>
public class HypershieldBubble : MonoBehaviour {
	// We'll use a sprite system to change size, not actual game object size.
	// At least for now.

	private tk2dSprite _sprite;
	private Vector3 _defaultSize;
	private float _minScale;
	private float _maxScale;
	private float overallTime;
	public float durationModifier = 1f;		// Extra time the bubble keeps expanding before despawning itself.
	// We want this thing to keep expanding even past the sizes.

	// Should we play the bubble's fadeout?
	public bool fadeOut = true;

	[Range(0f, 1f)]
	public float fadeRatio = 0.9f;

	void Awake()
	{
		_sprite = GetComponent<tk2dSprite> ();

		if (_sprite == null) {
			this.enabled = false;
			return;
		}

		_defaultSize = _sprite.GetCurrentSpriteDef ().GetBounds ().size;
	}

	void Start()
	{
	}

	void Update()
	{
		this.transform.position = GameManager.StarShipPosition;
	}

	public void Create(float initialRadius, float fullRadius, float duration)
	{
		// The scale is the diameter divided by the sprite's native width. For example, a radius of
		// 100 on a 200-wide sprite gives a scale of 1.
		this._minScale = ((initialRadius * 2f) / this._defaultSize.x);

		float endRad = fullRadius;
		if (this.durationModifier != 0f) {
			// Extends the same growth rate past fullRadius for durationModifier extra seconds.
			// With radii 100 to 320 over 1.5 s and a modifier of 1, the end radius is about 466.7.
			endRad = ((fullRadius - initialRadius) / duration) * (duration + this.durationModifier) + (initialRadius);
		}

		this._maxScale =  endRad * 2f / this._defaultSize.x;

		this._sprite.scale = new Vector3 (_minScale, _minScale, 1f);
		this._sprite.color = Color.white;

		this.overallTime = (duration + this.durationModifier);
		// With a total time of zero or less, the bubble never expands or despawns.
		if (this.overallTime > 0f) {
			StartCoroutine (Expand ());
		}
	}

	IEnumerator Expand()
	{
		float elapsed = 0f;
		while (elapsed < overallTime) {
			elapsed += Time.deltaTime;
			float ratio = elapsed / overallTime;
			float sc = Mathf.Lerp(_minScale, _maxScale, ratio);
			_sprite.scale = new Vector3 (sc, sc, 1f);

			// The fade starts once the progress passes fadeRatio. At 0.9, alpha goes from 1 to 0
			// over the last 10% of the time. At exactly 1 there is no fade, which also avoids
			// dividing by zero.
			if (fadeRatio < 1f){
				if (ratio > fadeRatio) {
					this._sprite.color = Color.white.WithAlpha (Mathf.Lerp (1f, 0f, (ratio - fadeRatio) / (1f - fadeRatio)));
				}
			}
			yield return null;
		}

		// Despawn the object.
		PoolManager.Pools["Projectiles"].Despawn(transform);
	}

	void OnDespawned()
	{
		this.StopAllCoroutines ();
	}
}
