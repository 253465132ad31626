using UnityEngine;

public class TestUp : MonoBehaviour 
{
	public TestUp()
	{
		
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Moves upward one world unit per second regardless of rotation.
		transform.Translate(Vector3.up*Time.deltaTime, Space.World);
	}
}
