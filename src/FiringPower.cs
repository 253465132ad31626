/*
 * Runs a weapon power: while firing, Update fires every firing mechanism once per fireRate seconds
 * with camera shake, muzzle flash and an optional sound, then switches its own GameObject off once
 * firing stops.
 */
using UnityEngine;

public class FiringPower : StarshipPower {
	public bool hasSpread;
	public float camShakeMagnitude = 3f;
	public float cameShakeTime = 0.15f;
	public float coneOfFireDegrees = 10f;
	public MuzzleFlash muzzleFlash;
	float currentTime = -1f;
	float fireRate;
	bool isFiring;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		currentTime += Time.deltaTime;
		if(currentTime >= fireRate){
			currentTime = 0f;
			if(isFiring){
				Fire();
			}else{
				// -1 marks the timer as idle, so the next Activate fires on its first frame.
				currentTime = -1f;
				gameObject.SetActive(false);
			}
		}
	}

	void Fire(){
		if(firingMechanisms != null){
			GameManager.CameraShake(cameShakeTime, camShakeMagnitude);
			muzzleFlash.Trigger();
			if(fireSound != string.Empty)
				GameManager.PlaySound(fireSound, null, true, 1f);
			foreach(FiringMechanism mech in firingMechanisms){
				if(!hasSpread){
					mech.Fire();
				}else{
					mech.Fire(coneOfFireDegrees);
				}
			}
		}
	}

	public override void Activate (bool canFire, float rof)
	{
		gameObject.SetActive(true);
		fireRate = rof;
		// Only an idle timer is primed, so activating again while the timer runs keeps its
		// cadence. With rof 0.2, currentTime becomes 0.2 and the next Update fires at once.
		if(currentTime == -1f){
			currentTime = fireRate;
		}
		isFiring = true;
	}

	public override void SemiautoFire ()
	{
		gameObject.SetActive(true);
		Fire();
	}

	public override void Deactivate ()
	{
		isFiring = false;
		gameObject.SetActive(false);
	}
}
