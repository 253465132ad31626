/*
 * Replays a chosen tween on demand: Run can rewind it first, then plays it forward, in reverse or
 * toggled according to playState, and does nothing without a tweener.
 */
using UnityEngine;

public class TargetSpecificAnim : MonoBehaviour 
{
	public UITweener tweener;
	public enum PLAYSTATE { forward, backwards, toggle };
	public PLAYSTATE playState;
	public bool resetToBeginning = true;

	public void Run()
	{
		if (tweener != null)
		{
			if (resetToBeginning) { tweener.ResetToBeginning(); }

			switch (playState)
			{
			case PLAYSTATE.forward: tweener.PlayForward(); break;
			case PLAYSTATE.backwards: tweener.PlayReverse(); break;
			case PLAYSTATE.toggle: tweener.Toggle(); break;
			}
		}
	}
}
