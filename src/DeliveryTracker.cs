/*
 * Tracks delivery results for one zone. Targets add their order counts and successes, and noMisses
 * is set once successes reach that total. flawless is cleared by wrong or extra deliveries, or by
 * any drop in UserMoney while tracking is on. CheckFlawless pays the end bonus based on those two
 * flags.
 */
using UnityEngine;

public class DeliveryTracker : MonoBehaviour 
{
    public int cashForNoMisses = 50;
    public int cashForFlawless = 50;

    public Transform nebulaShufflePosition;

    public bool isSector3or4;

    private bool flawless = true;

    private int baseCashForNoMisses;
    private int baseCashForFlawless;

	private int numTargetsInZone = 0;
	private int currentCount = 0;
	private bool noMisses = false;

    private bool tracking = false;
    private int trackedMoney = 0;

	// Use this for initialization
	void Awake () 
	{
        baseCashForNoMisses = cashForNoMisses;
        baseCashForFlawless = cashForFlawless;
	}

    void Update() 
    {
        // While tracking, any drop in money since the last frame cancels flawless; trackedMoney
        // starts at 0 on spawn, so the first tracked frame only records the balance.
        if (flawless && tracking) 
        {
            int curMoney = GameManager.UserMoney;
            if (curMoney < trackedMoney) 
            {
                CancelFlawless();
            }
            trackedMoney = curMoney;
        }
    }
	
	void OnSpawned() 
	{
        GameManager.LevelManagerRef.DeliveryTrackerRef = this;
        numTargetsInZone = 0;
        currentCount = 0;
        trackedMoney = 0;
        flawless = true;
        noMisses = false;
        tracking = false;

        // From sector 3 on, both bonuses are doubled from their Awake values.
        if (isSector3or4)
        {
            if (GameManager.LevelManagerRef.CurrentSector < 3)
            {
                cashForNoMisses = baseCashForNoMisses;
                cashForFlawless = baseCashForFlawless;
            }
            else
            {
                cashForNoMisses = baseCashForNoMisses * 2;
                cashForFlawless = baseCashForFlawless * 2;
            }
        }
	}

    void ReportNoMisses()
    {
        noMisses = true;
    }

    public void AddTargets(int num)
    {
        numTargetsInZone += num;
    }

    public void AddSuccess(int num = 1)
    {
        currentCount += num;
        // If no targets have been added yet, numTargetsInZone is 0 and the first success already
        // sets noMisses.
        if (currentCount >= numTargetsInZone) 
        {
            ReportNoMisses();
        }
    }

    public void CancelFlawless()
    {
        flawless = false;
    }

    public void CheckFlawless() 
    {
        // Without noMisses there is no bonus. If flawless is lost, only cashForNoMisses is paid. A
        // flawless run pays both, for example 50 + 50 = 100, unless ThrownPizza objects remain
        // under the projectile pool, which drops the payout to the no-miss bonus.
        if (noMisses && !flawless) 
        {
            GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(cashForNoMisses, true, "ALL TARGETS!");
            GameManager.PlaySound("HitAllTargets", null, true, 1.0f);
        }
        else if (flawless && noMisses)
        {
            ThrownPizza[] remainingSlices = GameManager.ProjectilePoolRef.GetComponentsInChildren<ThrownPizza>();
            if (remainingSlices != null && remainingSlices.Length > 0)
            {
                GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(cashForNoMisses, true, "ALL TARGETS!");
                GameManager.PlaySound("HitAllTargets", null, true, 1.0f);
            }
            else
            {
                GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(cashForFlawless + cashForNoMisses, true, "PERFECT!");
                GameManager.PlaySound("FlawlessRun", null, true, 1.0f);
            }
        }
    }

    public bool Tracking
    {
        get { return tracking; }
        set { tracking = value; }
    }
}
