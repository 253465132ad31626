using UnityEngine;
using System.Collections;

/// <summary>
/// Fires once per spawn: the hit is latched in OnTriggerEnter and handled in LateUpdate, then the
/// collider stays off until OnSpawned re-enables it.
/// </summary>
public class MegaResetTrigger : BaseTrigger
{
    private BoxCollider _collider;
    private bool _run;

    void Awake()
    {
        //GetReferences
        _collider = GetComponent<BoxCollider>();
    }

    void OnSpawned()
    {
        //Reset stuffs
        _collider.enabled = true;
        _run = false;
    }

    void OnDespawned()
    {
        StopAllCoroutines();
    }

    void OnTriggerEnter(Collider other)
    {
        // && binds tighter than ||, so a direct hit by the ship object always counts, while the
        // parent, tag and name filters only apply to children of the ship.
        if (other.gameObject == GameManager.StarShipObject ||
            other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")
        {
            _run = true;
        }
    }

    void LateUpdate()
    {
        if (_run)
        {
            //Turn off collider so this trigger doesn't run twice...
            _collider.enabled = false;
            // MegaReset runs before the chunk pass, which waits one frame so it sees the chunks as
            // they stand after the reset.
            GameManager.MegaReset(transform.parent);

            StartCoroutine(OneDelay());
            _run = false;
        }
    }

    /// <summary>
    /// Walks every Chunk under the grandparent one frame after the reset, then clears PrepForMega.
    /// </summary>
    IEnumerator OneDelay()
    {
        yield return null;

        //Find all chunks and override
        Chunk[] chunks = transform.parent.parent.GetComponentsInChildren<Chunk>();

        if (chunks != null && chunks.Length > 0)
        {
            foreach (Chunk c in chunks)
            {
                c.OverrideYTop();
            }
        }

        GameManager.LevelManagerRef.PrepForMega = false;
    }
}
