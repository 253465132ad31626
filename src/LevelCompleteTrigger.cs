/*
 * Ends the level when the starship's own object, not one of its children, enters. It sets the
 * level-complete state, moves the ship to the level end, runs timedActions, tells the camera, and
 * resets the ship after starshipResetDelay. Actions with a delay of zero or less run at once;
 * positive delays run in ascending groups through a chain of DelayedAction coroutines.
 */
using UnityEngine;
using System.Collections;

public class LevelCompleteTrigger : MonoBehaviour
{
	#region Editor Variables
	
	public float starshipResetDelay = 0.0f;
	public GameObject groundRef;
	public TimedActions[] timedActions;
	
	#endregion

	#region Non Editor Variables
	
	//References
	private QuickFollow _cameraRef;
	
	
	#endregion

    void Start()
    {
		_cameraRef = GameManager.MainCamera.GetComponent<QuickFollow>();
    }
	
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == GameManager.StarShipObject)
		{
			GameManager.GameState = GameManager.GAMESTATES.levelComplete;
			GameManager.StarShip.MoveToLevelEnd();
			DelayCalc();
			_cameraRef.EndOfLevel();
			
			StartCoroutine(ResetStarship());
		}
	}
	
	private void DelayCalc()
	{
		if(timedActions != null)
		{
			bool needsDelay = false;
			float nextDelay = 9999.0f;
			foreach(TimedActions ta in timedActions)
			{
				if(ta.delay <= 0.0f)
				{
					if(ta.objectToEnable != null)
					{
						ta.objectToEnable.SetActive(true);
					}
					if(ta.objectToDisable != null)
					{
						ta.objectToDisable.SetActive(false);
					}
				}
				else
				{					
					needsDelay = true;
					if(ta.delay < nextDelay)
					{
						nextDelay = ta.delay;
					}
				}
			}
			
			if(needsDelay)
			{
				// Starts the chain at the smallest positive delay; 9999 is only the starting value
				// for that minimum search.
				StartCoroutine(DelayedAction(nextDelay, nextDelay));
			}
		}
	}
	
	private IEnumerator ResetStarship()
	{
		yield return new WaitForSeconds(starshipResetDelay);
		GameManager.StarShip.Reset();
	}
	
	/// <summary>
	/// delay is the wait since the previous group and totalDelay the time since the trigger. It
	/// runs every action whose delay equals totalDelay, then chains to the next larger delay.
	/// Example: delays 0, 2, 2 and 5 run the 0 at once, both 2s after 2 seconds, and the 5 after 3
	/// more seconds.
	/// </summary>
	private IEnumerator DelayedAction(float delay, float totalDelay)
	{
		yield return new WaitForSeconds(delay);
		bool anotherDelayNeeded = false;
		float nextDelay = 9999.0f;
		
		foreach(TimedActions ta in timedActions)
		{
			if(ta.delay == totalDelay)
			{
				if(ta.objectToEnable != null)
				{
					ta.objectToEnable.SetActive(true);
				}
				if(ta.objectToDisable != null)
				{
					ta.objectToDisable.SetActive(false);
				}
			}
			else if(ta.delay < nextDelay && ta.delay > totalDelay)
			{
				anotherDelayNeeded = true;
				nextDelay = ta.delay;
			}
		}
		
		if(anotherDelayNeeded)
		{
			StartCoroutine(DelayedAction(nextDelay - totalDelay, nextDelay));
		}
	}
	
	[System.Serializable]
	public class TimedActions
	{
		public GameObject objectToDisable;
		public GameObject objectToEnable;
		public float delay;
	}
}
