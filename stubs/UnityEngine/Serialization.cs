// Stand-in for Unity's engine: what the serializer does to a script's fields. Serialized fields get Unity's
// defaults (arrays and lists empty, strings "", [Serializable] classes new), and Instantiate copies them,
// pointing references inside the copied hierarchy at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] unityStructs = { typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color), typeof(Rect), typeof(Bounds) };
        const int MaxDepth = 7;

        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] f)) return f;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo x in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!x.IsInitOnly && !x.IsDefined(typeof(NonSerializedAttribute), false) && (x.IsPublic || x.IsDefined(typeof(SerializeField), true)) && Serializable(x.FieldType))
                        list.Add(x);
            return fieldCache[type] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool PlainClass(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !IsList(t)
            && !unityStructs.Contains(t) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
            && !t.IsAbstract && !t.IsGenericTypeDefinition && t.Assembly != typeof(object).Assembly;

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || unityStructs.Contains(t)) return true;
            if (t.IsArray) { Type e = t.GetElementType(); return t.GetArrayRank() == 1 && !e.IsArray && !IsList(e) && Serializable(e); }
            if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && Serializable(e); }
            return PlainClass(t);
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Fills null serialized fields as Unity's serializer would.</summary>
        internal static void ApplyDefaults(object obj, int depth = 0)
        {
            if (obj == null || depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                Type t = f.FieldType;
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (PlainClass(t) && depth < MaxDepth) v = New(t);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (PlainClass(t) && !t.IsValueType) ApplyDefaults(v, depth + 1);
                else if (t.IsArray && PlainClass(t.GetElementType()))
                {
                    Array a = (Array)v; Type e = t.GetElementType();
                    for (int i = 0; i < a.Length; i++)
                    {
                        object el = a.GetValue(i);
                        if (el == null && depth < MaxDepth) { el = New(e); a.SetValue(el, i); }
                        if (!e.IsValueType) ApplyDefaults(el, depth + 1);
                    }
                }
            }
        }

        /// <summary>Copies the serialized fields of one component onto its clone.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }

        static object Copy(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || unityStructs.Contains(t)) return v;
            if (depth > MaxDepth) return null;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) list.Add(Copy(x, t.GetGenericArguments()[0], map, depth + 1));
                return list;
            }
            if (PlainClass(t))
            {
                object n = New(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component comes back as the same
            // instance here, whereas Unity's Instantiate returns a new copy of it.
            if (src == null) return original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool asset = Engine.buildingAsset;
            GameObject root = CloneTree(src, null, map, asset);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) Serialization.CopyFields(c, pair.Value, map);
            foreach (var pair in map)
                if (pair.Value is Component c) Serialization.ApplyDefaults(c);
            root.name = src.name + "(Clone)";
            root.transform.position = position ?? src.transform.position;
            root.transform.rotation = rotation ?? src.transform.rotation;
            if (!asset && root.activeSelf) Engine.Activated(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, bool asset)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.isAsset = asset;
            if (!src.activeSelf) dst.SetActive(false);
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) { dst.transform.parentInternal = parent; parent.children.Add(dst.transform); }
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(dst);
                dst.components.Add(copy);
                Engine.RegisterComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
                CloneTree(child.gameObject, dst.transform, map, asset);
            return dst;
        }
    }
}
