// Replacement of NGUI (UI library): UIWidget, a rectangle of the UI (colour, alpha, size, depth, pivot,
// kept aspect ratio, anchors), and the sprites built on it (UIBasicSprite, UISprite, UI2DSprite). No drawing.
using System;
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] Pivot mPivot = Pivot.Center;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    [SerializeField] int mDepth;
    [SerializeField] AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
    /// <summary>Width over height, kept while keepAspectRatio is not Free.</summary>
    public float aspectRatio = 1f;

    public Color color { get => mColor; set => mColor = value; }
    public override float alpha { get => mColor.a; set => mColor.a = value; }
    public int depth { get => mDepth; set => mDepth = value; }

    public int width
    {
        get => mWidth;
        set => Resize(value, mKeepAspectRatio == AspectRatioSource.Free ? mHeight : Mathf.RoundToInt(value / aspectRatio));
    }
    public int height
    {
        get => mHeight;
        set => Resize(mKeepAspectRatio == AspectRatioSource.Free ? mWidth : Mathf.RoundToInt(value * aspectRatio), value);
    }
    public void SetDimensions(int w, int h) => Resize(w, h);

    public AspectRatioSource keepAspectRatio
    {
        get => mKeepAspectRatio;
        set
        {
            mKeepAspectRatio = value;
            if (value != AspectRatioSource.Free && mHeight > 0) aspectRatio = (float)mWidth / mHeight;
        }
    }

    /// <summary>The point of the rectangle that sits on the transform. Changing it leaves the rectangle where it was.</summary>
    public Pivot pivot
    {
        get => mPivot;
        set
        {
            if (mPivot == value) return;
            Vector2 before = pivotOffset;
            mPivot = value;
            Vector2 move = pivotOffset - before;
            Transform t = transform;
            t.localPosition += t.localRotation * Vector3.Scale(t.localScale, new Vector3(move.x * mWidth, move.y * mHeight, 0f));
        }
    }
    /// <summary>Where the pivot is in the rectangle: (0,0) bottom left to (1,1) top right.</summary>
    Vector2 pivotOffset
    {
        get
        {
            int i = (int)mPivot;
            return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
        }
    }

    /// <summary>Shown: enabled, active and not fully transparent.</summary>
    public bool isVisible => enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f;

    /// <summary>The corners in the widget's own space: bottom left, top left, top right, bottom right.</summary>
    Vector3[] localCorners
    {
        get
        {
            Vector2 p = pivotOffset;
            float x0 = -p.x * mWidth, y0 = -p.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }
    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>The rectangle in the widget's own space.</summary>
    public Bounds CalculateBounds() => CalculateBounds(null);
    /// <summary>The rectangle in relativeParent's space (the widget's own when null).</summary>
    public Bounds CalculateBounds(Transform relativeParent)
    {
        Vector3[] c = relativeParent == null ? localCorners : worldCorners;
        if (relativeParent != null) for (int i = 0; i < 4; i++) c[i] = relativeParent.InverseTransformPoint(c[i]);
        var b = new Bounds(c[0], Vector3.zero);
        for (int i = 1; i < 4; i++) b.Encapsulate(c[i]);
        return b;
    }

    /// <summary>Puts the widget on whole pixels (and at its art's native size where the art has one).</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
    }

    protected virtual void Resize(int w, int h)
    {
        mWidth = Math.Max(2, w);
        mHeight = Math.Max(2, h);
        OnResize();
    }
    /// <summary>Sets the size without the kept aspect ratio or the resize hook.</summary>
    internal void SetSizeRaw(int w, int h) { mWidth = Math.Max(2, w); mHeight = Math.Max(2, h); }
    protected virtual void OnResize() { }

    void Start()
    {
        if (isAnchored) ResetAnchors();
    }

    /// <summary>Moves and sizes the rectangle so each anchored side sits on its target (in the parent's space).</summary>
    public override void ResetAnchors()
    {
        Vector3 pos = transform.localPosition;
        Vector2 p = pivotOffset;
        float left = pos.x - p.x * mWidth, bottom = pos.y - p.y * mHeight;
        float right = left + mWidth, top = bottom + mHeight;
        Anchor(leftAnchor, rightAnchor, ref left, ref right, true);
        Anchor(bottomAnchor, topAnchor, ref bottom, ref top, false);
        Resize(Mathf.RoundToInt(right - left), Mathf.RoundToInt(top - bottom));
        transform.localPosition = new Vector3(left + p.x * mWidth, bottom + p.y * mHeight, pos.z);
    }
    void Anchor(AnchorPoint low, AnchorPoint high, ref float min, ref float max, bool horizontal)
    {
        float size = max - min;
        bool hasLow = low.target != null, hasHigh = high.target != null;
        if (hasLow) min = Edge(low, horizontal);
        if (hasHigh) max = Edge(high, horizontal);
        if (hasLow && !hasHigh) max = min + size;
        else if (hasHigh && !hasLow) min = max - size;
    }
    float Edge(AnchorPoint a, bool horizontal)
    {
        Rect r = RectIn(a.target, transform.parent);
        return horizontal ? r.xMin + r.width * a.relative + a.absolute : r.yMin + r.height * a.relative + a.absolute;
    }
}

public class UIBasicSprite : UIWidget
{
    [SerializeField] float mFillAmount = 1f;
    /// <summary>How much of a filled sprite shows, 0 to 1.</summary>
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

/// <summary>A sprite of an atlas, known by its name (there is no atlas art).</summary>
public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName = "";
    public string spriteName { get => mSpriteName; set => mSpriteName = value ?? ""; }
}

/// <summary>A widget showing a Unity Sprite.</summary>
public class UI2DSprite : UIBasicSprite
{
    [SerializeField] Sprite mSprite;
    public Sprite sprite2D { get => mSprite; set => mSprite = value; }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mSprite == null || keepAspectRatio != AspectRatioSource.Free) return;
        int w = Mathf.RoundToInt(mSprite.rect.width), h = Mathf.RoundToInt(mSprite.rect.height);
        if (w > 0 && h > 0) SetDimensions(w, h);
    }
}
