/*
 * Moves a pooled background layer vertically by a fraction of the ship's vertical speed during
 * flight, keeping its x and z fixed, to create parallax. On spawn it can reset its position and
 * starts a periodic check that returns it to its pool once it is out of range. Range is measured
 * either from the ship's height or from y = 0.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Parallax : MonoBehaviour {
    
    public enum DESPAWNREF
    {
        fromCamera,
        fromStarship,
    }

    public string poolName = "Ambient";

    private float height;
    public DESPAWNREF despawnRef;

    public bool autoDespawn = true;

    public tk2dBaseSprite heightSprite;

    private Vector3 lockedPos;
    public bool resetPos;
    public bool resetYOnly;
    private Vector3 startPos;
    public float heightModifier;

    /// <summary>
    /// Fraction of the ship's vertical speed. Values above 1 are read as percentages in Start, so
    /// 50 becomes 0.5.
    /// </summary>
    public float pctOfStarshipSpeed = 0.50f;       // 50%

    // Use this for initialization
    void Start () {
        if (pctOfStarshipSpeed > 1.0f) {     // just in case someone accidentally puts in a whole number
            pctOfStarshipSpeed *= 0.01f;
        }
        // Captured once in Start. resetPos returns the layer to this point on each reuse.
        lockedPos = transform.position;     // freeze the x var
        startPos = lockedPos;
        if (heightSprite == null) {
            // Sprite bound height plus heightModifier, used as the despawn margin.
            height = GetComponent<tk2dBaseSprite>().GetBounds().size.y + heightModifier;
        } else {
            height = heightSprite.GetBounds().size.y + heightModifier;
        }
	}
	
	// Update is called once per frame
	void Update () {
        // if flying, parallax the crap outta this
        if (GameManager.GameState == GameManager.GAMESTATES.flyingNormal ||
            GameManager.GameState == GameManager.GAMESTATES.flyingDelivery) {
            
            // The layer stays still while the tutorial is paused or stops the camera.
            if (GameManager.TutorialManagerRef.TutorialPaused || GameManager.TutorialManagerRef.StopCamera) {
                return;
            }

            // Example: VertSpeed 10, factor 0.5 and a 0.02 s frame move y by 0.1.
            float newVert = GameManager.StarShip.VertSpeed * pctOfStarshipSpeed * Time.deltaTime + transform.position.y;   // check the starship's speed, convert it to percent
            transform.position = new Vector3(lockedPos.x, newVert, lockedPos.z);
        }
	}

    void OnSpawned() {
        if (autoDespawn) {
            StartCoroutine(DistCheck());
        }
        if (resetPos) {
            if (resetYOnly) {
                transform.position = new Vector3(transform.position.x, startPos.y, transform.position.z);
            } else {
                transform.position = startPos;
            }
        } 

    }

    /// <summary>
    /// Checks every 16 frames and skips the check while the tutorial stops the camera. fromStarship
    /// despawns once the layer is more than DestroyYOffset plus height below the ship; otherwise it
    /// despawns once y drops below -height.
    /// </summary>
    IEnumerator DistCheck() {
        while (true) {
            int i = 0;
            int c = 15;
            while (i < c) {
                yield return null;
                i++;
            }

            if (!GameManager.TutorialManagerRef.StopCamera) {
                if (despawnRef == DESPAWNREF.fromStarship) {
                    if (GameManager.StarShipHeight - transform.position.y > GameManager.DestroyYOffset + height) {
                        PoolManager.Pools[poolName].Despawn(transform);
                    }
                } else {
                    if (transform.position.y < -height) {
                        PoolManager.Pools[poolName].Despawn(transform);
                    }
                }
            }
            yield return null;
        }
    }

    void OnDespawned() {
        StopAllCoroutines();
    }
}
