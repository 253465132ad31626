/*
 * Handles a menu button click. It activates up to two interface elements and, when EMR mode is on,
 * changes the EMR overlay. It then hides up to two objects, either at once or after an out
 * animation. Clicks are ignored while the out animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Button : InterfaceElement
{
	public enum EMR
	{
		none,
		enableEmrIfActive,
		disableEmrIfActive,
		suspendEmrIfActive,
		resumeEmrIfActive
	}

	public InterfaceElement elementToActivate;
	public InterfaceElement lazySecondToActivate;
	public bool animateIn;
	public bool disableThis = true;
	public GameObject objectToDisable;
	public GameObject lazySecondaryToDisable;
	public bool animateOut;
	public EMR emrMode;
	private Animation _outAnim;
	private bool _runningOutAnim;

	public override void Start()
	{
		base.Start();
		// _outAnim is set only when animateOut is on and an Animation component exists; without
		// it, OnClick hides objects at once.
		if(animateOut && GetComponent<Animation>() != null)
		{
			_outAnim = GetComponent<Animation>();
		}
	}

	public virtual void OnClick()
	{
		if(!_runningOutAnim)
		{
			if(elementToActivate != null)
			{
				if(!elementToActivate.gameObject.activeSelf)
				{
					elementToActivate.gameObject.SetActive(true);
				}
				elementToActivate.Activate();
			}
			if(lazySecondToActivate != null)
			{
				lazySecondToActivate.gameObject.SetActive(true);
				lazySecondToActivate.Activate();
			}
			// emrMode has no effect unless the level manager reports EMR mode as active.
			if(GameManager.LevelManagerRef.EmrModeActive)
			{
				switch(emrMode)
				{
				case EMR.none:
					break;
				case EMR.enableEmrIfActive:
					GameManager.LevelManagerRef.emrOverlayPanel.gameObject.SetActive(true);
					break;
				case EMR.disableEmrIfActive:
					GameManager.LevelManagerRef.emrOverlayPanel.gameObject.SetActive(false);
					break;
				case EMR.suspendEmrIfActive:
					GameManager.LevelManagerRef.EmrSuspended = true;
					GameManager.LevelManagerRef.emrOverlayPanel.alpha = 0f;
					break;
				case EMR.resumeEmrIfActive:
					GameManager.LevelManagerRef.EmrSuspended = false;
					GameManager.LevelManagerRef.emrOverlayPanel.alpha = 1f;
					break;
				}
			}
			// Only WaitToDisable clears _runningOutAnim, and it starts only when disableThis is
			// set and objectToDisable is assigned.
			if(animateOut && _outAnim != null)
			{
				_runningOutAnim = true;
				_outAnim.Play();
				if(disableThis && objectToDisable != null)
				{
					StartCoroutine("WaitToDisable");
				}
			}
			else if(disableThis && objectToDisable != null)
			{
				objectToDisable.SetActive(false);
				if(lazySecondaryToDisable != null)
				{
					lazySecondaryToDisable.SetActive(false);
				}
			}
		}
	}

	private IEnumerator WaitToDisable()
	{
		// Waits one full clip length so the objects are hidden just as the out animation ends.
		yield return new WaitForSeconds(_outAnim.clip.length);
		_runningOutAnim = false;
		if(objectToDisable != null)
		{
			objectToDisable.SetActive(false);
		}
		if(lazySecondaryToDisable != null)
		{
			lazySecondaryToDisable.SetActive(false);
		}
	}
	
}
