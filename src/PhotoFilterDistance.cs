/*
 * Drives the follow camera's shared CC_PhotoFilter by the ship's height relative to this marker:
 * off outside outerDistance, full maxDensity within innerDistance, and a linear ramp between.
 * inRange records whether the ship is in this marker's outer band, so the marker switches the
 * filter off only when the ship leaves its own band.
 */
using UnityEngine;

public class PhotoFilterDistance : MonoBehaviour
{
    public Color filterColor = Color.white;
    [Range(0f, 1f)]
    public float maxDensity = 0.5f;
    public float outerDistance = 500f;
    public float innerDistance;
    private CC_PhotoFilter filterRef;
    private bool inRange;

    // Use this for initialization
    void Start()
    {
        // GameManager.FollowCam must already be available when Start runs.
        filterRef = GameManager.FollowCam.photoFilterRef;
    }

    // Update is called once per frame
    void Update()
    {
		float origin = transform.position.y;

        // Leaving the outer band switches the shared filter off; another marker's band may hold it.
        if (GameManager.StarShipHeight < origin - outerDistance || GameManager.StarShipHeight > origin + outerDistance)
        {
            if(inRange)
            {
                filterRef.enabled = false;
                inRange = false;
            }
        }
        else
        {
            inRange = true;
            // An innerDistance of 0 disables the full-density band and leaves only the ramp, which
            // reaches maxDensity exactly at the marker's height.
            if (innerDistance > 0f && GameManager.StarShipHeight > origin - innerDistance && GameManager.StarShipHeight < origin + innerDistance)
            {
                if (!filterRef.enabled)
                {
                    filterRef.enabled = true;
                }

                if(filterRef.color != filterColor)
                {
                    filterRef.color = filterColor;
                }

                if(filterRef.density != maxDensity)
                {
                    filterRef.density = maxDensity;
                }
            }
            else
            {
                if (!filterRef.enabled)
                {
                    filterRef.enabled = true;
                }

                if (filterRef.color != filterColor)
                {
                    filterRef.color = filterColor;
                }

                // Density ramps from 0 at the outer edge to maxDensity at the inner edge. Example:
                // origin 1000, outer 500, inner 100, ship at 700: maxDist 400, curDist 200, so
                // density is half of maxDensity.
                float maxDist = 0f;
                float curDist = 0f;

                if (GameManager.StarShipHeight <= origin)
                {
                    maxDist = (origin - innerDistance) - (origin - outerDistance);
                    curDist = GameManager.StarShipHeight - (origin - outerDistance);
                    filterRef.density = Mathf.Lerp(0f, maxDensity, curDist / maxDist);
                }
                else
                {
                    // Mirrors the ramp above the marker, measuring from the upper outer edge
                    // downward.
                    maxDist = (origin + outerDistance) - (origin + innerDistance);
                    curDist = (origin + outerDistance) - GameManager.StarShipHeight;
                    filterRef.density = Mathf.Lerp(0f, maxDensity, curDist / maxDist);
                }
            }
        }
    }

    /// <summary>
    /// Turns off the shared filter on despawn inside the band so the tint does not stay behind.
    /// </summary>
    void OnDespawned()
    {
        if(inRange)
        {
            filterRef.enabled = false;
            inRange = false;
        }
    }

    /// <summary>
    /// Draws the outer band in cyan and the inner band in red, each Screen.width wide.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(transform.position, new Vector3(Screen.width, outerDistance * 2f, 1f));
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(Screen.width, innerDistance * 2f, 1f));
    }
}
