/*
 * Plays a tween after waiting framesToWait frames, either at Start when playOnStart is set or
 * whenever Trigger is called; each call runs its own wait.
 */
using UnityEngine;
using System.Collections;

public class WaitFrames : MonoBehaviour {

	public UITweener tweenToPlayOnComplete;
	public bool resetTweenFirst = false;
	public bool playOnStart = true;
	public int framesToWait = 10;
	public enum DIR
	{
		forward,
		reverse,
		toggle
	}
	public DIR tweenDirection;

	// Use this for initialization
	void Start () 
    {
		if (playOnStart)
			StartCoroutine(WaitForFrames());
	}

    public void Trigger()
    {
        StartCoroutine(WaitForFrames());
    }

	IEnumerator WaitForFrames()
	{
		// Each null yield waits one frame. With framesToWait at 0 or less, the tween plays at once
		// inside StartCoroutine.
		for (int i = 0; i < framesToWait; i++)
		{
			yield return null;
		}
		if (tweenToPlayOnComplete != null)
		{
			if (resetTweenFirst)
				tweenToPlayOnComplete.ResetToBeginning();
			switch(tweenDirection)
			{
			case DIR.forward:
				tweenToPlayOnComplete.PlayForward();
				break;
			case DIR.reverse:
				tweenToPlayOnComplete.PlayReverse();
				break;
			case DIR.toggle:
				tweenToPlayOnComplete.Toggle();
				break;
			}

		}
	}
}
