// Replacement of NGUI (UI library): EventDelegate, a call the inspector wires to an event (a button's
// onClick, a tween's onFinished...): a target MonoBehaviour and the name of one of its methods, called by
// reflection (public or private, no parameters).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName = "";

    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName ?? "";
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
}
