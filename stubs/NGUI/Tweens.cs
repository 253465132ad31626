// Replacement of NGUI (UI library): the tweens. A UITweener runs while it is enabled: its factor goes from
// 0 to 1 (forward) or 1 to 0 (reverse) over `duration` seconds after `delay`, in unscaled time, and is applied to the widget or transform; a Once tween disables itself at the
// end and runs onFinished. TweenAlpha, TweenColor, TweenHeight, TweenPosition, TweenScale; UIPlayTween.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Trigger { OnClick, OnPress, Manual }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

    /// <summary>The tween whose onFinished delegates are running.</summary>
    public static UITweener current;

    public Style style = Style.Once;
    public Method method = Method.Linear;
    public float duration = 1f;
    public float delay;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [NonSerialized] float mFactor;
    [NonSerialized] int mDirection = 1;
    [NonSerialized] float mWaited;

    /// <summary>Where the tween is, 0 (from) to 1 (to); setting it applies the value.</summary>
    public float tweenFactor { get => mFactor; set { mFactor = Mathf.Clamp01(value); Sample(mFactor); } }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);
    /// <summary>Runs the tween from where it is towards `to` (forward) or `from` (reverse).</summary>
    public void Play(bool forward = true)
    {
        mDirection = forward ? 1 : -1;
        Run();
    }
    /// <summary>Runs the tween towards its other end: forward from the start, back from the end, else turned round.</summary>
    public void Toggle()
    {
        mDirection = mFactor <= 0f ? 1 : mFactor >= 1f ? -1 : -mDirection;
        Run();
    }
    /// <summary>A tween that was at rest waits its delay first.</summary>
    void Run()
    {
        if (!enabled) mWaited = 0f;
        enabled = true;
    }
    /// <summary>Goes back to the start of the current direction (and waits its delay again on the next play).</summary>
    public void ResetToBeginning()
    {
        mWaited = 0f;
        mFactor = mDirection < 0 ? 1f : 0f;
        Sample(mFactor);
    }

    void Update()
    {
        float dt = Time.unscaledDeltaTime;
        if (mWaited < delay) { mWaited += dt; return; }

        bool finished = false;
        mFactor += duration > 0f ? mDirection * dt / duration : mDirection;
        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1; }
            mFactor = Mathf.Clamp01(mFactor);
        }
        else if (mDirection > 0 ? mFactor >= 1f : mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            finished = true;
        }
        Sample(mFactor);
        if (!finished) return;

        enabled = false;
        UITweener before = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = before;
    }

    /// <summary>Applies the value at factor f (eased by `method`).</summary>
    void Sample(float f) => OnUpdate(Ease(Mathf.Clamp01(f)));

    float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseIn: return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
            case Method.EaseOut: return Mathf.Sin(f * Mathf.PI * 0.5f);
            case Method.EaseInOut: return f * f * (3f - 2f * f);
            default: return f;
        }
    }

    protected abstract void OnUpdate(float factor);

    /// <summary>The UI element the tween drives: on its object, else the first below it.</summary>
    protected static T Find<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        if (c != null) return c;
        T[] below = go.GetComponentsInChildren<T>(true);
        return below.Length > 0 ? below[0] : null;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    [NonSerialized] UIRect mRect;

    UIRect rect { get { if (mRect == null) mRect = Find<UIRect>(gameObject); return mRect; } }
    public float value { get => rect != null ? rect.alpha : 1f; set { if (rect != null) rect.alpha = value; } }
    protected override void OnUpdate(float f) => value = Mathf.Lerp(from, to, f);
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    [NonSerialized] UIWidget mWidget;

    UIWidget widget { get { if (mWidget == null) mWidget = Find<UIWidget>(gameObject); return mWidget; } }
    public Color value { get => widget != null ? widget.color : Color.white; set { if (widget != null) widget.color = value; } }
    protected override void OnUpdate(float f) => value = Color.Lerp(from, to, f);
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;
    [NonSerialized] UIWidget mWidget;

    UIWidget widget { get { if (mWidget == null) mWidget = Find<UIWidget>(gameObject); return mWidget; } }
    public int value { get => widget != null ? widget.height : 0; set { if (widget != null) widget.height = value; } }
    protected override void OnUpdate(float f) => value = Mathf.RoundToInt(Mathf.Lerp(from, to, f));
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }
    protected override void OnUpdate(float f) => value = Vector3.Lerp(from, to, f);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
    protected override void OnUpdate(float f) => value = Vector3.Lerp(from, to, f);
}

/// <summary>Plays the tweens of its object on a click, a press or a call.</summary>
public class UIPlayTween : MonoBehaviour
{
    public int tweenGroup;
    public Trigger trigger = Trigger.OnClick;
    public bool resetOnPlay;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Play(true);
    }
    void OnPress(bool pressed)
    {
        if (enabled && trigger == Trigger.OnPress) Play(pressed);
    }

    /// <summary>Plays each tween of the group forward (forward = true) or in reverse.</summary>
    public void Play(bool forward)
    {
        foreach (UITweener tw in GetComponents<UITweener>())
        {
            if (tw.tweenGroup != tweenGroup) continue;
            tw.Play(forward);
            if (resetOnPlay) tw.ResetToBeginning();
        }
    }
}
