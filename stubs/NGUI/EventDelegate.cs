// Replacement of NGUI (UI library): EventDelegate, a call the inspector wires to an event (a button's
// onClick, a tween's onFinished...): a target MonoBehaviour and the name of one of its methods, called by
// reflection (public or private, no parameters), or a callback given in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName = "";
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) => Set(call);
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName ?? "";
    }

    public MonoBehaviour target { get => mTarget; set { mTarget = value; mCallback = null; } }
    public string methodName { get => mMethodName; set { mMethodName = value ?? ""; mCallback = null; } }

    void Set(Callback call)
    {
        mCallback = call;
        // A callback on a script is also kept as target and name, so a copied object calls its own copy.
        if (call != null && call.Target is MonoBehaviour mb && !call.Method.Name.Contains("<"))
        {
            mTarget = mb;
            mMethodName = call.Method.Name;
        }
    }

    public bool Execute()
    {
        if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            MethodInfo m = FindMethod(mTarget.GetType(), mMethodName);
            if (m == null)
            {
                Debug.LogWarning("EventDelegate: no method " + mMethodName + "() on " + mTarget.GetType().Name);
                return false;
            }
            m.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
            return true;
        }
        if (mCallback != null && !(mCallback.Target is UnityEngine.Object o && o == null))
        {
            mCallback();
            return true;
        }
        return false;
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, Type.EmptyTypes, null);
            if (m != null) return m;
        }
        return null;
    }

    /// <summary>Runs every delegate of the list (a copy of it, so delegates may change the list).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
            if (d != null) d.Execute();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        Add(list, d);
        return d;
    }
    public static void Add(List<EventDelegate> list, EventDelegate d)
    {
        if (list == null || d == null) return;
        foreach (EventDelegate x in list)
            if (x != null && x.Same(d)) return;
        list.Add(d);
    }
    /// <summary>Makes the callback the list's only delegate.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }

    bool Same(EventDelegate o)
    {
        if (mTarget != null && o.mTarget != null) return ReferenceEquals(mTarget, o.mTarget) && mMethodName == o.mMethodName;
        return mCallback != null && mCallback.Equals(o.mCallback);
    }
}
