/*
 * Makes an object bob up and down on the Y axis between a base height and a random height above
 * it. It can also scale a shadow transform inversely and return the object to a pool once it has
 * fallen far enough. Trigger records the current Y as the base and rolls a rise and a half-cycle
 * duration. Update then interpolates up for that duration, flips dirUp, interpolates back down and
 * repeats. Spawning starts the cycle and, with useForDespawning set, a distance-check coroutine.
 * Despawning snaps back to the base height and stops that coroutine.
 */
using UnityEngine;
using System.Collections;

public class QuickFloat : MonoBehaviour {
    public enum DESPAWNREF {
        fromCamera,
        fromStarship
    }

    public enum TYPE {
        lerp,
        smoothStep
    }
    public TYPE movementType = TYPE.lerp;
    public Transform shadowObject;
    public bool useForDespawning = false;
    public DESPAWNREF despawnRef = DESPAWNREF.fromCamera;
    public tk2dBaseSprite heightSprite;
    /// <summary>
    /// Added to the measured sprite height to form the despawn margin used by DistCheck.
    /// </summary>
    public float heightModifier;

    private float spriteHeight;
    private float time;
    /// <summary>
    /// The rise above the base height, not an absolute Y; Trigger adds the base to a value rolled
    /// in this range.
    /// </summary>
    public float minHeight = 12;
    public float maxHeight = 18;
    private float height;
    private float defaultHeight;
    /// <summary>
    /// Seconds taken by each half of the cycle, up or down; one value is rolled per Trigger.
    /// </summary>
    public float minTime = 1.2f;
    public float maxTime = 1.6f;
    private float elapsed;
    private bool dirUp = true;
    public bool globalPosition = true;
    /// <summary>
    /// The shadow is at maxScale when the object is at its base height and at minScale when it is
    /// at the top.
    /// </summary>
    public float maxScale = 1;
    public float minScale = 1;
    public string poolName = "Enemies";

    void Start()
    {
        // Time.time is 0 only in the first frame, so objects present at scene load call OnSpawned
        // themselves instead of waiting for a pool spawn.
        if (Time.time == 0) 
        {
            OnSpawned ();
        }

        if (useForDespawning)
        {
            if (heightSprite == null)
            {
                // Without a heightSprite, this object's own sprite must exist when despawning is
                // enabled.
                spriteHeight = GetComponent<tk2dBaseSprite>().GetBounds().size.y + heightModifier;
            }
            else
            {
                spriteHeight = heightSprite.GetBounds().size.y + heightModifier;
            }
        }
	}
	
	void Update () {
        elapsed += Time.deltaTime;
        float value = 0;

        if (dirUp)
        {
            if (movementType == TYPE.lerp)
            {
                // elapsed / time goes from 0 to 1 over the half cycle, and Lerp clamps t above 1,
                // so the last frame lands exactly on height. For example, with time 1.4 and
                // elapsed 0.7, the value is halfway.
                value = Mathf.Lerp(defaultHeight, height, (elapsed / time));
            }
            else
            {
                value = Mathf.SmoothStep(defaultHeight, height, (elapsed / time));
            }

            if (globalPosition)
            {
                transform.position = new Vector3(transform.position.x, value, transform.position.z);
            }
            else
            {
                transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
            }

            if (shadowObject != null)
            {
                float scale = 0;
                if (movementType == TYPE.lerp)
                {
                    // As the object rises the shadow shrinks; z is fixed at 1 and is not
                    // interpolated.
                    scale = Mathf.Lerp(maxScale, minScale, (elapsed / time));
                }
                else
                {
                    scale = Mathf.SmoothStep(maxScale, minScale, (elapsed / time));
                }
                shadowObject.localScale = new Vector3(scale, scale, 1);
            }
            

            // Elapsed is reset to 0 rather than reduced by time, so the overshoot of the crossing
            // frame is dropped, not carried into the next half.
            if (elapsed >= time)
            {
                elapsed = 0;
                dirUp = false;
            }
        }
        else
        {
            // The descent mirrors the rise: from height back to the base, while the shadow grows
            // from minScale to maxScale.
            if (movementType == TYPE.lerp)
            {
                value = Mathf.Lerp(height, defaultHeight, (elapsed / time));
            }
            else
            {
                value = Mathf.SmoothStep(height, defaultHeight, (elapsed / time));
            }
            

            if (globalPosition)
            {
                transform.position = new Vector3(transform.position.x, value, transform.position.z);
            }
            else
            {
                transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
            }

            if (shadowObject != null)
            {
                float scale = 0;
                if (movementType == TYPE.lerp)
                {
                    scale = Mathf.Lerp(minScale, maxScale, (elapsed / time));
                }
                else
                {
                    scale = Mathf.SmoothStep(minScale, maxScale, (elapsed / time));
                }
                shadowObject.localScale = new Vector3(scale, scale, 1);
            }
            

            if (elapsed >= time)
            {
                elapsed = 0;
                dirUp = true;
            }
        }
	}

    void OnSpawned()
    {
        Trigger();

        if (useForDespawning)
        {
            StartCoroutine(DistCheck());
        }
    }

    private IEnumerator DistCheck()
    {
        while (true)
        {
            int i = 0;
            // Fifteen yields here plus the one at the loop's end give one position check every 16
            // frames.
            while (i < 15)
            {
                yield return null;
                i++;
            }

            // Nothing is despawned while the tutorial has stopped the camera.
            if (!GameManager.TutorialManagerRef.StopCamera)
            {
                if (despawnRef == DESPAWNREF.fromStarship)
                {
                    // Despawns once the object lies more than DestroyYOffset + spriteHeight below
                    // the ship. For example, with the ship at 500, an offset of 100 and
                    // spriteHeight 20, that happens below y 380.
                    if (GameManager.StarShipHeight - transform.position.y > GameManager.DestroyYOffset + spriteHeight)
                    {
                        PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
                    }
                }
                else
                {
                    // Relative to the camera, the object is despawned once its world Y drops below
                    // -spriteHeight.
                    if (transform.position.y < -spriteHeight)
                    {
                        PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
                    }
                }
            }

            yield return null;
        }
    }

    public void ForceTrigger()
    {
        // Snapping back to the old base first makes Trigger read the base from there instead of
        // from a mid-bob position, so repeated calls do not ratchet the base upward.
        UnTrigger();
        Trigger();
    }

    void Trigger()
    {
        time = UnityEngine.Random.Range(minTime, maxTime);
        dirUp = true;

        if (globalPosition)
        {
            defaultHeight = transform.position.y;
        }
        else
        {
            defaultHeight = transform.localPosition.y;
        }

        // height is an absolute target: a base of 40 with a rolled rise of 15 gives 55.
        height = UnityEngine.Random.Range(minHeight, maxHeight) + defaultHeight;
    }

    void UnTrigger()
    {
        if(globalPosition)
        {
            transform.position = new Vector3(transform.position.x, defaultHeight, transform.position.z);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, defaultHeight, transform.localPosition.z) ;
        }
        // dirUp is left as it is here; Trigger sets it back to true.
        elapsed = 0;
    }

    void OnDespawned()
    {
        UnTrigger();
        // Stops the DistCheck loop so a pooled instance does not keep checking while inactive.
        StopAllCoroutines();
    }
}
