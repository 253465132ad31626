using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// A shield pulse whose sphere collider grows from initialRadius to fullRadius over increaseTime.
/// After that the object deactivates itself, and each later enable starts a new pulse.
/// </summary>
public class HyperShield : MonoBehaviour {
	public float initialRadius = 100f;	// When the bubble starts.
	public float fullRadius = 320f;	// When the bubble ends.
	public float increaseTime = 1.5f;	// How long it takes to transition to full scale.
	public Transform bubblePrefab;		// The bubble shell we're gonna spawn.

	private SphereCollider _collider;

	void Awake()
	{
		this._collider = GetComponent<SphereCollider> ();
	}

	void OnEnable()
	{
		// The collider growth and the bubble are given the same radii and time so the visuals
		// match the hit area.
		StartCoroutine (IncreaseInSize ());

		// The transition animation on the HypershieldBubbles
		HypershieldBubble bubble = PoolManager.Pools ["Projectiles"].Spawn (bubblePrefab, 
			this.transform.position, Quaternion.identity).GetComponent<HypershieldBubble> ();
		if (bubble != null) {
			bubble.Create (initialRadius, fullRadius, increaseTime);
		}
	}

	IEnumerator IncreaseInSize()
	{
		float elapsed = 0f;

		while (elapsed < increaseTime) {
			elapsed += Time.deltaTime;
			float ratio = elapsed / increaseTime;
			// The ratio can go a little past 1 on the last frame, but Mathf.Lerp clamps it, so the
			// radius never exceeds fullRadius.
			_collider.radius = Mathf.Lerp (initialRadius, fullRadius, ratio);
			yield return null;
		}

		this.gameObject.SetActive (false);
	}

	void OnDisable()
	{
		this.StopAllCoroutines ();
	}
}
