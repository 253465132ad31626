/*
 * Slides a label in from off-screen right, holds it, then either slides it off to the left or,
 * with hasLower set, moves it straight down while some labels fade. Start works out the off-screen
 * positions. The first Update puts the label at the right and aims initialMoveTween from there to
 * the position it had in the scene. Each Trigger call then advances one step. Delay and
 * TriggerWithDelay wrap Trigger in timed coroutines, and FullReset and SkipToEnd return everything
 * to the right-hand start so the sequence can run again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Repositions game over text on start from the right to top and triggered to move to the left.
/// </summary>
public class ReposGameOverTextAnim : MonoBehaviour 
{
    public bool hasLower;
	public UILabel overrideLeftLabel;
	public UILabel bottomLabelPos;
	public ResizeToText bottomLabelBG;

    /// <summary>
    /// Used for both horizontal legs: Update and FullReset aim it right-to-centre, and Delay
    /// re-aims it centre-to-left before the second Trigger.
    /// </summary>
    public TweenPosition initialMoveTween;
	public TweenPosition shrinkTween;
	TweenHeight _shrinkScale;
	public TweenAlpha[] labelsToFadeOnLower;
	/// <summary>
	/// These are moved under this object's parent when lowering, so they do not follow this label
	/// down; FullReset puts them back under this object.
	/// </summary>
	public Transform[] children;

    public float onScreenTime = 2.0f;
    public float initializeDelay = 0.25f;
    STATE state;
	public bool middleOnSkipToEnd;

    Vector3 _rightOfScreenPos;
    Vector3 _leftOfScreenPos;
    Vector3 _onScreenPos;
	Vector3 _lowerPos;
    UILabel _label;
    /// <summary>
    /// False until the first Update has placed the label; any Trigger before that only sets
    /// _moveOnStart.
    /// </summary>
    bool _firstUpdate;
    public int overrideAnchorOffset = 12;
    bool _moveOnStart;

    enum STATE { right, middle, lower, left }

	void Awake()
	{
		_label = GetComponent<UILabel>();
        if (initialMoveTween == null)
		{
			initialMoveTween = GetComponent<TweenPosition>();
		}
		_shrinkScale = GetComponent<TweenHeight>();
	}

    // Use this for initialization
    void Start()
    {
        // labelOffset is how far past the screen edge both off-screen positions are pushed: a
        // width of 200 gives 100, and an overrideLeftLabel of width 60 with the default offset 12
        // adds 72, for 172.
        float labelOffset = _label.width * 0.5f;
        if (overrideLeftLabel != null)
        {
            labelOffset += overrideLeftLabel.width + overrideAnchorOffset;
        }
		if (_shrinkScale != null)
		{
			_shrinkScale.from = _label.height;
			_shrinkScale.to = bottomLabelPos.height;
		}

        // Converts the right screen edge at pixel x = pixelWidth into the parent's space, where
        // localPosition lies, so that screenPt.x is the half-width used for both off-screen positions.
        Vector3 screenPt = GameManager.UICamera.ScreenToWorldPoint(new Vector3(GameManager.UICamera.pixelWidth, 0f, 0f));
        screenPt = transform.parent.InverseTransformPoint(screenPt);
        _onScreenPos = transform.localPosition;
        // With screenPt.x 480 and offset 100, left is x = -581 and right is x = 581; y and z keep
        // the scene position.
        _leftOfScreenPos = new Vector3(-screenPt.x - labelOffset - 1f, transform.localPosition.y, transform.localPosition.z);
        _rightOfScreenPos = new Vector3(screenPt.x + labelOffset + 1f, transform.localPosition.y, transform.localPosition.z);

		if (shrinkTween != null)
		{
			// Only the y of bottomLabelPos's parent is used, so the lower move keeps this label's
			// x and z.
			_lowerPos = bottomLabelPos.transform.parent.localPosition;
			shrinkTween.from = _onScreenPos;
			shrinkTween.to = new Vector3(_onScreenPos.x, _lowerPos.y, _onScreenPos.z);
		}
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Runs here, after Start has measured the positions, and again on the first frame after
        // FullReset clears the flag.
        if (!_firstUpdate)
        {
            transform.localPosition = _rightOfScreenPos;
            state = STATE.right;
            initialMoveTween.from = _rightOfScreenPos;
            initialMoveTween.to = _onScreenPos;
            _firstUpdate = true;
            // Replays a Trigger that arrived before this first frame.
            if (_moveOnStart)
            {
                Trigger();
            }
        }
	}

	void LateUpdate()
	{
	}

    /// <summary>
    /// Delay this instance before moving off screen.
    /// </summary>
    public void Delay()
    {
        // Only acts in the middle state. It re-aims the tween from on-screen to the left, so the
        // Trigger fired after onScreenTime slides the label out; with hasLower, that Trigger
        // lowers it instead.
        if (state == STATE.middle)
        {
            initialMoveTween.from = _onScreenPos;
            initialMoveTween.to = _leftOfScreenPos;
            StartCoroutine(RealDelay());
        }
    }

    IEnumerator RealDelay()
    {
        yield return new WaitForSeconds(onScreenTime);
        Trigger();
    }

    /// <summary>
    /// Triggers to move to center screen after a short delay.
    /// </summary>
    public void TriggerWithDelay()
    {
        // Only acts while the label is at the right; the Trigger runs initializeDelay seconds
        // later.
        if (state == STATE.right)
        {
            StartCoroutine(RealTriggerWithDelay());
        }
    }

    IEnumerator RealTriggerWithDelay()
    {
        yield return new WaitForSeconds(initializeDelay);
        Trigger();
    }

    /// <summary>
    /// Triggers movement.
    /// </summary>
    public void Trigger()
    {
        // Before the first Update the positions and tween targets are not set yet, so the call is
        // remembered and replayed there.
        if (!_firstUpdate)
        {
            _moveOnStart = true;
            return;
        }
        if (state == STATE.right)
        {
            initialMoveTween.ResetToBeginning();
            initialMoveTween.PlayForward();
            state = STATE.middle;
        }
        else if (state == STATE.middle)
        {
            // Without hasLower, this relies on Delay having re-aimed initialMoveTween from
            // on-screen to the left; state then becomes left.
            if (!hasLower)
            {
                initialMoveTween.ResetToBeginning();
                initialMoveTween.PlayForward();
                state = STATE.left;
            }
            else
            {
                // Move into lower state
                shrinkTween.ResetToBeginning();
                // This branch does not advance state, and it needs shrinkTween, a TweenHeight on
                // this object and bottomLabelBG to be assigned.
                shrinkTween.PlayForward();
				// Hands bottomLabelBG over to this label only after both tweens have finished.
				StartCoroutine(SwitchResizePadderDelay());
				foreach (Transform trans in children)
				{
                    trans.parent = transform.parent;
				}
                foreach (TweenAlpha alpha in labelsToFadeOnLower)
                {
                    TweenColor color = alpha.GetComponent<TweenColor>();
                    if (color != null)
                    {
                        // Turns off the matching TweenColor when this fade's delay runs out, which
                        // is when the TweenAlpha starts changing alpha.
                        StartCoroutine(TurnOffTweenColor(alpha.delay, color));
                    }
                    alpha.PlayForward();
                }
            }
        }
    }

    IEnumerator TurnOffTweenColor(float time, TweenColor tween)
    {
        yield return new WaitForSeconds(time);
        tween.enabled = false;
    }

	IEnumerator SwitchResizePadderDelay()
	{
		// For example, delays of 0.2 and 0.1 with a duration of 0.5 wait 0.8 seconds; the
		// TweenHeight's own duration is not counted.
		yield return new WaitForSeconds(_shrinkScale.delay + shrinkTween.delay + shrinkTween.duration);
		bottomLabelBG.label = _label;
		bottomLabelBG.Resize();
	}

    public void FullReset()
    {
        // Clearing _firstUpdate makes the next Update re-place the label and re-aim the tween, and
        // clearing _moveOnStart drops any pending Trigger.
        _firstUpdate = false;
        _moveOnStart = false;
        transform.localPosition = _rightOfScreenPos;
        state = STATE.right;
        initialMoveTween.from = _rightOfScreenPos;
        initialMoveTween.to = _onScreenPos;
        if (hasLower)
        {
            // Reset tweens
            foreach (TweenAlpha alpha in labelsToFadeOnLower)
            {
                // PlayForward before ResetToBeginning makes the reset return the tween to its
                // "from" value; turned off, it stays there until the next lower.
                alpha.PlayForward();
                alpha.ResetToBeginning();
                alpha.enabled = false;
            }
			if (_shrinkScale != null)
			{
				_shrinkScale.ResetToBeginning();
			}
            // Returns the children that were moved out when lowering.
            foreach (Transform trans in children)
            {
                trans.parent = transform;
            }
        }
        // Cancels any pending Delay, TriggerWithDelay, colour-off or resize coroutine, so none
        // fires after the reset.
        StopAllCoroutines();
    }

    public void SkipToEnd()
    {
        // Uses the same forward-then-reset order as FullReset, so each tween found under this
        // object rests at its from value and stops.
        UITweener[] tweens = GetComponentsInChildren<UITweener>();
        if (tweens != null)
        {
            foreach (UITweener tween in tweens)
            {
                tween.PlayForward();
                tween.ResetToBeginning();
                tween.enabled = false;
            }
        }
        if (!hasLower)
        {
            FullReset();
        }
        else
        {
            // FullReset, called next, then runs its forward reset on these same tweens, so they
            // finish at their from value.
            foreach (TweenAlpha alpha in labelsToFadeOnLower)
            {
                alpha.PlayReverse();
                alpha.ResetToBeginning();
                alpha.enabled = false;
            }
            FullReset();
        }
    }
}
