using UnityEngine;

public class FreewayTrigger : BaseTrigger{
	public bool isStart = true;
	public float modifier = 2.5f;
	public float rampTime = 0.5f;
	
	void OnTriggerEnter(Collider other){
		// && binds tighter than ||, so the parent, tag and name checks apply only to the
		// child-collider case, not to the ship itself.
		if(other.gameObject == GameManager.StarShipObject || 
			other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject &&
			other.gameObject.tag != "UserWeapon" && 
			other.gameObject.name != "PlayerCollisionTrigger"){
			GameManager.StarShip.ActivateFreeway(isStart, modifier, rampTime);
		}			
	}
}
