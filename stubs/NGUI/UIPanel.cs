// Replacement of NGUI (UI library): UIPanel (alpha for its widgets, depth, clipping region), UIDrawCall
// (nothing is drawn, so nothing to release), and scrolling: UIScrollView, SpringPanel, UICenterOnChild.
using System;
using UnityEngine;

public static class UIDrawCall
{
    public enum Clipping { None, SoftClip, ConstrainButDontClip }

    /// <summary>Nothing is drawn, so there are no draw calls to release.</summary>
    public static void ReleaseInactive() { }
    public static void ReleaseAll() { }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    /// <summary>The clipping rectangle in the panel's space: x, y its centre, z, w its size.</summary>
    [SerializeField] Vector4 mClipRegion = Vector4.zero;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    /// <summary>Multiplies the alpha of every widget under the panel (see finalAlpha).</summary>
    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
    public int depth { get => mDepth; set => mDepth = value; }
    public UIDrawCall.Clipping clipping { get => mClipping; set => mClipping = value; }
    public Vector4 baseClipRegion { get => mClipRegion; set => mClipRegion = value; }
    /// <summary>How far the clipping rectangle has been moved (a scrolled panel moves opposite to its content).</summary>
    public Vector2 clipOffset { get => mClipOffset; set => mClipOffset = value; }

    /// <summary>The clipping rectangle now, in the panel's space; an unclipped panel shows the whole screen.</summary>
    public Vector4 finalClipRegion =>
        mClipping == UIDrawCall.Clipping.None
            ? new Vector4(0f, 0f, Screen.width, Screen.height)
            : new Vector4(mClipRegion.x + mClipOffset.x, mClipRegion.y + mClipOffset.y, mClipRegion.z, mClipRegion.w);

    /// <summary>Rebuilds the panel's draw calls: nothing to rebuild.</summary>
    public void Refresh() { }
}

/// <summary>A scrollable panel: it remembers where it started so it can go back there.</summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;

    [NonSerialized] bool remembered;
    [NonSerialized] Vector3 startPosition;
    [NonSerialized] Vector2 startClipOffset;

    public bool canMoveHorizontally => movement != Movement.Vertical;
    public bool canMoveVertically => movement != Movement.Horizontal;

    void Awake() => Remember();
    void Remember()
    {
        if (remembered) return;
        remembered = true;
        startPosition = transform.localPosition;
        UIPanel panel = GetComponent<UIPanel>();
        startClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
    }

    /// <summary>Stops any spring and puts the content back where it started.</summary>
    public void ResetPosition()
    {
        Remember();
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
        transform.localPosition = startPosition;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = startClipOffset;
    }
}

/// <summary>Moves a panel smoothly to a local position, keeping its clipping rectangle in place on screen.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= (Vector2)(after - before);
        if (done) enabled = false;
    }
}

/// <summary>Centres its scroll view (the panel above it) on one of the children.</summary>
public class UICenterOnChild : MonoBehaviour
{
    const float springStrength = 8f;
    [NonSerialized] GameObject mCenteredObject;

    public void CenterOn(Transform target)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null || target == null) return;
        Transform pt = panel.cachedTransform;
        Vector4 clip = panel.finalClipRegion;
        Vector3 offset = pt.InverseTransformPoint(target.position) - new Vector3(clip.x, clip.y, 0f);
        UIScrollView sv = panel.GetComponent<UIScrollView>();
        if (sv != null && !sv.canMoveHorizontally) offset.x = 0f;
        if (sv != null && !sv.canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        mCenteredObject = target.gameObject;
        SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, springStrength);
    }
}
