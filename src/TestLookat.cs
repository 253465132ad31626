using UnityEngine;

public class TestLookat : MonoBehaviour 
{
	public Transform target;
	
	// Use this for initialization
	void Start () 
	{
		// Points this object's local up axis at the target once at start; the minus 90 turns the
		// angle from the x axis to the y axis.
		Vector3 dir = target.position-transform.position;
		float angle = Mathf.Atan2(dir.y, dir.x);
		transform.rotation = Quaternion.Euler(0,0,
		                                      angle * Mathf.Rad2Deg - 90);
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
