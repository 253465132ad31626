/*
 * Variant of Obstacle that is hidden in place rather than returned to the pool when destroyed, and
 * that never despawns itself by distance. Marking itself as a sub-enemy lets BlowUp run even when
 * the object is not a spawned pool instance. After FinalBlowUp it hides its renderers and ignores
 * triggers until OnDespawned restores them. SpawnRemnant puts remnantObstacle into the Enemies
 * pool at its position.
 */
using UnityEngine;
using PathologicalGames;

public class ParentedObstacle : Obstacle {

    /// <summary>
    /// Collected before base.Awake and used both to hide the sprites and to restore them.
    /// </summary>
    tk2dBaseSprite[] childSprites;
    private bool hidden = false;
	// Use this for initialization
    protected override void Awake() {
        childSprites = GetComponentsInChildren<tk2dBaseSprite>();
        isSubEnemy = true;
        base.Awake();
    }

    public override void OnSpawned() {
        base.OnSpawned();
        // Stops by name the DistCheck that base.OnSpawned started by name, so the object is never
        // despawned by height.
        StopCoroutine("DistCheck");
    }

    public void SpawnRemnant() {
        PoolManager.Pools["Enemies"].Spawn(remnantObstacle, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// A hidden, already destroyed object ignores all collisions.
    /// </summary>
    public override void OnTriggerEnter(Collider other) {
        if (!hidden) {
            base.OnTriggerEnter(other);
        }
    }

    public override AnimationOneShot BlowUp(bool isSpecial, bool noMoney = false) {
        if (alreadyBlowingUp)
        {
            return null;
        }
        alreadyBlowingUp = true;
        // alreadyBlowingUp is set before this check, so later calls also return null. Objects not
        // spawned in Enemies are skipped unless they are sub-enemies.
        if (!PoolManager.Pools["Enemies"].IsSpawned(transform) && !isSubEnemy) {
            return null;
        }
        if (explosionSFX != string.Empty)
        {
            GameManager.PlaySound(explosionSFX, transform, false, 1f);
        }
        // Unlike the base version, explosions here ignore explosionRotationMatch, get no follower,
        // and the method always returns null.
        if (explosionName != string.Empty)
        {
            if (_allShrinks != null)
            {
                foreach (ShrinkageAnim shrink in _allShrinks)
                {
                    if (shrink != null)
                    {
                        Transform explTrans = PoolManager.Pools["Particles"].Spawn(explosionName, shrink.transform.position, Quaternion.identity);
                        explTrans.rotation = Quaternion.identity;
                        if (vertExplosion)
                        {
                            explTrans.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
                        }
                        explTrans.localScale = shrink.explosionScale;
                    }
                }
            }
            else 
            {
                Transform explTrans = PoolManager.Pools["Particles"].Spawn(explosionName, transform.position, Quaternion.identity);
                explTrans.rotation = Quaternion.identity;
                if (vertExplosion) {
                    explTrans.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
                }
                explTrans.localScale = explosionScale;
            }
        }

        if (_shrinkageAnim != null)
        {
            StartCoroutine(FinalBlowUpDelay(isSpecial, _shrinkageAnim.overallTime, noMoney));
            if (_allSprites != null)
            {
                ShrinkageAnim shrink = null;
                foreach (tk2dBaseSprite sprite in _allSprites)
                {
                    shrink = sprite.GetComponent<ShrinkageAnim>();
                    // Every sprite with a ShrinkageAnim shrinks, sub-obstacle parts included.
                    if (shrink != null)
                    {
                        shrink.Shrink();
                    }
                    else
                    {
                        sprite.renderer.enabled = false;
                    }
                }
            }
        }
        else
        {
            FinalBlowUp(isSpecial, noMoney);
        }
        return null;
    }

    /// <summary>
    /// Spawns another explosion, then handles heat, the micropause and cash as the base does. It
    /// then hides the renderers and sets hidden instead of despawning.
    /// </summary>
    public override void FinalBlowUp(bool isSpecial, bool noMoney = false) {
        if (explosionName != string.Empty)
        {
            PoolManager.Pools["Particles"].Spawn(explosionName, transform.position, Quaternion.identity);
        }
        if ((!leftoverHeatOnSpecialOnly && !isSpecial) || isSpecial)
        {
            SpawnLeftoverHeat();
        }
        if (!GameManager.LevelManagerRef.EmrModeActive) {
            GameManager.Micropause();
        }
        if (!noMoney)
        {
            DemolishCashCheck();
        }
        if (renderer != null) {
            renderer.enabled = false;
        }
        if (childSprites != null) {
            foreach (tk2dBaseSprite sprite in childSprites) {
                sprite.renderer.enabled = false;
            }
        }
        hidden = true;
    }

    /// <summary>
    /// Re-enables what FinalBlowUp hid before the base method clears the shared state.
    /// </summary>
    public override void OnDespawned() {
        if (renderer != null) {
            renderer.enabled = true;
        }
        if (childSprites != null)
        {
            foreach (tk2dBaseSprite sprite in childSprites)
            {
                sprite.renderer.enabled = true;
            }
        }
        hidden = false;
        base.OnDespawned();
    }
}
