/*
 * Shows and times the sector-unlock, cash-earned and bonus pop-ups. Update advances a running flag
 * and an elapsed timer for each pop-up. When the stay time passes, an untrigger method reverses or
 * moves its tween, and a coroutine hides the object after the tween's duration. Cash from repeated
 * TriggerCashEarned calls builds up in _storedCash. It is paid to or taken from GameManager only
 * when the cash pop-up closes or ResetAll runs.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

/*
	This script was made solely to handle the special alerts that pop up for various reasons.
*/

public class GoodAlertHandler : MonoBehaviour
{
	public GameObject sectorUnlockObject;
	public UILabel sectorUnlockLabel;
	public TweenScale sectorUnlockTween;
	
	public GameObject cashEarnedObject;
	public UILabel moneyLabel;
	public TweenScale initialMoneyTween;
	
	public TweenScale moneyRefreshTween;
	
	public TweenScale finalMoveTweenScale;
	public TweenPosition finalMoveTweenPos;
	public Transform moveToPoint;
	
	public UILabel bonusLabel;
	public TweenScale bonusTween;
	
	public float sectorUnlockStayTime = 3F;
	public float moneyStayTime = 3F;
	
	private bool _sectorRunning = false;
	private bool _cashRunning = false;
	private bool _bonusRunning = false;
	
	private int _storedCash = 0;
	
	private float _sectorElapsed = 0F;
	private float _cashElapsed = 0F;
	private float _bonusElapsed = 0F;
	
	private void Start()
	{
		// The target of the final move is copied once here, so moving moveToPoint after Start does
		// not change where the cash label flies.
		finalMoveTweenPos.to = moveToPoint.localPosition;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if(_sectorRunning)
		{
			_sectorElapsed += Time.deltaTime;
			if(_sectorElapsed >= sectorUnlockStayTime)
			{
				UntriggerSector();
			}
		}
		if(_cashRunning)
		{
			_cashElapsed += Time.deltaTime;
			if(_cashElapsed >= moneyStayTime)
			{
				StartCoroutine(UntriggerDelay());
			}
		}
		if(_bonusRunning)
		{
			_bonusElapsed += Time.deltaTime;
			if(_bonusElapsed >= moneyStayTime)
			{
				// This coroutine is started by name so that TriggerBonus can cancel it with the
				// string form of StopCoroutine.
				StartCoroutine("UntriggerBonusDelay");
			}
		}
	}
	
	IEnumerator UntriggerDelay()
	{
		yield return null;
		UntriggerCash();
	}
	
	IEnumerator UntriggerBonusDelay()
	{
		yield return null;
		UntriggerBonus();
	}
	
	public void ResetAll()
	{
		// Any pending total is settled at once, with the second argument set to true, instead of
		// waiting for the pop-up to close.
		if(_storedCash > 0)
		{
			GameManager.GainMoney(_storedCash, true);
		}
		else if(_storedCash < 0)
		{
			GameManager.LoseMoney(-_storedCash, true);
		}
		
		// Cancels any pending hide so it cannot act on the pop-ups after the reset.
		StopAllCoroutines();
		sectorUnlockObject.SetActive(false);
		sectorUnlockTween.ResetToBeginning();
		sectorUnlockTween.enabled = false;
		moneyRefreshTween.ResetToBeginning();
		moneyRefreshTween.enabled = false;
		finalMoveTweenScale.ResetToBeginning();
		finalMoveTweenScale.enabled = false;
		finalMoveTweenPos.ResetToBeginning();
		finalMoveTweenPos.enabled = false;
		initialMoneyTween.ResetToBeginning();
		initialMoneyTween.enabled = false;
		bonusTween.ResetToBeginning();
		bonusTween.enabled = false;
		bonusLabel.enabled = false;
		cashEarnedObject.SetActive(false);
		_storedCash = 0;
		_sectorElapsed = 0F;
		_cashElapsed = 0F;
		_bonusElapsed = 0F;
		_sectorRunning = false;
		_cashRunning = false;
		_bonusRunning = false;
	}
	
	public void TriggerBonus(string bonusName)
	{
		// Stops by name the pending hide of an earlier bonus, so it cannot hide this one.
		StopCoroutine("UntriggerBonusDelay");
		// Also cancels the coroutine that would disable bonusLabel once the reverse tween ends.
		StopCoroutine("IUntriggerBonus");
		
		if(!cashEarnedObject.activeSelf)
		{
			cashEarnedObject.SetActive(true);
		}
		bonusLabel.enabled = true;
		_bonusRunning = true;
		_bonusElapsed = 0F;
		
		bonusLabel.text = bonusName;
		bonusTween.ResetToBeginning();
		bonusTween.PlayForward();
	}
	
	private void UntriggerBonus()
	{
		_bonusRunning = false;
		_bonusElapsed = 0F;
		bonusTween.PlayReverse();
		StartCoroutine("IUntriggerBonus");
	}
	
	IEnumerator IUntriggerBonus()
	{
		yield return new WaitForSeconds(bonusTween.duration);
		
		bonusLabel.enabled = false;
	}
	
	
	public void TriggerCashEarned(int earned, bool triggerBonus = false, string triggerBonusName = "PERFECT!")
	{
		StopCoroutine(IUntriggerCash());
		StopCoroutine(UntriggerDelay());
		_cashElapsed = 0F;
		
		finalMoveTweenScale.ResetToBeginning();
		finalMoveTweenScale.enabled = false;
		finalMoveTweenPos.ResetToBeginning();
		finalMoveTweenPos.enabled = false;
		
		if(!cashEarnedObject.activeSelf)
		{
			cashEarnedObject.SetActive(true);
		}
		
		// Amounts add up while the pop-up shows. Earning 50 and then losing 80 gives _storedCash
		// -30 and the label "-$30".
		_storedCash += earned;
		if(_storedCash >= 0)
		{
			moneyLabel.text = "+$"+_storedCash.ToString();
		}
		else
		{
			moneyLabel.text = "-$"+(_storedCash*-1).ToString();
		}
		
		// A pop-up already on screen plays the refresh tween. A new one plays the opening tween.
		if(_cashRunning)
		{
			moneyRefreshTween.ResetToBeginning();
			moneyRefreshTween.PlayForward();
		}
		else
		{
			initialMoneyTween.ResetToBeginning();
			initialMoneyTween.PlayForward();
		}
		
		if(triggerBonus)
		{
			TriggerBonus(triggerBonusName);
		}
		
		// Set last so the check above still sees whether the pop-up was already running.
		_cashRunning = true;
	}
	
	private void UntriggerCash()
	{
		finalMoveTweenScale.ResetToBeginning();
		finalMoveTweenScale.PlayForward();
		finalMoveTweenPos.ResetToBeginning();
		finalMoveTweenPos.PlayForward();
		
		StartCoroutine(IUntriggerCash());
		
		_cashRunning = false;
		_cashElapsed = 0F;
		
		// The total is applied once and then cleared, so a later close or ResetAll does not apply
		// it again.
		if(_storedCash > 0)
		{
			GameManager.GainMoney(_storedCash);
		}
		else if(_storedCash < 0)
		{
			GameManager.LoseMoney(-_storedCash);
		}
		_storedCash = 0;
	}
	
	private IEnumerator IUntriggerCash()
	{
		yield return new WaitForSeconds(finalMoveTweenPos.duration);
	}
	
	public void TriggerSector(int num)
	{
		StopCoroutine("IUntriggerSector");
		
		// Only 2, 3 and 4 set a label. Any other number keeps the previous text.
		switch(num)
		{
		case 2:
			sectorUnlockLabel.text = "SECTOR TWO";
			break;
		case 3:
			sectorUnlockLabel.text = "SECTOR THREE";
			break;
		case 4:
			sectorUnlockLabel.text = "INFINITE SECTOR";
			break;
		}
		sectorUnlockObject.SetActive(true);
		sectorUnlockTween.PlayForward();
		// The reset before the second PlayForward makes the tween restart from its beginning.
		sectorUnlockTween.ResetToBeginning();
		sectorUnlockTween.PlayForward();
		
		if(num == 2 || num == 3)
		{
			GameManager.ChangeSectorMusic(num);
		}
		
		_sectorRunning = true;
		_sectorElapsed = 0F;
	}
	
	private void UntriggerSector()
	{
		sectorUnlockTween.PlayReverse();
		// Started by name so that a new TriggerSector can stop it before it hides the object.
		StartCoroutine("IUntriggerSector");
		
		_sectorRunning = false;
		_sectorElapsed = 0F;
	}
	
	IEnumerator IUntriggerSector()
	{
		yield return new WaitForSeconds(sectorUnlockTween.duration);
		
		sectorUnlockObject.SetActive(false);
	}
}
