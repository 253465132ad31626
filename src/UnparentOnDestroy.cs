/*
 * One frame after spawning, registers with an Unparenter on its parent. Unparent then moves it to
 * the grandparent, or to the root.
 */
using UnityEngine;
using System.Collections;

public class UnparentOnDestroy : MonoBehaviour 
{
	private Unparenter _unparenter;
	private bool _hasRenderer;
	public bool useParentsParent = true;

	private void Start()
	{
		if (renderer != null) { _hasRenderer = true; }

		// At time zero, before any spawning, Start runs the spawn setup itself.
		if (Time.time == 0) { OnSpawned(); }
	}

	private void OnSpawned()
	{
		StartCoroutine(Delay());
	}

	private IEnumerator Delay()
	{
		yield return 1;

		_unparenter = transform.parent.GetComponent<Unparenter>();
		if (_unparenter != null) { _unparenter.Assign(this); }
	}

	public void Unparent()
	{
		if (transform.parent != null) 
		{ 
			if (transform.parent.parent != null && useParentsParent) { transform.parent = transform.parent.parent; }
			else { transform.parent = null; }
		}
	}

}
