/*
 * Pauses the tutorial and runs event eventNum once the ship enters this trigger, either at once or
 * after the ship reaches the height of pauseHeight.
 */
using UnityEngine;

public class SpecialTutorialPauseTrigger : BaseTrigger {
	public bool pauseImmediately;
	public Transform pauseHeight;
	private bool runCheck;
	private float vertPos;
	public int eventNum = -1;
	
	private void Update() {
		// Polls each frame until the recorded height is reached, then disarms, so one entry causes
		// one pause.
		if (runCheck && GameManager.StarShipHeight >= vertPos) {
			Pause();
			runCheck = false;
		}
	}

	private void Pause ()
	{
		GameManager.TutorialManagerRef.TutorialPause();
		GameManager.TutorialManagerRef.RunEvent(eventNum);
	}

	void OnTriggerEnter (Collider other)
	{
		// && binds tighter than ||: the ship itself always counts, while its children count only
		// when not tagged UserWeapon and not named PlayerCollisionTrigger.
		if(other.gameObject == GameManager.StarShipObject || other.transform.parent != null && other.transform.parent.gameObject == GameManager.StarShipObject && other.gameObject.tag != "UserWeapon" && other.gameObject.name != "PlayerCollisionTrigger")
		{
			if(pauseImmediately) {
				Pause();
			}else{
				vertPos = pauseHeight.transform.position.y;
				runCheck = true;
			}
		}
	}
}
