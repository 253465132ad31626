// Stand-in for Unity's engine: UnityEngine.Object (destroyed objects equal null, deferred Destroy, Instantiate, FindObjectOfType).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        static int nextId;
        internal readonly int instanceId = ++nextId;
        [SerializeField] string m_Name = "";

        /// <summary>
        /// Reading the name of a destroyed object returns the stored name in this stub, whereas
        /// Unity throws a MissingReferenceException.
        /// </summary>
        public virtual string name { get => m_Name; set => m_Name = value; }
        public HideFlags hideFlags { get; set; }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Destroys at the end of the current frame.</summary>
        public static void Destroy(Object o) { if (!IsNull(o)) Engine.ScheduleDestroy(o); }
        public static void DestroyImmediate(Object o) { if (!IsNull(o)) Engine.DestroyNow(o); }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);

        public static Object FindObjectOfType(Type type) => Engine.FindComponents(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType(typeof(T)) as T;
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Engine.FindComponents(type).ToList();
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
    }
}
