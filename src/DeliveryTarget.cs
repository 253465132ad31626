/*
 * A pooled delivery target that counts pizzas thrown into its trigger against an order total and
 * pays cash for each delivery. It also charges a penalty when the starship touches it, or when a
 * pizza lands on it while it is inactive. On spawn, OnSpawned activates the target through
 * SpawnActions, unless managed is set, in which case DeliveryTargetAssignment makes that call.
 * SpawnActions creates the order panel, reports the order count to the shared DeliveryTracker and
 * starts the distance check that despawns the target once the ship has passed it. Each pizza is
 * scored one frame after it enters, and OnDespawned clears the per-spawn state and UI so the
 * pooled object can be reused.
 */
using UnityEngine;
using System;
using System.Collections;

public class DeliveryTarget : HelperObject 
{
	
	public int orderTotal = 1;
    public bool randTotal = false;
    public int minTotal = 0;
    public int maxTotal = 0;
    public Transform topAnchor;
    public bool managed = false;
	public GameObject deliveryPanelPrefab;
	public Transform cashLossPosition;
	public GameObject cashLossPrefab;
    public bool poolSpawned = true;
    public int cashPerDelivery = 100;
    public int cashLostOnNonDelivery = 10;
    public DeliveryTracker deliveryTracker;
    public bool isHumanoid = false;
    public SpriteRenderer humanoidHead;
    public Renderer humanoidBubble;
    public bool spaceMonster = false;
    public bool parentIsPrefab = false;
    public bool sector3and4;

    /// <summary>
    /// Holds the inspector value of cashPerDelivery, captured in Awake, so the sector doubling in
    /// OnSpawned always starts from it rather than compounding across respawns.
    /// </summary>
    private int baseCashPerDelivery = 50;

    private Person _person;

	private int currentCount = 0;
	private Transform deliveryGoalTransform;
	private DeliveryGoal deliveryGoal;
	private int _randCheckInterval;
	private Animator _animator;
    public Renderer humanRenderer;
    private bool _checkVisible = false;
    private bool _firstDelivered = false;

	private	bool gameOver = false;
    private bool hasPlayerCollided = false;
    private bool activeTarget = false;

    private GameObject cashLossObject;
    private HUDText _spawnedHUDText;
	
	// Use this for initialization
	void Awake () 
	{
		// Integer Random.Range excludes the upper bound, so each target waits 11 to 13 frames
		// between distance checks, and different targets need not check on the same frame.
		_randCheckInterval = UnityEngine.Random.Range (11, 14);
        

        if (isHumanoid)
        {
            _animator = GetComponent<Animator>();
            _person = GetComponent<Person>();
        }

        // A humanoid missing its Animator, Person or humanRenderer is downgraded to a plain target
        // and its bubble is hidden, so later code that dereferences _person and humanRenderer only
        // runs when all of them are present.
        if (isHumanoid)
        {
            if (_animator == null || humanRenderer == null || _person == null)
            {
                isHumanoid = false;
                if (humanoidBubble != null)
                {
                    humanoidBubble.enabled = false;
                }
            }
        }

        baseCashPerDelivery = cashPerDelivery;
	}

    void OnTriggerEnter(Collider other)
	{

        
        // Only objects tagged Pizza that carry a ThrownPizza are scored; once gameOver is set,
        // pizzas are ignored here.
        if (other.tag == "Pizza" && !gameOver)
        {
            ThrownPizza thisPizza = other.GetComponent<ThrownPizza>();

            if (thisPizza != null)
            {
                // Runs check in the next frame to see if increment is needed
                StartCoroutine(TriggerDelay(thisPizza));
            }
        }
        else if (other.gameObject == GameManager.StarShipObject || (other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger"))
        {
            // The penalty for touching the starship is charged at most once per spawn because
            // OnSpawned clears hasPlayerCollided; the floating text only appears when OnSpawned
            // built the HUD text object.
            if (!hasPlayerCollided)
            {
                GameManager.PlaySound("WrongTarget", null, true, 1.0f);
                if (_spawnedHUDText != null)
                {
                    _spawnedHUDText.Add("-$" + cashLostOnNonDelivery.ToString(), Color.red, 0f);
                }
                GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(-cashLostOnNonDelivery, false, "PERFECT!");
                hasPlayerCollided = true;
            }
        }
        
	}

    void Update()
    {
        // An active humanoid calls _person.SetTarget on the first frame its renderer is visible;
        // _checkVisible keeps this to one call until OnDespawned resets it.
        if (isHumanoid && activeTarget && !_checkVisible)
        {
            if (humanRenderer.isVisible)
            {
                _checkVisible = true;
                _person.SetTarget();
            }
        }
    }

    IEnumerator TriggerDelay(ThrownPizza thisPizza)
    {
        // The pizza is removed and scored one frame after it entered the trigger.
        yield return null;

        thisPizza.Remove(true);

        // There are three outcomes: an active target with orders left counts the delivery, an
        // active target whose order is already full cancels the flawless run, and an inactive
        // target with a penalty set charges cashLostOnNonDelivery; any other case only removes the
        // pizza.
        if (currentCount < orderTotal && orderTotal > 0 && activeTarget)
        {
            currentCount += 1;

            // Only the first delivery of each spawn sets the head: a humanoid passes its own head,
            // a space monster leaves it unchanged, and any other target picks a random one.
            if (!_firstDelivered)
            {
                if (spaceMonster)
                {
                }
                else if (isHumanoid)
                {
                    GameManager.LevelManagerRef.TheHeadSelector.SetHeadFromRenderer(_person.head, false);
                }
                else
                {
                    GameManager.LevelManagerRef.TheHeadSelector.SetRandomHead(false);
                }
                _firstDelivered = true;
            }

            int earnings = 0;

            // With Massive Tip stacks, the chance grows linearly up to the diminishing-return
            // point, and past it each loop step adds a shrinking fraction of the per-stack chance.
            // Example with point 5, 0.02 per stack and 7 stacks: 5 × 0.02 = 0.1, then steps i = 0,
            // 1 and 2 add 0.018, 0.016 and 0.014, giving 0.148. Step i = 9 adds zero and later
            // steps are skipped, so the chance stops rising.
            if (GameManager.PizzaBoost_MassiveTipStack > 0)
            {
                float massiveTipChance;
                if (GameManager.PizzaBoost_MassiveTipStack <= Singleton<GameManager>.Instance.massiveTipDiminishingReturnPoint)
                {
                    massiveTipChance = GameManager.PizzaBoost_MassiveTipStack * Singleton<GameManager>.Instance.massiveTipChancePerStack;
                }
                else
                {
                    int amountPastDiminishing = GameManager.PizzaBoost_MassiveTipStack - Singleton<GameManager>.Instance.massiveTipDiminishingReturnPoint;

                    massiveTipChance = Singleton<GameManager>.Instance.massiveTipDiminishingReturnPoint * Singleton<GameManager>.Instance.massiveTipChancePerStack;



                    for (int i = 0; i < amountPastDiminishing + 1; i++)
                    {
                        if (i <= 9)
                        {
                            massiveTipChance += (Singleton<GameManager>.Instance.massiveTipChancePerStack - (Singleton<GameManager>.Instance.massiveTipChancePerStack * (((float)i + 1) * 0.1f)));
                        }
                    }
                }

                // Random.value lies between 0 and 1 inclusive, so a chance of 1 or more always
                // gives the mega tip.
                float massiveTipSeed = UnityEngine.Random.value;

                if (massiveTipSeed <= massiveTipChance)
                {
                    // A mega tip pays cashPerDelivery times the multiplier, plus
                    // PizzaBoost_DeliveryCash of that amount again; for example, 100 with
                    // multiplier 5 and boost 0.2 gives 500 + 100 = 600.
                    earnings = Mathf.RoundToInt((cashPerDelivery * Singleton<GameManager>.Instance.massiveTipMultiplier) + ((cashPerDelivery * Singleton<GameManager>.Instance.massiveTipMultiplier) * GameManager.PizzaBoost_DeliveryCash));
                    GameManager.PlaySound("MegaTip", null, true, 1.0f);
                    GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(earnings, false, "PERFECT!");
                    GameManager.LevelManagerRef.goodAlertRef.TriggerBonus("MEGA TIP!");

                    if (deliveryTracker != null)
                    {
                        deliveryTracker.AddSuccess();
                    }
                }
                else
                {
                    // Normal pay is cashPerDelivery scaled by 1 + PizzaBoost_DeliveryCash and
                    // rounded to the nearest integer; for example, 100 with boost 0.5 gives 150.
                    earnings = Mathf.RoundToInt((cashPerDelivery) + ((cashPerDelivery) * GameManager.PizzaBoost_DeliveryCash));
                    GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(earnings, false, "PERFECT!");
                    GameManager.PlaySound("DeliveredPizza", null, true, 1.0f);
                    if (deliveryTracker != null)
                    {
                        deliveryTracker.AddSuccess();
                    }
                }
            }
            else
            {
                // This is the same normal payout, used when no Massive Tip stacks are held.
                earnings = Mathf.RoundToInt((cashPerDelivery) + ((cashPerDelivery) * GameManager.PizzaBoost_DeliveryCash));
                GameManager.PlaySound("DeliveredPizza", null, true, 1.0f);
                GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(earnings, false, "PERFECT!");
                if (deliveryTracker != null)
                {
                    deliveryTracker.AddSuccess();
                }
                
            }
            

            // The panel's cash text receives cashPerDelivery, not the boosted earnings computed
            // above.
            deliveryGoal.AddCashText(cashPerDelivery);

            // Until the order is full the label shows progress such as 2 / 3; the last delivery
            // completes the order and, for humanoids, marks the person delivered.
            if (currentCount < orderTotal)
            {
                deliveryGoal.RefreshLabel(currentCount.ToString() + " / [fd9ca8]" + orderTotal.ToString() + "[-]");
            }
            else
            {
                deliveryGoal.CompleteOrder();
                if (isHumanoid)
                {
                    _person.SetDelivered();
                }
            }
        }
        else if (currentCount >= orderTotal && orderTotal > 0 && activeTarget)
        {
            // Just send to the cancel flawless function
            if (deliveryTracker != null) 
            {
                deliveryTracker.CancelFlawless();
            }
        }
        else if (!activeTarget && cashLostOnNonDelivery > 0)
        {
            GameManager.PlaySound("WrongTarget", null, true, 1.0f);
            if (deliveryTracker != null)
            {
                deliveryTracker.CancelFlawless();
            }
            // The red penalty text needs the HUD object created in OnSpawned, but the cash is
            // deducted either way.
            if (cashLossObject != null && _spawnedHUDText != null) 
            {
                _spawnedHUDText.Add("-$" + cashLostOnNonDelivery.ToString(), Color.red, 0f);
            }
            GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(-cashLostOnNonDelivery, false, "PERFECT!");
        }
    }

	IEnumerator GameOverDelay()
	{
		yield return 1;
        GameManager.LevelManagerRef.TriggerGameOver(true);
	}

	void OnSpawned()
	{
        // The pool's spawn callback clears the collision penalty flag and hides the bubble until
        // SpawnActions shows it.
        hasPlayerCollided = false;

        if (isHumanoid)
        {
            humanoidBubble.enabled = false;
        }

        // Targets flagged sector3and4 pay double the base cash from sector 3 on, so 100 becomes
        // 200; earlier sectors restore the base value.
        if (sector3and4)
        {
            if (GameManager.LevelManagerRef.CurrentSector < 3)
            {
                cashPerDelivery = baseCashPerDelivery;
            }
            else
            {
                cashPerDelivery = baseCashPerDelivery * 2;
            }
        }

        // Without an assigned tracker, the first DeliveryTracker found under the chunk pool is
        // used.
        if (deliveryTracker == null)
        {
            deliveryTracker = GameManager.ChunkPool.GetComponentInChildren<DeliveryTracker>();
        }

        if (!managed)
        {
            // && binds tighter than ||, so a fixed total must be positive and a random total needs
            // maxTotal above zero. Managed targets skip this and wait for DeliveryTargetAssignment
            // to call SpawnActions.
            if (!randTotal && orderTotal > 0 || randTotal && maxTotal > 0)
            {
                SpawnActions();
            }
        }

        
        // The penalty HUD text is created under the centre UI anchor and set to follow
        // cashLossPosition, mapping it from the main camera into the UI camera's space.
        if (cashLossPosition != null && cashLossPrefab != null && cashLostOnNonDelivery > 0 && GameManager.CenterUIAnchor != null)
        {
            cashLossObject = NGUITools.AddChild(GameManager.CenterUIAnchor.gameObject, cashLossPrefab);
            _spawnedHUDText = cashLossObject.GetComponentInChildren<HUDText>();
            UIFollowTarget targ = cashLossObject.GetComponent<UIFollowTarget>();
            targ.gameCamera = Camera.main;
            targ.uiCamera = GameManager.CenterUIAnchor.parent.GetComponent<Camera>();
            targ.target = cashLossPosition;
            targ.enabled = true;
        }
        
	}

    public void SpawnActions()
    {
        // activeTarget is the flag that lets TriggerDelay score deliveries and lets Update watch
        // visibility.
        gameOver = false;
        activeTarget = true;
        // After spawning, handle stuff in delivery panel and number of orders

        if (randTotal)
        {
            // The + 1 makes the upper bound inclusive, so min 0 and max 3 gives 0 to 3 orders. A
            // roll below 1 leaves the target inactive, with no panel, tracker report or distance
            // check.
            orderTotal = UnityEngine.Random.Range(minTotal, maxTotal + 1);

            if (orderTotal < 1)
            {
                activeTarget = false;
                return;
            }
            
        }
        
        if (isHumanoid)
        {
            humanoidBubble.enabled = true;
        }
        

        Transform anchor;

        // The panel follows topAnchor when it is set, and otherwise follows the target itself.
        if (topAnchor != null)
        {
            anchor = topAnchor;
        }
        else
        {
            anchor = transform;
        }


        deliveryGoalTransform = NGUITools.AddChild(GameManager.CenterUIAnchor.gameObject, deliveryPanelPrefab).transform;
        deliveryGoal = deliveryGoalTransform.gameObject.GetComponent<DeliveryGoal>();
        deliveryGoal.Assign(anchor, orderTotal);

        // Reporting is deferred by one frame, so a DeliveryTracker.OnSpawned running in that same
        // frame, which zeroes numTargetsInZone, does not erase this order count.
        StartCoroutine(ReportToDeliveryTracker());

        // Only pool-spawned targets run the distance check that despawns them.
        if (poolSpawned)
        {
            StartCoroutine(DistCheck());
        }
    }

    IEnumerator ReportToDeliveryTracker()
    {
        yield return null;
        if (deliveryTracker != null)
        {
            deliveryTracker.AddTargets(orderTotal);
        }
    }

	void OnDespawned()
	{
		// This stops DistCheck, the tracker report and any pending TriggerDelay, so a pizza caught
		// just before despawn is not scored on the reset target.
		StopAllCoroutines();
        activeTarget = false;
        _checkVisible = false;
        _firstDelivered = false;
        currentCount = 0;
		// The order panel and penalty text live under the UI anchor rather than under this target,
		// so they must be destroyed explicitly.
		if (deliveryGoalTransform != null)
		{
			NGUITools.Destroy(deliveryGoalTransform.gameObject);
		}
        if (cashLossObject != null)
        {
            NGUITools.Destroy(cashLossObject);
            cashLossObject = null;
        }
        _spawnedHUDText = null;
		deliveryGoalTransform = null;
		deliveryGoal = null;
	}

	IEnumerator DistCheck()
	{
		while(true)
		{
			// Wait amount of frames before initial check
			for (int i = 0; i < _randCheckInterval; i++)
			{
				yield return null;
			}
            // Check distance from starship to target, and despawn if greater than distance to despawn
            
			if (GameManager.StarShipHeight - transform.position.y > GameManager.DestroyYOffset)
			{
                if (parentIsPrefab)
                {
                    PathologicalGames.PoolManager.Pools["Helpers"].Despawn(transform.parent);
                }
                else
                {
                    PathologicalGames.PoolManager.Pools["Helpers"].Despawn(transform);
                }
			}

			// Because of this extra yield, a check happens every _randCheckInterval + 1 frames.
			yield return null;
		}
	}
}
