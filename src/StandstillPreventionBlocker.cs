/*
 * Each frame, while this object is above the ship but within one and a half visible screen heights
 * of it, calls the level manager's IncomingPizzaChunk.
 */
using UnityEngine;

public class StandstillPreventionBlocker : MonoBehaviour {
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (transform.position.y > GameManager.StarShipHeight)
        {
            if ((transform.position.y - GameManager.StarShipHeight) < (GameManager.RealBoundsTopRight.y - GameManager.RealBoundsOrigin.y) * 1.5f)
            {
                GameManager.LevelManagerRef.IncomingPizzaChunk();
            }
        }
	}
}
