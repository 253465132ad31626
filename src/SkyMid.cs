/*
 * At Start, turns the object to a random quarter turn about z, with an optional 180-degree flip
 * about x.
 */
using UnityEngine;

public class SkyMid : MonoBehaviour {

	// Use this for initialization
	void Start () {
		RandomRotate();
	}
	
	public void RandomRotate()
	{
		int rot = Random.Range(0, 4);
		float zAngle = rot * 90.0f;
		rot = Random.Range(0, 2);
		float xAngle = rot * 180.0f;
		transform.rotation = Quaternion.Euler(new Vector3(xAngle, 0.0f, zAngle));
	}
}
