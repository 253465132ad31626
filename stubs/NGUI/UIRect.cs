// Replacement of NGUI (UI library): UIRect, the base of widgets and panels. It keeps the alpha and the four
// anchors, and works out finalAlpha (its alpha times the alphas of the UIRects above it). No drawing.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side of a rectangle tied to a target: the point at `relative` (0 = left/bottom,
    /// 1 = right/top) of the target's rectangle, moved by `absolute` pixels.</summary>
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;

    public abstract float alpha { get; set; }

    /// <summary>The alpha it is shown with: its own times that of the nearest UIRect above it (a parent
    /// widget or the panel), and so on up the hierarchy.</summary>
    public float finalAlpha
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect above = t.GetComponent<UIRect>();
                if (above != null) return alpha * above.finalAlpha;
            }
            return alpha;
        }
    }

    public bool isAnchored => leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null;

    /// <summary>Places the rectangle on its anchors' targets now.</summary>
    public virtual void ResetAnchors() { }

    /// <summary>The rectangle of a transform in `space`'s local coordinates: a widget's corners, else a point at its position.</summary>
    internal static Rect RectIn(Transform target, Transform space)
    {
        UIWidget w = target.GetComponent<UIWidget>();
        Vector3 a, b;
        if (w != null) { Vector3[] c = w.worldCorners; a = c[0]; b = c[2]; }
        else a = b = target.position;
        if (space != null) { a = space.InverseTransformPoint(a); b = space.InverseTransformPoint(b); }
        return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
    }
}
