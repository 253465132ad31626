/*
 * Pooled projectile that flies along its local up axis each frame, optionally adding the ship's
 * vertical speed, and despawns to the Projectiles pool when off screen or, for enemy shots, on a
 * qualifying hit. OnSpawned starts a visibility check loop, and OnDespawned stops it and spawns
 * effectOnDestroy into the Particles pool. Only non-player projectiles react to triggers here.
 */
using UnityEngine;
using PathologicalGames;

public class Projectile : MonoBehaviour
{
    #region Member

    #region Definition

    public enum DIR
    {
        up,
        down
    }

    #endregion

    #region Public

    public Renderer assignedRenderer;
    public bool damagesPlayer;
    public string[] nonPlayerDestroyTags;
    /// <summary>
    /// Player projectiles ignore OnTriggerEnter here.
    /// </summary>
    public bool playerProjectile = true;
    public float speed = 0f;
    public float damage;
    public bool destroyOnHit = false;
    public bool additiveToPlayerSpeed = true;
    public Transform effectOnDestroy;
    public float playerSpeedDecreasePct;
    public DIR direction;
    public Color particleColor = Color.white;

    #endregion

    #region Private

    private float _realSpeed;
    private Vector3 _realDir;

    #endregion

    #endregion

    #region MonoBehaviour Functions

    // Use this for initialization
    void Start()
    {
        // Falls back to this object's renderer for the visibility check.
        if (assignedRenderer == null)
        {
            assignedRenderer = GetComponent<Renderer>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        //Calculate realSpeed
        if (additiveToPlayerSpeed)
        {
            // Works out to speed + VertSpeed × (1 + CurrentFreewayModifier); speed 100, VertSpeed
            // 200 and modifier 0.5 give 400 units per second.
            _realSpeed = speed + GameManager.StarShip.VertSpeed + (GameManager.StarShip.CurrentFreewayModifier * GameManager.StarShip.VertSpeed);
        }
        else
        {
            _realSpeed = speed;
        }

        // Moves in local space, so the object's rotation decides the flight direction.
        transform.Translate(Vector3.up * _realSpeed * Time.deltaTime, Space.Self);
    }

    private void OnSpawned()
    {
        StartCoroutine(CheckVisible());
    }

    private void OnDespawned()
    {
        //spawn and place effect if any
        StopAllCoroutines();
        if (effectOnDestroy != null)
        {
            PoolManager.Pools["Particles"].Spawn(effectOnDestroy, transform.position, transform.rotation);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        //if not user projectile
        if (!playerProjectile)
        {
            //if it hits the ship and the ship is not invulnerable
            if (other.transform.parent == GameManager.StarShipObject.transform && !GameManager.StarShip.PhaseShifting && damagesPlayer && !GameManager.StarShip.ExecutingBarrelRoll)
            {
                GameManager.StarShip.HitShip(damage, playerSpeedDecreasePct, false, gameObject.name, false, 0);
                if (destroyOnHit)
                {
                    PoolManager.Pools["Projectiles"].Despawn(transform);
                }
            } else if(other.gameObject.tag == "UserWeapon")
            {
                if (destroyOnHit)
                {
                    PoolManager.Pools["Projectiles"].Despawn(transform);
                }
            } else if(nonPlayerDestroyTags.Length > 0)
            {
                if (destroyOnHit)
                {
                    for (int i = 0; i < nonPlayerDestroyTags.Length; ++i)
                    {
                        if (other.gameObject.tag == nonPlayerDestroyTags[i])
                        {
                            PoolManager.Pools["Projectiles"].Despawn(transform);
                            break;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region IEnumerators

    /// <summary>
    /// Checks visibility once every 18 frames: 17 waits, the check, then one more yield;
    /// OnDespawned stops this loop.
    /// </summary>
    private System.Collections.IEnumerator CheckVisible()
    {
        while (true)
        {
            for(int i = 0; i < 17; ++i)
            {
                yield return null;
            }
            
            if (!assignedRenderer.isVisible)
            {
                PoolManager.Pools["Projectiles"].Despawn(transform);
            }
            yield return null;
        }
    }
    #endregion
}
