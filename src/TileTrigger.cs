/*
 * A trigger volume tied to one QuickTiler. When the ship enters it, it either spawns the next tile
 * or despawns its own tile, depending on isDestroy.
 */
using UnityEngine;

public class TileTrigger : MonoBehaviour 
{
	public QuickTiler myTile;
	public bool isDestroy = false; 

	public TileTrigger()
	{
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		// && binds tighter than ||. The ship object itself always counts, but its direct children
		// count only if they are not tagged UserWeapon and not named PlayerCollisionTrigger.
		if(other.gameObject == GameManager.StarShipObject || other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")
		{
			if(isDestroy)
			{
				myTile.DestroyPrevTile();
			}
			else
			{
				myTile.CreateTile();
			}
		}
	}
}
