// Replacement of 2D Toolkit (tk2d): the sprite components (plain, sliced, tiled, clipped). A sprite keeps
// its collection, sprite id, colour, scale (a negative axis is a flip), and the size its kind gives it; its
// bounds come from that size and feed the renderer's bounds. No rendering.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
    /// <summary>Where the sprite's origin sits on it (sliced and tiled sprites).</summary>
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] int _spriteId;
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;
    Func<Bounds> boundsHook;

    /// <summary>The sprite's collection; a sprite given none uses a shared blank one.</summary>
    public tk2dSpriteCollectionData Collection
    {
        get => collection != null ? collection : tk2dSpriteCollectionData.Blank;
        set => collection = value;
    }
    public int spriteId { get => _spriteId; set => _spriteId = value; }
    public void SetSprite(string spriteName) => spriteId = GetSpriteIdByName(spriteName);
    public int GetSpriteIdByName(string spriteName) => Collection.GetSpriteIdByName(spriteName);
    public tk2dSpriteDefinition CurrentSprite => Collection.GetSpriteDefinition(_spriteId);
    public tk2dSpriteDefinition GetCurrentSpriteDef() => CurrentSprite;

    public Color color { get => _color; set => _color = value; }
    public Vector3 scale { get => _scale; set => _scale = value; }
    public bool FlipX { get => _scale.x < 0f; set => _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
    public bool FlipY { get => _scale.y < 0f; set => _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y); }

    /// <summary>The renderer's sorting order.</summary>
    public int SortingOrder
    {
        get { Renderer r = GetComponent<Renderer>(); return r != null ? r.sortingOrder : 0; }
        set { Renderer r = GetComponent<Renderer>(); if (r != null) r.sortingOrder = value; }
    }

    /// <summary>The sprite's bounds in its own space, scaled (flips mirror them; sizes stay positive).</summary>
    public Bounds GetBounds()
    {
        Rect r = UnscaledRect();
        Vector3 center = Vector3.Scale(new Vector3(r.center.x, r.center.y, 0f), _scale);
        Vector3 size = Vector3.Scale(new Vector3(r.width, r.height, 0f), _scale);
        return new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f));
    }

    /// <summary>The area the sprite covers at scale 1: the current sprite, centred.</summary>
    protected virtual Rect UnscaledRect()
    {
        Vector2 size = CurrentSprite.size;
        return new Rect(-size.x / 2f, -size.y / 2f, size.x, size.y);
    }

    /// <summary>A rectangle of that size placed on its anchor.</summary>
    protected static Rect Anchored(Vector2 size, Anchor anchor)
    {
        int column = (int)anchor % 3, row = (int)anchor / 3;
        return new Rect(-size.x * column / 2f, -size.y * row / 2f, size.x, size.y);
    }

    void Awake()
    {
        Renderer r = GetComponent<Renderer>();
        if (r == null) return;
        boundsHook = WorldBounds;
        r.boundsSource = boundsHook;
    }

    void OnDestroy()
    {
        Renderer r = GetComponent<Renderer>();
        if (r != null && boundsHook != null && r.boundsSource == boundsHook) r.boundsSource = null;
    }

    Bounds WorldBounds()
    {
        Bounds local = GetBounds();
        Vector3 mn = local.min, mx = local.max;
        var world = new Bounds(transform.TransformPoint(mn), Vector3.zero);
        for (int i = 1; i < 8; i++)
            world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
        return world;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

/// <summary>A nine-sliced sprite stretched to its dimensions.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(64f, 64f);
    [SerializeField] Anchor _anchor = Anchor.MiddleCenter;
    [SerializeField] float _borderTop, _borderBottom, _borderLeft, _borderRight;
    [SerializeField] bool _borderOnly;

    public Vector2 dimensions { get => _dimensions; set => _dimensions = value; }
    public Anchor anchor { get => _anchor; set => _anchor = value; }
    public float borderTop { get => _borderTop; set => _borderTop = value; }
    public float borderBottom { get => _borderBottom; set => _borderBottom = value; }
    public float borderLeft { get => _borderLeft; set => _borderLeft = value; }
    public float borderRight { get => _borderRight; set => _borderRight = value; }
    public bool BorderOnly { get => _borderOnly; set => _borderOnly = value; }

    protected override Rect UnscaledRect() => Anchored(_dimensions, _anchor);
}

/// <summary>A sprite repeated over its dimensions.</summary>
public class tk2dTiledSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(64f, 64f);
    [SerializeField] Anchor _anchor = Anchor.MiddleCenter;

    public Vector2 dimensions { get => _dimensions; set => _dimensions = value; }
    public Anchor anchor { get => _anchor; set => _anchor = value; }

    protected override Rect UnscaledRect() => Anchored(_dimensions, _anchor);
}

/// <summary>A sprite cut to a part of itself: ClipRect in 0..1 of the sprite, from its lower left.</summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
    [SerializeField] Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

    public Rect ClipRect { get => _clipRect; set => _clipRect = value; }

    protected override Rect UnscaledRect()
    {
        Rect full = base.UnscaledRect();
        return new Rect(full.x + full.width * _clipRect.x, full.y + full.height * _clipRect.y,
            full.width * _clipRect.width, full.height * _clipRect.height);
    }
}
