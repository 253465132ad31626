/*
 * Holds a free-text note on a game object and has no behavior of its own.
 */
using UnityEngine;

public class Notes : MonoBehaviour {
	public string note;
}
