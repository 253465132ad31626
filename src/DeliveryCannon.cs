/*
 * Fires pooled pizza-box projectiles from this transform or from leftSide, depending on the side,
 * and pays for them from an energy pool that refills after a delay. Without MultiDeliveryCharger,
 * each press fires one box. With it, a press sets downState and Update adds up holdTime. Once
 * holdThreshold is reached, StartHoldLogic grows a charge every frame. Release or Autolaunch then
 * calls EndHoldLogic, which deducts energy and launches numPizzas boxes through LaunchMultiple.
 * The properties expose energy, charge, count and press state.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;

public class DeliveryCannon : MonoBehaviour {
	
	[System.Serializable]
	public class DeliveryAction {
		public string name;
		public int ID;
		public bool enabled;
		public float energyUsePerShot;
	}
	
	private DeliveryAction activeDeliveryAction;
	public Transform emissionSprite;
	public Transform leftSide;
	public DeliveryAction[] deliveryActions;
	
	public float energy = 100;
	public float energyRechargeDelay = .5f;
	public float energyRechargeRate = 50;
	public int maxPizzas = 3;
	public float chargeRate = 20;
	public float repeatDelay = .05f;
	public float holdThreshold = .2f;
	
	private float currentDelay = 0f;
	private float currentEnergy = 0f;
	private float pressTime = 0f;
	private float currentCharge = 0f;
	private int   numPizzas = 0;
	
	private bool canRecharge = true;
	private bool shootingRight = true;
	private bool downState = false;
	private float holdTime;
	
	private Vector3 reverseScale;
	
	void Start () {
		reverseScale = new Vector3(-1, 1, 1);
		activeDeliveryAction = deliveryActions[0]; // BIG HACK - always choose pizza box.
		MaxEnergy();
	}

	public void MaxEnergy () {
		currentEnergy = energy;
	}
	
	void Update () {
		// A ship at or left of the midpoint shoots right, and reverseDelivery flips that.
		if (GameManager.StarShipPosition.x <= GameManager.ExactMidPoint) {
			shootingRight = true;
		} else {
			shootingRight = false;
		}
		
		if (GameManager.reverseDelivery)
			shootingRight = !shootingRight;
		
		// Every shot clears canRecharge and zeroes currentDelay. Refilling starts once
		// currentDelay exceeds energyRechargeDelay and pauses during the tutorial: with the
		// defaults, 0.5s of waiting and then 50 per second refill 0 to 100 in 2s.
		if (!canRecharge) {
			currentDelay += Time.deltaTime;
			if (currentDelay > energyRechargeDelay) {
				canRecharge = true;
			}
		} else {
			if (canRecharge && currentEnergy < energy && !GameManager.TutorialManagerRef.TutorialPaused) {
				currentEnergy += energyRechargeRate * Time.deltaTime;
				if (currentEnergy > energy) {
					MaxEnergy ();
				}
			}
		}
		
		// Once past the threshold, hold logic runs every frame, so the charge keeps growing and
		// recharge stays blocked until release.
		if (downState) {
			holdTime += Time.deltaTime;
			if (holdTime >= holdThreshold)
				StartHoldLogic();
		}
	}
	
	public void DeliveryActivate (bool isDown) {
		if (!GameManager.MultiDeliveryCharger) {
			if (isDown && currentEnergy >= activeDeliveryAction.energyUsePerShot && GameManager.StarShip.PizzaAnimReady) {
				SpawnSmoke();
				LaunchAction();
				
				if (GameManager.TutorialManagerRef.TutorialPaused) {
					GameManager.TutorialManagerRef.RunEvent(4);
				}
			}
		}
		else {
			if (isDown) {
				downState = true;
			}
			else if (downState) {
				// A release before holdThreshold counts as a tap and fires a single box when energy
				// and PizzaAnimReady allow; a release after Autolaunch ended the hold does nothing.
				if (holdTime >= holdThreshold)
					EndHoldLogic();
				else if (currentEnergy >= activeDeliveryAction.energyUsePerShot && GameManager.StarShip.PizzaAnimReady) {
					SpawnSmoke();
					LaunchAction();
				}
				else {
					holdTime = 0;
					downState = false;
				}
			}
		}
	}
	
	void SpawnSmoke () {
		Vector3 pos = new Vector3 (transform.position.x, transform.position.y, 9.5f);
		if (!shootingRight) {
			pos = new Vector3 (leftSide.position.x, leftSide.position.y, 9.5f);
		}
		
		Transform projSmoke = PoolManager.Pools["Particles"].Spawn (emissionSprite, pos, Quaternion.identity);
		if (!shootingRight) {
			projSmoke.localScale = reverseScale;
		}
		
	}
	
	private void StartHoldLogic () {
		canRecharge = false;
		pressTime += Time.deltaTime;
		
		// The charge starts at one shot's cost and grows with pressTime, which counts only
		// post-threshold frames. With chargeRate 20 and a shot cost of 25, one second gives 45,
		// which is under the 75 cap for three boxes. If currentEnergy is at least 45,
		// FloorToInt(45/25) = 1 box.
		currentCharge = (chargeRate * pressTime) + activeDeliveryAction.energyUsePerShot;
		if (currentCharge > maxPizzas * activeDeliveryAction.energyUsePerShot) {
			currentCharge = maxPizzas * activeDeliveryAction.energyUsePerShot;
		}
		
		if (currentCharge > currentEnergy) {
			currentCharge = currentEnergy;
		}
		
		currentDelay = 0;
		numPizzas = Mathf.FloorToInt( (currentCharge / activeDeliveryAction.energyUsePerShot) );
	}
	
	private void EndHoldLogic () {
		
		downState = false;
		holdTime = 0;
		
		SpawnSmoke();
		// If the charge bought no whole box, a single LaunchAction fires instead when energy
		// allows, and LaunchMultiple then runs with a count of zero.
		if (numPizzas == 0 && currentEnergy >= activeDeliveryAction.energyUsePerShot && GameManager.StarShip.PizzaAnimReady) {
			LaunchAction();
		}
		
		StartCoroutine( LaunchMultiple() );
		
		// The whole batch's energy is deducted here at once, while the boxes are still being
		// launched; LaunchMultiple takes no energy itself.
		currentEnergy -= numPizzas * activeDeliveryAction.energyUsePerShot;
		if (currentEnergy < 0) {
			currentEnergy = 0;
		}
		
		pressTime = 0f;
		currentCharge = 0f;
	}
	
	/// <summary>
	/// Ends a held charge from outside, but only in multi-delivery mode while the button is down.
	/// </summary>
	public void Autolaunch() {
		if (GameManager.MultiDeliveryCharger && downState)
			EndHoldLogic();
	}
	
	private void LaunchAction () {
		holdTime = 0;
		downState = false;
		
		Vector3 pos = new Vector3 (transform.position.x, transform.position.y, 9.5f);
		if (!shootingRight) {
			pos = new Vector3 (leftSide.position.x, leftSide.position.y, 9.5f);
		}
		
		GameManager.PlaySound("FirePizza", null, true, 1f);
		Transform projectile = PoolManager.Pools["Projectiles"].Spawn ("PizzaBox", pos, Quaternion.identity);
		if (!shootingRight) {
			projectile.localScale = reverseScale;
		}
		
		currentEnergy -= activeDeliveryAction.energyUsePerShot;
		if (currentEnergy < 0) {
			currentEnergy = 0;
		}
		
		currentDelay = 0;
		canRecharge = false;
	}
	
	IEnumerator LaunchMultiple () {
		
		int numLaunched = 0;
		// The count is copied so the loop length stays fixed while numPizzas counts down for
		// NumPizzas readers. Each box is followed by a repeatDelay wait, so three boxes take
		// 0.15s.
		int storedNumPizzas = numPizzas;
		while (numLaunched < storedNumPizzas) {
			Vector3 pos = new Vector3 (transform.position.x, transform.position.y, 9.5f);
			if (!shootingRight) {
				pos = new Vector3 (leftSide.position.x, leftSide.position.y, 9.5f);
			}

			GameManager.PlaySound("FirePizza", null, true, 1f);
			Transform pizza = PoolManager.Pools["Projectiles"].Spawn (
				"PizzaBox", 
				pos, 
				Quaternion.identity
			);
			if (!shootingRight) {
				pizza.localScale = reverseScale;
			}
			
			yield return new WaitForSeconds (repeatDelay);
			numLaunched ++;
			numPizzas --;
		}
		
		// After the last box, the recharge delay restarts and the count is zeroed.
		currentDelay = 0;
		canRecharge = false;
		numPizzas = 0;
	}
	
	/// <summary>
	/// Stops any running LaunchMultiple and clears press and charge state, but leaves currentEnergy
	/// and canRecharge as they are.
	/// </summary>
	public void Reset () {
		StopAllCoroutines();
		
		numPizzas = 0;
		pressTime = 0f;
		currentCharge = 0f;
		downState = false;
		currentDelay = 0;
		holdTime = 0;
	}

	public float CurrentEnergy {
		get { return currentEnergy; }
	}
	
	public float CurrentCharge {
		get { return currentCharge; }
	}
	
	public int NumPizzas {
		get { return numPizzas; }
	}
	
	public bool DownState {
		get { return downState; }
	}
}
