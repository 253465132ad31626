// Replacement of NGUI's HUDText add-on (floating texts) and of NGUI's UIFollowTarget (keeps a UI object over
// a world object). No drawing: each HUDText entry is a child UILabel that stays for its time, fades and goes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public int fontSize = 20;
    /// <summary>Seconds an entry takes to fade out after its stay.</summary>
    const float fadeDuration = 1f;

    class Entry { public UILabel label; public Color color; public float removeAt; }
    [NonSerialized] List<Entry> entries = new List<Entry>();

    /// <summary>Shows the object's text in the colour for stayDuration seconds (unscaled), then fades it out.</summary>
    public void Add(object obj, Color c, float stayDuration)
    {
        var go = new GameObject("HUDText entry") { layer = gameObject.layer };
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UILabel label = go.AddComponent<UILabel>();
        label.fontSize = fontSize;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.color = c;
        label.text = obj == null ? "" : obj.ToString();
        entries.Add(new Entry { label = label, color = c, removeAt = Time.realtimeSinceStartup + stayDuration + fadeDuration });
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        for (int i = entries.Count - 1; i >= 0; i--)
        {
            Entry e = entries[i];
            if (e.label == null) { entries.RemoveAt(i); continue; }
            float left = e.removeAt - now;
            if (left <= 0f)
            {
                Destroy(e.label.gameObject);
                entries.RemoveAt(i);
            }
            else if (left < fadeDuration) e.label.alpha = e.color.a * left / fadeDuration;
        }
    }
}

/// <summary>Each LateUpdate puts its object where the target is seen: the game camera's viewport point of the
/// target, seen through the UI camera (depth left at 0).</summary>
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;

    void Start()
    {
        if (gameCamera == null) gameCamera = Camera.main;
        if (uiCamera == null) uiCamera = NGUITools.FindInParents<Camera>(gameObject);
    }

    void LateUpdate()
    {
        if (target == null || gameCamera == null || uiCamera == null) return;
        transform.position = uiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(target.position));
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, p.y, 0f);
    }
}
