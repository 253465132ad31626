/*
 * Drives the EMR warning overlay. Trigger resets the panel and starts three loops: a flashing
 * warning, a countdown label and a glow that sweeps across the hearts. TriggerHeart fills the next
 * heart. EndGood hides the panel at once. EndBad sends the panel behind others, waits a second,
 * fades it and then hides it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EMRHandler : MonoBehaviour
{
	[System.Serializable]
	public class Heart
	{
		public UISprite glow;
		public UISprite inner;
		public TweenAlpha glowAlpha;
		public TweenScale innerScale;
	}

	public TweenAlpha timerTween;
	public UILabel countdown;
	public UISprite scanlines;
	public UILabel warningLabel;
	public Color secondaryWarningColor;
	public UISprite warningBG;
	public UILabel hitThingsLabel;
	public TweenScale warningScale;
	public TweenAlpha staticTween;
	public TweenAlpha panelAlpha;
	public TweenScale emrScale;
	public TweenColor[] bgTweens;
	public Heart[] hearts;
	private int numHeartsFilled;

	private UIPanel _panel;

	private void Awake()
	{
		_panel = GetComponent<UIPanel>();
	}

	public void Trigger(float timeAllowed)
	{
		if(_panel == null)
		{
			_panel = GetComponent<UIPanel>();
		}
		_panel.alpha = 1f;
		_panel.transform.localScale = Vector3.one;
		// Depth is set back to 3 here because EndBad lowers it to -1.
		_panel.depth = 3;
		panelAlpha.ResetToBeginning();
		warningScale.ResetToBeginning();
		warningScale.PlayForward();
		timerTween.ResetToBeginning();
		timerTween.PlayForward();
		countdown.text = timeAllowed.ToString() + ".00s";
		staticTween.ResetToBeginning();
		staticTween.PlayForward();
		foreach(Heart heart in hearts)
		{
			heart.glow.enabled = false;
			heart.inner.enabled = false;
		}
		numHeartsFilled = 0;
		warningBG.enabled = true;
		warningLabel.color = Color.black;
		warningLabel.enabled = true;
		scanlines.alpha = .71f;
		StartCoroutine(WarningTween());
		StartCoroutine(CountdownTween(timeAllowed));
		StartCoroutine(HeartTween());
		foreach(TweenColor tween in bgTweens)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	private IEnumerator WarningTween()
	{
		bool hitOn = true;
		int frame = 0;
		// Ticks every 0.1 s. The hint outline toggles between alpha 0 and 0.2. A nine-tick cycle
		// hides the background at tick 3, hides the label and dims the scanlines at tick 6, and
		// restores them all at tick 9.
		while(true)
		{
			if(hitOn)
			{
				hitThingsLabel.effectColor = hitThingsLabel.effectColor.WithAlpha(0f);
				hitOn = false;
			}
			else
			{
				hitThingsLabel.effectColor = hitThingsLabel.effectColor.WithAlpha(.2f);
				hitOn = true;
			}
			//Funky Flashes
			switch(frame)
			{
			case 3:
				warningBG.enabled = false;
				warningLabel.color = secondaryWarningColor;
				break;
			case 6:
				warningLabel.enabled = false;
				scanlines.alpha = .3f;
				break;
			}
			frame++;
			if(frame == 9)
			{
				scanlines.alpha = .71f;
				warningLabel.enabled = true;
				warningLabel.color = Color.black;
				warningBG.enabled = true;
				frame = 0;
			}
			yield return new WaitForSeconds(.1f);
		}
	}

	private IEnumerator CountdownTween(float time)
	{
		float remaining = time;
		// Time stops draining while EMR is marked suspended, but the label is still rewritten
		// every frame.
		while(remaining > 0)
		{
			yield return null;
			if(!GameManager.LevelManagerRef.EmrSuspended)
			{
				remaining -= Time.deltaTime;
			}
			// Shapes the text: "4.8372" becomes "4.83", "4.5" becomes "4.50" and "4" becomes
			// "4.00".
			string label = remaining.ToString();
			if(label.Length > 4)
			{
				label = label.Substring(0, 4);
			}
			else if(label.Length == 3)
			{
				label += "0";
			}
			else if(label.Length == 1)
			{
				label += ".00";
			}
			label += "s";
			countdown.text = label;
		}
		countdown.text = "0.00s";
	}

	private IEnumerator HeartTween()
	{
		while(true)
		{
			for(int i = 0; i < hearts.Length; i++)
			{
				if(i == 0)
				{
					hearts[hearts.Length - 1].glow.enabled = false;
				}
				else
				{
					// A filled heart keeps its glow after the sweep passes. With one heart filled,
					// heart 0 stays lit while heart 1 goes dark. At i == 0 the last heart goes
					// dark whether it is filled or not.
					if(numHeartsFilled < i)
					{
						hearts[i - 1].glow.enabled = false;
					}
				}
				hearts[i].glow.enabled = true;
				yield return new WaitForSeconds(.1f);
			}
		}
	}

	public void TriggerHeart()
	{
		// numHeartsFilled must stay below hearts.Length; Trigger resets it to 0.
		hearts[numHeartsFilled].glow.enabled = true;
		hearts[numHeartsFilled].inner.enabled = true;
		hearts[numHeartsFilled].glowAlpha.ResetToBeginning();
		hearts[numHeartsFilled].glowAlpha.PlayForward();
		hearts[numHeartsFilled].innerScale.ResetToBeginning();
		hearts[numHeartsFilled].innerScale.PlayForward();
		numHeartsFilled++;
	}

	public void EndGood()
	{
		StopPulse();
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	public void EndBad()
	{
		_panel.depth = -1;
		StopPulse();
		StartCoroutine(IEndBad());
	}

	private IEnumerator IEndBad()
	{
		yield return new WaitForSeconds(1f);
		// Stops the countdown, warning and heart loops. IEndBad2 is started after the stop, so it
		// keeps running.
		StopAllCoroutines();
		StartCoroutine(IEndBad2());
	}

	private IEnumerator IEndBad2()
	{
		panelAlpha.ResetToBeginning();
		panelAlpha.PlayForward();
		yield return new WaitForSeconds(.4f);
		gameObject.SetActive(false);
	}

	private void StopPulse()
	{
		foreach(TweenColor tween in bgTweens)
		{
			tween.enabled = false;
			// Each background tween needs a UISprite on its object, and that sprite is set back to
			// white.
			tween.GetComponent<UISprite>().color = Color.white;
		}
	}
}
