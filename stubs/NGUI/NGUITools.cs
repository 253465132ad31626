// Replacement of NGUI (UI library): NGUITools (adding a copy of a prefab under a parent, destroying,
// finding a component above an object) and NGUIMath (the bounds of the widgets under a transform).
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab as a child of parent: local position zero, no rotation, scale one, the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Destroys at the end of the frame; an active object leaves its parent at once, so it is no longer among the children.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go && go.activeInHierarchy) go.transform.parent = null;
        Object.Destroy(obj);
    }

    /// <summary>The first T on the object or above it.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component => go == null ? null : FindInParents<T>(go.transform);
    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

public static class NGUIMath
{
    /// <summary>The box around the enabled widgets of content and its active children, in relativeTo's space
    /// (a point at content's position when there is none).</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        var b = new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
        bool any = false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(corner);
                if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
                else b.Encapsulate(p);
            }
        }
        return b;
    }
}
