/*
 * Sends an OnTriggered message to each object in objectsToTrigger when a collider enters. With
 * playerOnly, only the ship or a child of it counts, except children tagged UserWeapon or named
 * PlayerCollisionTrigger. An empty list disables the component in Awake.
 */
using UnityEngine;
using PathologicalGames;

public class GenericTrigger : BaseTrigger 
{
	public GameObject[] objectsToTrigger;
	
	public bool playerOnly = true;
	
	private void Awake()
	{
		if(objectsToTrigger == null || objectsToTrigger.Length == 0)
		{
			this.enabled = false;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(playerOnly)
		{
			if(other.gameObject == GameManager.StarShipObject ||
				(other.gameObject.transform.parent != null
					&& other.gameObject.transform.parent.gameObject == GameManager.StarShipObject 
					&& other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger"))
			{
				DoIt();
			}
		}
		else
		{
			DoIt();
		}
	}
	
	private void DoIt()
	{
		foreach(GameObject target in objectsToTrigger)
		{
			// DontRequireReceiver lets targets without an OnTriggered method be passed over
			// without an error.
			target.SendMessage("OnTriggered",SendMessageOptions.DontRequireReceiver);
		}
	}
}
