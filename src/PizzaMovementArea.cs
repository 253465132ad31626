using UnityEngine;

/// <summary>
/// Half-width of the lane given to the ship during a delivery. The gizmo draws it 2000 units
/// upward.
/// </summary>
public class PizzaMovementArea : MonoBehaviour {

    public float width = 0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(transform.position.x + width, transform.position.y, transform.position.z), new Vector3(transform.position.x + width, transform.position.y + 2000f, transform.position.z));
        Gizmos.DrawLine(new Vector3(transform.position.x - width, transform.position.y, transform.position.z), new Vector3(transform.position.x - width, transform.position.y + 2000f, transform.position.z));
    }
}
