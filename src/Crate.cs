/*
 * A pooled crate that spins in a random direction and drifts toward the other half of the screen.
 * When the ship or one of its child colliders touches it, a frame later it awards either a new
 * topping or cash, spawns an effect and despawns to the Helpers pool. Weapons and the player
 * trigger don't count as touches. A coroutine also despawns it once the ship is more than
 * DestroyYOffset above it.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;

public class Crate : HelperObject {
	public int minCash;
	public int maxCash;
	public float cashRate = 0.2f;
	public Transform explodeFX;
	public float minSpin;
	public float maxSpin;
	public float minSpeed;
	public float maxSpeed;
	
	public CratePopUp ingredientPanel;
	public CratePopUp cashPanel;
	public float popupPointOffset = 30;
	
	private float spin;
	private float speed;
	private int rotDir;
	private bool movingRight;
	private float yPos;
	private float zPos;

	public bool fakeCrate;
	public int fakeCrateTriggerNum = -1;

	public bool tutorialOverride;

	void Start() {
		if (Time.time == 0)
			OnSpawned();
	}
	
	void Update() {
		if (speed > 0) {
			Move();
		}
		
		if (spin > 0) {
			transform.Rotate(0,0,spin * Time.deltaTime * rotDir);
		}
	}
	
	void Move() {
		float xPos = transform.position.x;
		
		if (movingRight) {
			xPos += speed * Time.deltaTime;
		}
		else {
			xPos -= speed * Time.deltaTime;
		}
		
		transform.position = new Vector3(xPos, yPos, zPos);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == GameManager.StarShipObject || (other.transform.parent != null && (other.transform.parent.gameObject == GameManager.StarShipObject) && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")) {
		 	StartCoroutine(AssignDelay());
		}
	}
	
	IEnumerator AssignDelay() {
		yield return null;
		
		// Random.value lies in 0..1, so with cashRate 0.2 about 80 percent of pickups try for a
		// topping.
		float r = Random.value;
		
		// With no topping left to unlock, the crate gives cash.
		bool goodForIngredient = GameManager.possibleCrateUnlocks != null && GameManager.possibleCrateUnlocks.Length > 0;
		
		//ingredient rewarded, if not -> cash
		if (r > cashRate && goodForIngredient) {
			int unlockIndex = Random.Range(0, GameManager.possibleCrateUnlocks.Length);
			
			int goodPos = -1;
			// A topping that is already saved in any slot cancels the ingredient and falls through
			// to cash; the first slot holding 0 is where a new topping is stored.
			for (int i = 0; i < GameManager.savedCrateUnlocks.Length; i++) {
				if ( GameManager.savedCrateUnlocks[i] == GameManager.possibleCrateUnlocks[unlockIndex] )
					goodForIngredient = false;
					
				if (GameManager.savedCrateUnlocks[i] == 0 && goodPos == -1)
					goodPos = i;
			}
			
			if (goodForIngredient) {
				DisplayPopUp(true, unlockIndex);
				GameManager.PlaySound("NewIngredientCrate", null, true, 1.0f);
				GameManager.LevelManagerRef.goodAlertRef.TriggerBonus("NEW TOPPING!");
	     		
				// If no slot holds 0, the popup and alert still show, but nothing is stored.
				if (goodPos != -1)
					GameManager.savedCrateUnlocks[goodPos] = GameManager.possibleCrateUnlocks[unlockIndex];
			} 
		}
		
		if (goodForIngredient == false || r <= cashRate) {
			//give cash
			int cash = Random.Range(minCash, maxCash + 1);
			
			if (tutorialOverride && GameManager.DoublerActive)
				cash = Mathf.RoundToInt(cash / 2.0f);
			
			GameManager.PlaySound("EarnedCash", null, true, 1.0f);
			GameManager.LevelManagerRef.goodAlertRef.TriggerCashEarned(cash, false, "PERFECT!");
		}
		
		
		if (explodeFX != null) {
			PoolManager.Pools["Particles"].Spawn(explodeFX, transform.position, Quaternion.identity);
		}

        PoolManager.Pools["Helpers"].Despawn(transform);
	}
	
	void DisplayPopUp(bool isIngredient, int value) {
		Vector3 popupPoint = Vector3.zero;
		// The popup is offset toward the screen middle, then converted to pixels measured from the
		// screen centre for the centre UI anchor.
		if (transform.position.x < GameManager.ExactMidPoint) {
			popupPoint = new Vector3(transform.position.x + popupPointOffset, transform.position.y, transform.position.z);	
		}
		else {
			popupPoint = new Vector3(transform.position.x - popupPointOffset, transform.position.y, transform.position.z);	
		}
		
		CratePopUp myPopUp = cashPanel;
		if (isIngredient)
			myPopUp = ingredientPanel;
		
		popupPoint = Camera.main.WorldToScreenPoint(popupPoint);
		popupPoint = new Vector3(popupPoint.x - Screen.width * 0.5f, popupPoint.y - Screen.height * 0.5f, popupPoint.z);
		
		// A fresh copy of the panel is added each time, and that copy receives the contents.
		GameObject newPop = NGUITools.AddChild(GameManager.CenterUIAnchor.gameObject, myPopUp.gameObject);
		myPopUp = newPop.GetComponent<CratePopUp>();
		myPopUp.Contents(value, popupPoint);	
	}

	void OnSpawned() {
		StartCoroutine(DistCheck());

		int r = Random.Range(0, 2);
		if (r == 0) {
			rotDir = -1;
		}
		else {
			rotDir = 1;
		}
		
		spin = Random.Range(minSpin, maxSpin);
		speed = Random.Range(minSpeed, maxSpeed);
		
		// Crates at or left of the midpoint move right and the rest move left; y and z are stored
		// so that Move changes only x.
		if (transform.position.x <= GameManager.ExactMidPoint) {
			movingRight = true;
		}
		else {
			movingRight = false;
		}
		
		yPos = transform.position.y;
		zPos = transform.position.z;
	}

	public void DoDespawn() {
		PoolManager.Pools["Helpers"].Despawn(transform);
	}
	
	IEnumerator DistCheck() 
	{
	 	while (true) {
			for (int i = 0; i < 6; i++)
				yield return null;
			
			if (GameManager.StarShipHeight - (transform.position.y) > GameManager.DestroyYOffset) {
		        PoolManager.Pools["Helpers"].Despawn(transform);
			}
			
			yield return null;
		}
	}
	
	void OnDespawned() {
		StopAllCoroutines();
	}
}
