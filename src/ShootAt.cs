/*
 * Fires pooled projectiles at random intervals between minRate and maxRate seconds. Each shot
 * spawns from the Projectiles pool at originPoint and turns toward destinationPoint when there is
 * one. Start defaults the origin to this transform and, if destinationIsPlayer is set, aims at the
 * ship.
 */
using UnityEngine;

public class ShootAt : MonoBehaviour {
    public Transform originPoint;
    public Transform destinationPoint;
    public bool destinationIsPlayer = false;
    public GameObject projectile;
    public float minRate;
    public float maxRate;

    private float timer = 0;
    /// <summary>
    /// -1 means no interval has been rolled yet, so the next Update rolls one.
    /// </summary>
    private float newRate = -1;

	// Use this for initialization
	void Start () {
        if (originPoint == null)
        {
            originPoint = transform;
        }

        if (destinationIsPlayer)
        {
            destinationPoint = GameManager.StarShipObject.transform;
        }

	}

	// Update is called once per frame
	void Update () {
        if (newRate < 0)
        {
            newRate = Random.Range(minRate, maxRate);
        }

        // The timer keeps running while shots are blocked by visibility, so the first visible
        // frame after the interval fires at once.
        timer += Time.deltaTime;

        // Fires only while this turret is visible and its target, if it has one, is visible too.
        if (timer > newRate && renderer.enabled && (destinationPoint == null || destinationPoint.renderer.enabled))
        {
            // Clearing newRate makes the next frame roll a fresh interval.
            newRate = -1;
            timer = 0;
            Transform shot = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(projectile.transform, originPoint.position, transform.rotation);

            //Point to destination
            if (destinationPoint != null)
            {
                Vector3 dest = destinationPoint.position;
                // Copying the shot's z keeps the aim direction in the XY plane.
                dest.z = shot.position.z;


                Vector3 dir = dest - shot.position;
                float angle = Mathf.Atan2(dir.y, dir.x);
                // Atan2 measures from +X, and subtracting 90 makes the shot's local up face the
                // target. A target straight above gives 90 - 90 = 0 degrees.
                shot.rotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg - 90);
            }
        }
	}

    void OnDespawned()
    {
        timer = 0;
        // A reused instance starts with a fresh interval and an empty timer.
        newRate = -1;
    }
}
