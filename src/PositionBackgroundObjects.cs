/*
 * Moves the object to x = GameManager.ExactMidPoint once at Start, keeping y and z.
 */
using UnityEngine;

public class PositionBackgroundObjects : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        transform.position = new Vector3(GameManager.ExactMidPoint, transform.position.y, transform.position.z);
	}
}
