/*
 * Gives a pooled enemy or obstacle its collision, damage and destruction behaviour. When the pool
 * hands it out, OnSpawned starts the DistCheck coroutine and, if configured, creates the floating
 * loss-text UI. OnTriggerEnter then handles the destroy trigger, the ship, player weapons, enemy
 * weapons and pizzas, with rules that depend on the game state. Destruction goes through BlowUp,
 * which spawns explosion particles and then either plays shrink animations and delays FinalBlowUp
 * by their length or calls it at once. FinalBlowUp drops leftover heat, pays demolition cash and
 * returns the object to the Enemies pool, while the alreadyBlowingUp flag, cleared on spawn, makes
 * BlowUp act once per spawn.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Obstacle : MonoBehaviour{  
    /// <summary>
    /// Passed, with heatLoss, heatLossPerSecond, the object name, isHumanoid and cashOnDemolish, to
    /// StarShip.HitShip in HitShip.
    /// </summary>
    public float slowDown;
    public float heatLoss;
    /// <summary>
    /// When true, damage is sent every frame from Update while the ship stays inside the trigger,
    /// instead of once on entry.
    /// </summary>
    public bool heatLossPerSecond;
    public bool isHumanoid;
    /// <summary>
    /// Paid by DemolishCashCheck only when positive, a demolition license is held and the game is
    /// in normal flight.
    /// </summary>
    public int cashOnDemolish = 20;
    /// <summary>
    /// Deducted when the ship or a pizza hits this during delivery: it is passed negated, so 5
    /// becomes -5. Zero or less disables the deduction and the loss text.
    /// </summary>
    public int cashLostOnPizzaHit = 5;
    public bool blowUpOnScreenClear = true;
    public bool blowUpOnCollide;
    public bool blowUpOnSpecial;
    public bool blowUpOnDeliveryCollide;
    public bool blowUpOnDeliveryPizza;
    public string explosionSFX = string.Empty;
    public string explosionName = string.Empty;
    public bool explosionRotationMatch;
    public bool vertExplosion;
    public Vector3 explosionScale = Vector3.one;
    public Transform remnantObstacle;
    /// <summary>
    /// Added to GameManager.DestroyYOffset in DistCheck, so a positive value lets the obstacle fall
    /// further below the ship before it is despawned.
    /// </summary>
    public float overrideDestroyOffset;
    /// <summary>
    /// Bounds for the number of LeftoverHeat pickups. Integer Random.Range excludes the max, so 2
    /// and 5 give 2 to 4, and equal bounds give that value.
    /// </summary>
    public int minLeftoverHeat = 0;
    public int maxLeftoverHeat = 0;
    private int _leftoverHeat;

    /// <summary>
    /// With isSpecial true, FinalBlowUp always drops heat. With isSpecial false, it drops heat only
    /// when this flag is false.
    /// </summary>
    public bool leftoverHeatOnSpecialOnly = true;
    public Transform lossTextPosition;

    protected bool isVisible;
    private bool isInCollider = false;
    public bool destroyEnemyBullets = false;

    protected bool isSubEnemy = false;

    /// <summary>
    /// Number of frames DistCheck waits between height checks. It is randomised per instance so
    /// that many obstacles spread their checks over different frames.
    /// </summary>
    private int _randCheckInterval;
    
    protected tk2dBaseSprite _baseSprite;
    protected tk2dBaseSprite[] _allSprites;
    protected ShrinkageAnim _shrinkageAnim;
    protected ShrinkageAnim[] _allShrinks;
    /// <summary>
    /// Gates ship damage and player-weapon hits. It is reset to true on every spawn and exposed
    /// through IsHittable.
    /// </summary>
    protected bool isHittable = true;

    /// <summary>
    /// Set by BlowUp and cleared in OnSpawned.
    /// </summary>
    protected bool alreadyBlowingUp;

    private BezierController _bezierController;

    public UIFollowTarget followTarget;
    /// <summary>
    /// Copy of followTarget made under the centre UI anchor on each spawn. Its HUDText shows the
    /// red cash-loss text.
    /// </summary>
    private UIFollowTarget _spawnedFollowTarget;
    private HUDText _spawnedHUDText;

    protected Tow _towRef;
    private DeliveryTracker _deliveryTracker;

    protected virtual void Awake() {    // has to be awake. when an enemy spawns off the screen, it hits the "OnBecameInvisible"
                                        // function before "Start" is called, thus bypassing the distcheck
        _allSprites = GetComponentsInChildren<tk2dBaseSprite>();
        // _allShrinks keeps the same indices as the children found, with sub-obstacle entries set
        // to null so that BlowUp skips them. If no ShrinkageAnim exists at all, _allShrinks stays
        // null and BlowUp spawns a single explosion at the root instead.
        ShrinkageAnim[] shrinks = GetComponentsInChildren<ShrinkageAnim>();
        if (shrinks != null && shrinks.Length > 0) {
            _allShrinks = new ShrinkageAnim[shrinks.Length];
            for (int i = 0; i < shrinks.Length; i++) {
                if (shrinks[i].subObstacle) {
                    _allShrinks[i] = null;
                }
                else {
                    _allShrinks[i] = shrinks[i];
                }
            }
        }
        // A ShrinkageAnim on the root is what makes BlowUp delay the despawn by its overallTime.
        _shrinkageAnim = GetComponent<ShrinkageAnim>();
        _baseSprite = GetComponent<tk2dBaseSprite>();
        _towRef = GetComponent<Tow>();
    }

    public virtual void Start() {
        // Integer Random.Range excludes the max, so the interval is 14 to 18 frames.
        _randCheckInterval = Random.Range(14, 19);
        _leftoverHeat = Random.Range(minLeftoverHeat, maxLeftoverHeat);
    }

    public virtual void Update() {
        // OnTriggerEnter sets isInCollider and OnTriggerExit clears it, so damage runs only while
        // the ship overlaps the trigger.
        if (isInCollider && heatLossPerSecond && isHittable) {
            HitShip();
        }
    }

    /// <summary>
    /// Does nothing when this object has no BezierController.
    /// </summary>
    public virtual void AttachBezier(BezierSplineComponent _spline) {
        _bezierController = GetComponent<BezierController>();
        if (_bezierController != null) {
            _bezierController.Setup(_spline);
        }
    }
    public virtual void OnBecameVisible() {
        isVisible = true;
    }

    private void AchievementCheck() {
        
    }
	/// <summary>
	/// The destroy trigger blows the obstacle up in any game state. Other contacts are handled only
	/// in normal flight or delivery flight and are ignored in every other state.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other) 
	{
        if(other.tag == "EnemyDestroyTrigger")
        {
            BlowUp(false);
            return;
        }
		if (GameManager.GameState == GameManager.GAMESTATES.flyingNormal) 
		{	
            // A collider counts as visible if any of its renderers is on screen, and one with no
            // renderers is also accepted below. Player shots are therefore ignored when they are
            // off screen.
            Renderer[] colliderRenderers = other.gameObject.GetComponentsInChildren<Renderer>();
            bool colliderVisible = false;
            if (colliderRenderers != null)
            {
                foreach (Renderer r in colliderRenderers)
                {
                    if (r.isVisible)
                    {
                        colliderVisible = true;
                        break;
                    }
                }
            }

			// Plays the indestructible-impact sound for any contact in normal flight when the
			// obstacle is unhittable or has no blow-up flag set, in addition to the handling
			// below.
			if (!isHittable || (!blowUpOnCollide && !blowUpOnDeliveryCollide && !blowUpOnDeliveryPizza && !blowUpOnSpecial)) {
				GameManager.PlaySound("ProjectileImpactIndestructible", transform, false, 1);
			}

			// Ship contact is ignored while the ship is phase shifting or doing a barrel roll.
			if (other.gameObject == GameManager.StarShipObject && isHittable && !GameManager.StarShip.PhaseShifting && !GameManager.StarShip.ExecutingBarrelRoll ) {
				// Obstacles that deal damage per second defer it to Update by setting
				// isInCollider.
				if (!heatLossPerSecond) {
					HitShip();
				} else {
					isInCollider = true;
				}
				if (blowUpOnCollide) {
					BlowUp(false);
				}
                AchievementCheck();
			} 
            else 
			{
				// Player weapons only destroy the obstacle when blowUpOnSpecial is set, and that
				// blow-up counts as special for leftover heat.
				if (other.gameObject.tag == "UserWeapon" && isHittable) {
	            	if (colliderVisible || colliderRenderers == null || colliderRenderers.Length == 0) {
						if (blowUpOnSpecial) {
							BlowUp(true);
						}
                        AchievementCheck();
                        // The projectile is despawned only if it is meant to be destroyed on hit
                        // and is still spawned in the Projectiles pool, which avoids despawning it
                        // twice.
                        Projectile proj = other.gameObject.GetComponent<Projectile>();
                        if (proj != null && proj.destroyOnHit && PoolManager.Pools["Projectiles"].IsSpawned(other.transform))
                        {
                            PoolManager.Pools["Projectiles"].Despawn(other.transform);
                        }
					}
				} 
                else if (other.gameObject.tag == "EnemyWeapon" && destroyEnemyBullets) {
                    Projectile proj = other.gameObject.GetComponent<Projectile>();
                    if (proj != null && proj.destroyOnHit && PoolManager.Pools["Projectiles"].IsSpawned(other.transform))
                    {
                        PoolManager.Pools["Projectiles"].Despawn(other.transform);
                    }
                }
			}
		} 
		else if (GameManager.GameState == GameManager.GAMESTATES.flyingDelivery) {
            // In delivery flight, any contact other than the destroy trigger plays the
            // wrong-target sound before the checks below.
            GameManager.PlaySound("WrongTarget", null, true, 1.0f);
			if (other.gameObject == GameManager.StarShipObject && blowUpOnDeliveryCollide) {
				BlowUp(false);
                AchievementCheck();
				// The flawless status is cancelled only when a DeliveryTracker can be found.
				if (FindDeliveryTracker()) {
					_deliveryTracker.CancelFlawless();
				}
                if (cashLostOnPizzaHit > 0)
                {
                    // Both the cash penalty and the red loss text use cashLostOnPizzaHit. The text
                    // appears only if OnSpawned created the UI, and the follow target is disabled
                    // before the text is added.
                    GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(-cashLostOnPizzaHit, false, "PERFECT!");
                    if (lossTextPosition != null && followTarget != null && _spawnedHUDText != null) {
                        _spawnedFollowTarget.enabled = false;
                        _spawnedHUDText.Add("-$" + cashLostOnPizzaHit.ToString(), Color.red, 0.0f);
                    }
                }
			}
			else if (other.tag == "Pizza") {
                // PIZZA CRASH!
				if (blowUpOnDeliveryPizza) {
					BlowUp(false);
				}
                AchievementCheck();
				if (FindDeliveryTracker()) {
					_deliveryTracker.CancelFlawless();
				}
                if (cashLostOnPizzaHit > 0)
                {
                    GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(-cashLostOnPizzaHit, false, "PERFECT!");
                    if (lossTextPosition != null && followTarget != null) {
                        _spawnedFollowTarget.enabled = false;
                        _spawnedHUDText.Add("-$" + cashLostOnPizzaHit.ToString(), Color.red, 0.0f);
                    }
                }
			}
		}
	}
	
    /// <summary>
    /// Called by the pool on return. Clears the per-spawn flags, starts the countdown on the
    /// spawned UI and stops DistCheck along with any pending FinalBlowUpDelay.
    /// </summary>
    public virtual void OnDespawned() {
        isVisible = false;
        isInCollider = false;
        if (_spawnedFollowTarget != null)
        {
            DestroyUIAfterSeconds despawnUI = _spawnedFollowTarget.GetComponent<DestroyUIAfterSeconds>();
            if (despawnUI != null)
            {
                despawnUI.Countdown();
            }
        }
        StopAllCoroutines();
    }

    /// <summary>
    /// Caches the tracker found under GameManager.ChunkPool and returns whether one is available. A
    /// failed lookup is retried on the next call.
    /// </summary>
    private bool FindDeliveryTracker() {
        if (_deliveryTracker == null) {
            _deliveryTracker = GameManager.ChunkPool.GetComponentInChildren<DeliveryTracker>();
        }

        if (_deliveryTracker != null) {
            return true;
        }
        else {
            return false;
        }
    }

	public virtual void OnSpawned() {
        alreadyBlowingUp = false;
		// Coroutines cannot start on an inactive object. Starting it by name lets ParentedObstacle
		// stop it with StopCoroutine("DistCheck").
		if (gameObject.activeSelf) {
			StartCoroutine("DistCheck");
		}
        // Shows the sprites again that a previous BlowUp hid.
        if (_allSprites != null)
        {
            foreach (tk2dBaseSprite sprite in _allSprites)
            {
                sprite.renderer.enabled = true;
            }
        }
        isHittable = true;

        // get UIFollowTarget if it exists
        if (followTarget != null) {
            // Creates a new loss-text UI on every spawn that targets lossTextPosition. The UI
            // camera is taken from two levels above the new object.
            GameObject uiGo = NGUITools.AddChild(GameManager.CenterUIAnchor.gameObject, followTarget.gameObject);
            _spawnedHUDText = uiGo.GetComponentInChildren<HUDText>();
            _spawnedFollowTarget = uiGo.GetComponent<UIFollowTarget>();
            _spawnedFollowTarget.gameCamera = Camera.main;
            _spawnedFollowTarget.uiCamera = uiGo.transform.parent.parent.GetComponent<Camera>();
           _spawnedFollowTarget.target = lossTextPosition;
            _spawnedFollowTarget.enabled = true;
        }
        // Leftover heat is rolled again for each reuse from the pool.
        _leftoverHeat = Random.Range(minLeftoverHeat, maxLeftoverHeat);
	}	

	/// <summary>
	/// Returns the AnimationOneShot of the last explosion spawned. It returns null when already
	/// blowing up, when no explosion is named, or when the particle has no AnimationOneShot.
	/// </summary>
	public virtual AnimationOneShot BlowUp(bool isSpecial, bool noMoney = false) {      // added isSpecial bool 7/16
        if (alreadyBlowingUp)
        {
            return null;
        }
        AnimationOneShot explosion = null;
        alreadyBlowingUp = true;

        if (explosionSFX != string.Empty)
        {
            GameManager.PlaySound(explosionSFX, transform, false, 1f);
        }
		
		if (isHumanoid) {
			GameManager.LevelManagerRef.TheHeadSelector.SetRandomHead(true);
		}

        if (explosionName != string.Empty)
        {
            // Spawns one explosion per non-sub-obstacle shrink part, each scaled by that part's
            // explosionScale. Every explosion follows this transform.
            if (_allShrinks != null)
            {
                foreach (ShrinkageAnim shrink in _allShrinks)
                {
                    if (shrink != null)
                    {
                        Transform explTrans = PoolManager.Pools["Particles"].Spawn(explosionName, shrink.transform.position, Quaternion.identity);
                        // vertExplosion takes precedence over explosionRotationMatch. Without
                        // either, the explosion is unrotated.
                        if (vertExplosion)
                        {
                            explTrans.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
                        }
                        else if (explosionRotationMatch)
                        {
                            explTrans.rotation = transform.rotation;
                        } else {
                            explTrans.rotation = Quaternion.identity;
                        }
                        explTrans.localScale = shrink.explosionScale;
                        explosion = explTrans.GetComponent<AnimationOneShot>();
                        if (explosion != null)
                        {
                            explosion.follower = transform;
                        }
                    }
                }
            }
            else 
            {
                Transform explTrans = PoolManager.Pools["Particles"].Spawn(explosionName, transform.position, Quaternion.identity);
                if (explTrans != null)
                {
                    if (vertExplosion) {
                        explTrans.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
                    }
                    else if (explosionRotationMatch) {
                        explTrans.rotation = transform.rotation;
                    } else {
                        explTrans.rotation = Quaternion.identity;
                    }
                    explTrans.localScale = explosionScale;
                    explosion = explTrans.GetComponent<AnimationOneShot>();
                    if (explosion != null)
                    {
                        explosion.follower = transform;
                    }
                }
            }
        }
		
        if (_shrinkageAnim != null)
        {
            // When a shrink animation exists, despawn waits for its overallTime so it can play.
            StartCoroutine(FinalBlowUpDelay(isSpecial, _shrinkageAnim.overallTime, noMoney));
            // Parts with a non-sub-obstacle shrink animate, while all other sprites, including
            // sub-obstacle parts, are hidden at once.
            if (_allSprites != null)
            {
                ShrinkageAnim shrink = null;
                foreach (tk2dBaseSprite sprite in _allSprites)
                {
                    shrink = sprite.GetComponent<ShrinkageAnim>();
                    if (shrink != null && !shrink.subObstacle)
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
            // Without a root shrink animation, the obstacle is paid out and despawned within this
            // call.
            FinalBlowUp(isSpecial, noMoney);
        }
        if (explosion != null)
        {
            return explosion;
        }

        return null;
	}

    /// <summary>
    /// StopAllCoroutines in OnDespawned cancels this, so an obstacle despawned during the delay
    /// never reaches FinalBlowUp.
    /// </summary>
    protected virtual IEnumerator FinalBlowUpDelay(bool isSpecial, float delay, bool noMoney = false)
    {
        yield return new WaitForSeconds(delay);
        FinalBlowUp(isSpecial, noMoney);
    }

    public virtual void FinalBlowUp(bool isSpecial, bool noMoney = false)
    {
        // For example, with leftoverHeatOnSpecialOnly true, a ship-collision blow-up (isSpecial
        // false) drops nothing, while a weapon blow-up (isSpecial true) drops heat.
        if ((!leftoverHeatOnSpecialOnly && !isSpecial) || isSpecial)
        {
            SpawnLeftoverHeat();
        }
        // A micropause happens on every blow-up except while EmrModeActive is set.
        if (!GameManager.LevelManagerRef.EmrModeActive) {
            GameManager.Micropause();
        }
        if (!noMoney)
        {
            DemolishCashCheck();
        }

        PoolManager.Pools["Enemies"].Despawn(transform);
    }

    /// <summary>
    /// Despawns each Crate under this object. DistCheck calls it for towing obstacles before
    /// despawning them.
    /// </summary>
    protected void RemoveCrates()
    {
        Crate[] crates = GetComponentsInChildren<Crate>();
        if (crates != null)
        {
            foreach (Crate crate in crates)
            {
                crate.DoDespawn();
            }
        }
    }

    /// <summary>
    /// True if the root renderer or any child renderer is visible to any camera.
    /// </summary>
    private bool HasVisibleComponent()
    {
        if (renderer != null && renderer.isVisible)
        {
            return true;
        }
        Renderer[] allRenders = GetComponentsInChildren<Renderer>();
        if (allRenders == null)
        {
            return false;
        }
        for (int i = 0; i < allRenders.Length; i++)
        {
            if (allRenders[i].isVisible)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys only spawned obstacles that have screen clear enabled and something on screen. It
    /// skips the sound, the shrink delay, the micropause and alreadyBlowingUp, and drops leftover
    /// heat whatever leftoverHeatOnSpecialOnly says.
    /// </summary>
    public virtual void ScreenClearDestroy() {
        if (PoolManager.Pools["Enemies"].IsSpawned(transform) && blowUpOnScreenClear) {
            if (!HasVisibleComponent())
            {
                return;
            }
            if (explosionName != string.Empty)
            {
                PoolManager.Pools["Particles"].Spawn(explosionName, transform.position, Quaternion.identity);
            }
            SpawnLeftoverHeat();
            DemolishCashCheck();
            PoolManager.Pools["Enemies"].Despawn(transform);
        }
    }

    /// <summary>
    /// Removes the obstacle without heat or cash. The explosion is shown only for visible obstacles
    /// that have screen clear enabled.
    /// </summary>
    public virtual void AllDestroyRemove()
    {
        if (PoolManager.Pools["Enemies"].IsSpawned(transform))
        {
            if (blowUpOnScreenClear && HasVisibleComponent() && explosionName != string.Empty)
            {
                PoolManager.Pools["Particles"].Spawn(explosionName, transform.position, Quaternion.identity);
            }
            PoolManager.Pools["Enemies"].Despawn(transform);
        }
    }

	protected void DemolishCashCheck() {
        if (cashOnDemolish > 0 && GameManager.DemolitionLicense && GameManager.GameState == GameManager.GAMESTATES.flyingNormal) {
            GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(cashOnDemolish, false, "PERFECT!");
		}
	}

	/// <summary>
	/// Each pickup lands at a random point within 10 units in x and y of this obstacle, at the same
	/// depth. A _leftoverHeat of 0 spawns none.
	/// </summary>
	protected void SpawnLeftoverHeat() {
		if (_leftoverHeat > 0) {
			for (int i = 0; i < _leftoverHeat; i++) {
				float vertOffset = Random.Range(-10.0f, 10.0f);
				float horzOffset = Random.Range(-10.0f, 10.0f);
				PoolManager.Pools["Helpers"].Spawn("LeftoverHeat", new Vector3(transform.position.x + horzOffset, transform.position.y + vertOffset, transform.position.z), Quaternion.identity);
			}
		}
	}

	/// <summary>
	/// Each cycle waits _randCheckInterval frames, checks, then waits one more frame. Example: ship
	/// height 500, obstacle at y 300, DestroyYOffset 150 and override 0 give 200 &gt; 150, so the
	/// obstacle is despawned.
	/// </summary>
	protected IEnumerator DistCheck() {
		while (true) {
			int i = 0;
			while (i < _randCheckInterval) {
				yield return null;
				i++;
			}
			if (GameManager.StarShipHeight - transform.position.y > GameManager.DestroyYOffset + overrideDestroyOffset) {
                if (_towRef != null) {
                    RemoveCrates();
                }
				PoolManager.Pools["Enemies"].Despawn(transform);
			}
			yield return null;
		}
	}
 
	void OnTriggerExit(Collider other) {	// if player exits the box collider, then stop decreasing HP
		if (heatLossPerSecond && other.gameObject == GameManager.StarShipObject) {
			isInCollider = false;
		}
	}

    /// <summary>
    /// Does nothing for an inactive object.
    /// </summary>
    public virtual void ForceDespawn() {
        if (gameObject.activeSelf) {
            PoolManager.Pools["Enemies"].Despawn(transform);
        }
    }

	/// <summary>
	/// Sends this obstacle's damage settings and name to the ship.
	/// </summary>
	public virtual void HitShip() {
		GameManager.StarShip.HitShip(heatLoss, slowDown, heatLossPerSecond, gameObject.name, isHumanoid, cashOnDemolish);
	}

    public bool IsHittable
    {
        get { return isHittable; }
        set { isHittable = value; }
    }
}
