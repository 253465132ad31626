using UnityEngine;

//This script is on empty gameobjects to create points that
//can bet spawned on, but are not enemies themselves
public class SpawnPoint : MonoBehaviour 
{
	public bool overrideRotation;
	public Vector3 newRotation = Vector3.zero;
}
