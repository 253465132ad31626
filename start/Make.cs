// Small helpers for the scene builders: objects, labels, sprites, buttons, tweens, prefabs, and filling
// the inspector references a component dereferences with plain child objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;

public static class Make
{
    public static GameObject Object(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>A new child object carrying one component.</summary>
    public static T Child<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component =>
        Object(name, parent, x, y).AddComponent<T>();

    public static UILabel Label(string name, Transform parent, string text, float x = 0f, float y = 0f)
    {
        UILabel l = Child<UILabel>(name, parent, x, y);
        l.text = text;
        return l;
    }

    public static UISprite Sprite(string name, Transform parent, string spriteName = "", float x = 0f, float y = 0f)
    {
        UISprite s = Child<UISprite>(name, parent, x, y);
        s.spriteName = spriteName;
        return s;
    }

    /// <summary>A tappable object: a sprite carrying the given script.</summary>
    public static T Button<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component
    {
        GameObject g = Sprite(name, parent, name, x, y).gameObject;
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    /// <summary>A tap on the object calls target.method, as an NGUI button's onClick delegate set in the inspector.</summary>
    public static UIButton OnClick(GameObject g, MonoBehaviour target, string method)
    {
        UIButton b = g.GetComponent<UIButton>() ?? g.AddComponent<UIButton>();
        b.onClick.Add(new EventDelegate(target, method));
        return b;
    }

    /// <summary>Makes the object a click block: a widget at that depth as large as the screen, centred on the
    /// screen's centre anchor, with a collider as large; while it is on, a touch stops at it unless something
    /// lies above it.</summary>
    public static UIWidget Block(GameObject g, Transform center, int depth)
    {
        UIWidget w = g.GetComponent<UIWidget>() ?? g.AddComponent<UIWidget>();
        w.SetDimensions(Screen.width, Screen.height);
        w.depth = depth;
        g.transform.position = center.position;
        g.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 0f);
        return w;
    }

    /// <summary>A tween that waits to be played (an enabled NGUI tween plays at once).</summary>
    public static T Tween<T>(GameObject g, float duration = 0.3f) where T : UITweener
    {
        T t = g.AddComponent<T>();
        t.duration = duration;
        t.enabled = false;
        return t;
    }
    public static TweenAlpha Fade(GameObject g, float from, float to, float duration = 0.3f)
    {
        TweenAlpha t = Tween<TweenAlpha>(g, duration);
        t.from = from; t.to = to;
        return t;
    }
    public static TweenPosition Move(GameObject g, Vector3 from, Vector3 to, float duration = 0.3f)
    {
        TweenPosition t = Tween<TweenPosition>(g, duration);
        t.from = from; t.to = to;
        return t;
    }
    public static TweenScale Scale(GameObject g, Vector3 from, Vector3 to, float duration = 0.3f)
    {
        TweenScale t = Tween<TweenScale>(g, duration);
        t.from = from; t.to = to;
        return t;
    }

    /// <summary>A prefab: built like a scene object, then kept out of the scene (spawned or instantiated later).</summary>
    public static GameObject Prefab(GameObject root) => Host.Prefab(root);

    /// <summary>
    /// Gives every unset inspector reference of the component a plain child object named like the field, with
    /// a component of the field's type (tweens wait to be played), as the scene held widgets bound to them.
    /// Fields named in skip stay empty.
    /// </summary>
    public static T Fill<T>(T c, params string[] skip) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (Array.IndexOf(skip, f.Name) >= 0 || (f.GetValue(c) is UnityEngine.Object o && o != null)) continue;
            Type t = f.FieldType;
            if (t == typeof(GameObject)) f.SetValue(c, Object(f.Name, c.transform));
            else if (t == typeof(Transform)) f.SetValue(c, Object(f.Name, c.transform).transform);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                Component added = Object(f.Name, c.transform).AddComponent(t);
                if (added is UITweener tw) tw.enabled = false;
                f.SetValue(c, added);
            }
        }
        return c;
    }

    /// <summary>An array of n child objects with one component each, named prefix0, prefix1 ...</summary>
    public static T[] Children<T>(string prefix, Transform parent, int n) where T : Component
    {
        var list = new List<T>();
        for (int i = 0; i < n; i++) list.Add(Child<T>(prefix + i, parent));
        return list.ToArray();
    }
}
