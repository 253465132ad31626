/*
 * Asks the tutorial manager to show the tip for checkToMake when this object is enabled, either at
 * once or after a delay. secondEnableOnly skips the first enable, and after a check returns true
 * later enables do nothing.
 */
using UnityEngine;
using System.Collections;

public class TutorialOnEnableCheck : MonoBehaviour
{
	public int checkToMake;
	public float delay;
	public int frameDelay;
	
	public bool secondEnableOnly;
	
	private bool successful;
	
	void OnEnable()
	{
		if(secondEnableOnly)
		{
			secondEnableOnly = false;
			
			return;
		}
		
		if(!successful)
		{
			// frameDelay is consulted only when delay is positive, and then frames win over
			// seconds.
			if(delay <= 0f)
			{
				successful = GameManager.TutorialManagerRef.CheckTutorialState(checkToMake);
			}
			else if(frameDelay > 0)
			{
				StartCoroutine(FrameDelay());
			}
			else
			{
				StartCoroutine(BeginDelay());
			}
		}
	}
	
	void OnDisable()
	{
		// Dropping a pending check here lets the next enable start it again.
		StopAllCoroutines();
	}
	
	IEnumerator BeginDelay()
	{
		yield return new WaitForSeconds(delay);
		successful = GameManager.TutorialManagerRef.CheckTutorialState(checkToMake);
	}
	
	IEnumerator FrameDelay()
	{
		int i = 0;
		
		while(i < frameDelay)
		{
			yield return null;
			i++;
		}
		
		successful = GameManager.TutorialManagerRef.CheckTutorialState(checkToMake);
	}
}
