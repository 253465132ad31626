/*
 * Clears a follow flag whenever the object is spawned; the StartDelay coroutine sets it again
 * after timeDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class DelayFollow : MonoBehaviour {
	public Transform follower;
	public float timeDelay = 0.1f;
	
	private bool startFollow = false;
	
	void OnSpawned () {
		startFollow = false;
	}

	IEnumerator StartDelay () {
		yield return new WaitForSeconds( timeDelay );
		
		startFollow = true;
	}
	
	void LateUpdate () {
		if (startFollow) {
		}
	}
}
