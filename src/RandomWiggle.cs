/*
 * Bobs one of four transforms up and back a random number of times, waits a random interval, then
 * repeats. OnEnable starts the cycle, and DelayBetween and Wiggle each start the other in turn.
 * OnDisable stops both and restores the local positions captured in Start.
 */
using UnityEngine;
using System.Collections;

public class RandomWiggle : MonoBehaviour {

	public Transform[] objects = new Transform[4];
	public Vector2 timeBetween;
	public float threshold = 1.5f;
	public float wiggleTime = 0.5f;
	/// <summary>
	/// Inclusive minimum and maximum count of bobs per wiggle; timeBetween likewise gives the wait
	/// range in seconds.
	/// </summary>
	public int[] numWiggles = new int[2];

	/// <summary>
	/// Index of the object wiggled last, or -1 before the first wiggle.
	/// </summary>
	private int _prev = -1;
	private float _timeBetween;
	private Vector3[] defaultlocalPositions;

	// Use this for initialization
	void Start () {
		defaultlocalPositions = new Vector3[objects.Length];
		for(int i = 0; i < defaultlocalPositions.Length; i++) {
			defaultlocalPositions[i] = objects[i].localPosition;
		}
	}

	void OnEnable() {
		_timeBetween = Random.Range(timeBetween.x, timeBetween.y);
		StartCoroutine(DelayBetween());
	}

	void OnDisable() {
		StopAllCoroutines();
		for(int i = 0; i < defaultlocalPositions.Length; i++) {
			objects[i].localPosition = defaultlocalPositions[i];
		}
	}

	IEnumerator DelayBetween() {
		yield return new WaitForSeconds(_timeBetween);
		StartCoroutine(Wiggle());
	}

	IEnumerator Wiggle() {
		Transform _selection = null;
		// Never picks the previous object twice in a row. The integer Random.Range excludes its
		// maximum: after 0 it picks 1–3, after 1 it maps 1→2 and 2→3 to get 0, 2 or 3, after 2 it
		// maps 2→3 to get 0, 1 or 3, and after 3 it picks 0–2. The fixed ranges need at least four
		// objects.
		if(_prev == -1) {//random button
			int index = Random.Range(0, 4);
			_selection = objects[index];
			_prev = index;
		} else if(_prev == 0) {//topper
			int index = Random.Range(1, 4);
			_selection = objects[index];
			_prev = index;
		} else if(_prev == 1) {//top
			int index = Random.Range(0, 3);
			if(index == 1) {
				index = 2;
			} else if(index == 2) {
				index = 3;
			}
			_selection = objects[index];
			_prev = index;
		} else if(_prev == 2) {//bottom
			int index = Random.Range(0, 3);
			if(index == 2) {
				index = 3;
			}
			_selection = objects[index];
			_prev = index;
		} else {//_prev == 3 //random boards
			int index = Random.Range(0, 3);
			_selection = objects[index];
			_prev = index;
		}
		// The +1 makes the maximum reachable: numWiggles {1,3} gives 1, 2 or 3.
		int _totalWiggles = Random.Range(numWiggles[0], numWiggles[1] + 1);
		int _wiggleCount = 0;
		bool _up = true;

		float _elapsed = 0.0f;
		// The bob is measured from the y position at the start of this wiggle.
		float _defaultPos = _selection.transform.localPosition.y;
		// Each bob rises threshold units over wiggleTime and falls back over the same time. The
		// lerp factor passes 1 before the snap, and Mathf.Lerp clamps it, so the snap only settles
		// the exact end value.
		while(_wiggleCount < _totalWiggles) {
			_elapsed += Time.deltaTime;
			if(_up) {
				_selection.localPosition = new Vector3(_selection.localPosition.x, Mathf.Lerp(_defaultPos, _defaultPos + threshold, _elapsed / wiggleTime),
				                                       _selection.localPosition.z);
				if(_elapsed > wiggleTime) {
					_up = false;
					_selection.localPosition = new Vector3(_selection.localPosition.x, _defaultPos + threshold, _selection.localPosition.z);
					_elapsed = 0.0f;
				}
			} else {
				_selection.localPosition = new Vector3(_selection.localPosition.x, Mathf.Lerp(_defaultPos + threshold, _defaultPos, _elapsed / wiggleTime),
				                                       _selection.localPosition.z);
				if(_elapsed > wiggleTime) {
					_up = true;
					_selection.localPosition = new Vector3(_selection.localPosition.x, _defaultPos, _selection.localPosition.z);
					_wiggleCount++;
					_elapsed = 0.0f;
				}
			}
			yield return null;
		}
		_timeBetween = Random.Range(timeBetween.x, timeBetween.y);
		StartCoroutine(DelayBetween());
	}
}
