using UnityEngine;

/// <summary>
/// Pins world X each frame after movement if maintainX is 0 or more; otherwise pins Y if maintainY
/// is 0 or more. Never both.
/// </summary>
public class MaintainWorldPos : MonoBehaviour {
	public float maintainX = -1;
	public float maintainY = -1;
	// Use this for initialization
	void Start () {
	
	}
	
	//	Update is called once per frame
	void LateUpdate () {
        if(maintainX >= 0)
		  transform.position = new Vector3(maintainX, transform.position.y, transform.position.z);
        else if(maintainY >= 0)
            transform.position = new Vector3(transform.position.x, maintainY, transform.position.z);
	}
}
