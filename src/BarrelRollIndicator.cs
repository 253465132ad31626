/*
 * Pops in a feather icon and anchors the widget above whichever shield widget is showing, or above
 * a fallback bottom widget. Trigger starts the pop-in and re-anchors at once. RefreshPosition
 * re-anchors one frame later. Deactivate starts the fade tween, hides the starters and halts the
 * pop-in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BarrelRollIndicator : MonoBehaviour
{
	public UISprite[] starters;
	public UISprite feather;
	public TweenAlpha alphaAnim;
	public UIWidget[] shieldWidgets;
	public UIWidget bottomWidget;

	private UIWidget _thisWidget;

	private void Start()
	{
		if(_thisWidget == null)
		{
			_thisWidget = GetComponent<UIWidget>();
		}
	}

	public void Trigger()
	{
		if(_thisWidget == null)
		{
			_thisWidget = GetComponent<UIWidget>();
		}
		feather.enabled = false;
		feather.alpha = 1f;
		StartCoroutine(Appear());
		RealRefresh();
	}

	private IEnumerator Appear()
	{
		feather.alpha = 1f;
		alphaAnim.ResetToBeginning();
		alphaAnim.enabled = false;
		int frame = 0;
		// Shows the first four starters one at a time, 0.1 s each, and turns the feather on at the
		// fourth, so starters needs at least four entries.
		while(frame < 4)
		{
			starters[frame].enabled = true;
			if(frame > 0)
			{
				starters[frame - 1].enabled = false;
			}
			if(frame == 3)
			{
				feather.enabled = true;
			}
			frame++;
			yield return new WaitForSeconds(0.1f);
		}
		starters[3].enabled = false;
	}

	public void RefreshPosition()
	{
		StartCoroutine(RefreshDelay());
	}

	private IEnumerator RefreshDelay()
	{
		// Waiting one frame lets shield widgets that were enabled or disabled this frame count
		// before the anchor is chosen.
		yield return null;
		RealRefresh();
	}

	private void RealRefresh()
	{
		for(int i = 0; i < shieldWidgets.Length; i++)
		{
			// The first enabled shield wins. Both layouts keep a height of 106 units: -18 to 88,
			// or -8 to 98.
			if(shieldWidgets[i].enabled)
			{
				_thisWidget.bottomAnchor.target = shieldWidgets[i].transform;
				_thisWidget.bottomAnchor.absolute = -18;
				_thisWidget.topAnchor.target = shieldWidgets[i].transform;
				_thisWidget.topAnchor.absolute = 88;
				_thisWidget.ResetAnchors();
				return;
			}
		}
		_thisWidget.bottomAnchor.target = bottomWidget.transform;
		_thisWidget.bottomAnchor.absolute = -8;
		_thisWidget.topAnchor.target = bottomWidget.transform;
		_thisWidget.topAnchor.absolute = 98;
		_thisWidget.ResetAnchors();
	}
	
	public void Deactivate()
	{
		alphaAnim.ResetToBeginning();
		alphaAnim.PlayForward();
		foreach(UISprite starter in starters)
		{
			starter.enabled = false;
		}
		StopAllCoroutines();
	}

	public void DisableAll()
	{
		feather.enabled = false;
	}
	
}
