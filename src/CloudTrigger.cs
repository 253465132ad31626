using UnityEngine;

public class CloudTrigger : BaseTrigger {

	void OnTriggerEnter(Collider other)
	{
		// Hits from the ship or its child colliders count, except weapons and the player trigger.
		if (other.gameObject == GameManager.StarShipObject || (other.transform.parent != null && (other.transform.parent.gameObject == GameManager.StarShipObject) && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")) {
			GameManager.StarShip.Cloud();
		}
	}

}
