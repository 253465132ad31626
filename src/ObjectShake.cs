/*
 * Jitters the object's world x and y by random amounts in bursts lasting duration, taking one step
 * every timeBetweenShakes seconds, while z stays at its Start value.
 */
using UnityEngine;

public class ObjectShake : MonoBehaviour
{
    public float magnitude;
    public float duration;
    public float timeBetweenShakes;
    public bool resetLocalPosOnSpawn;

    private float elapsed;
    private float z;
    private float elapsedBetween;
    private Vector3 offset;
    /// <summary>
    /// Vector3.one marks that no local position has been recorded yet.
    /// </summary>
    Vector3 defaultLocalPos = Vector3.one;

    void Start()
    {
        z = transform.position.z;
    }

    void OnSpawned()
    {
        // Needs resetLocalPosOnSpawn: the first spawn records the local position, and later spawns
        // restore it and discard the old offset.
        if (resetLocalPosOnSpawn && defaultLocalPos != Vector3.one)
        {
            transform.localPosition = defaultLocalPos;
            offset = Vector3.zero;
        }
        else if(resetLocalPosOnSpawn && defaultLocalPos == Vector3.one)
        {
            defaultLocalPos = transform.localPosition;
        }
    }

    void LateUpdate()
    {
        elapsedBetween += Time.deltaTime;

        if (elapsedBetween >= timeBetweenShakes)
        {

            if (elapsed >= duration)
            {
                elapsed = 0;
            }

            if (elapsed < duration)
            {
                elapsed += Time.deltaTime;

                float percentComplete = elapsed / duration;

                // The damper stays at 1 for the first three quarters of a burst, then falls
                // linearly to 0; at 87.5% it is 1 - (3.5 - 3) = 0.5.
                float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

                float sinX = Random.value * 2.0f - 1.0f;
                float sinY = Random.value * 2.0f - 1.0f;

                sinX *= magnitude * damper;
                sinY *= magnitude * damper;

                // The last offset is taken back before the new one is added, so the object shakes
                // about its own place.
                transform.position = new Vector3(transform.position.x - offset.x + sinX, transform.position.y - offset.y + sinY, z);
                offset = new Vector3(sinX, sinY, 0f);
            }
            // Only the current frame's deltaTime is added to elapsed, so one burst spans several
            // shake steps.
            elapsedBetween = 0.0f;
        }
    }

    void OnDespawned()
    {
        elapsed = 0;
        elapsedBetween = 0.0f;
    }
}
