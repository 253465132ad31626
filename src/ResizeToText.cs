/*
 * Keeps a background sprite as wide as a label plus edgePadding on each side, checking every
 * frame, and can animate the width over to a different label. FullReset restores the label that
 * was assigned in the scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Resizes the sprite to match the given label in width (with padding).
/// </summary>
public class ResizeToText : MonoBehaviour 
{
    public UILabel label;
    public int edgePadding = 10;
    public int maxWidth = 350;
    UILabel _originalLabel;
    UISprite _sprite;
    bool _firstUpdate;
    bool _animResizing;

    void Awake()
    {
        _sprite = GetComponent<UISprite>();
        _originalLabel = label;
    }

	// Update is called once per frame
	void Update () 
    {
        if (!_firstUpdate)
        {
            Resize();
            _firstUpdate = true;
        }
        // Paused while TweenRoutine runs, so the per-frame check does not undo the animation.
        if (_sprite.width != label.width + (edgePadding * 2) && !_animResizing)
        {
            Resize();
        }
	}

    public void Resize()
    {
        if (_sprite != null && label != null)
        {
            // Only the scene-assigned label is capped: a width of 400 with maxWidth 350 becomes
            // 350 with shrunk text, and with padding 10 the sprite becomes 370.
            if (label.width > maxWidth && label == _originalLabel)
            {
                label.overflowMethod = UILabel.Overflow.ShrinkContent;
                label.width = maxWidth;
            }
            _sprite.width = label.width + (edgePadding * 2);
        }
    }

    public void ResizeTween(float time, UILabel target)
    {
        StartCoroutine(TweenRoutine(time, target));
    }

    IEnumerator TweenRoutine(float time, UILabel target)
    {
        float elapsed = 0.0f;
        float savedWidth = _sprite.width * 1.0f;
        _animResizing = true;
        while(elapsed < time)
        {
            elapsed += Time.deltaTime;
            // Lerps towards the target's bare width; the final Resize then adds 2 * edgePadding,
            // so with padding 10 a target of 150 ends at 170.
            _sprite.width = Mathf.RoundToInt(Mathf.Lerp( savedWidth, target.width * 1.0f, elapsed / time));
            yield return null;
        }
        label = target;
        Resize();
        _animResizing = false;
    }

    public void FullReset()
    {
        StopAllCoroutines();
        _firstUpdate = false;
        _animResizing = false;
        label = _originalLabel;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
    }
}
