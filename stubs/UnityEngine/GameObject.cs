// Stand-in for Unity's engine: GameObject (components, activation, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool m_Active = true;
        Transform m_Transform;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            components.Add(m_Transform);
            isAsset = Engine.buildingAsset;
            Engine.Register(this);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, and FindGameObjectsWithTag just finds nothing for
        /// an unknown one; Unity rejects a tag that is not defined in the project, both when
        /// setting it and when searching by it.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.parentInternal)
                    if (!t.gameObject.m_Active) return false;
                return true;
            }
        }
        /// <summary>In the running scene (not a prefab or asset, not destroyed) and active.</summary>
        internal bool Live => !destroyed && !isAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (m_Active == value || destroyed) return;
            bool was = activeInHierarchy;
            if (!value && was && !isAsset) Engine.Deactivating(this);
            m_Active = value;
            if (value && activeInHierarchy && !isAsset) Engine.Activated(this);
        }

        // ---- components ----
        public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() where T : Component => GetComponent(typeof(T)) as T;
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !m_Active) yield break;
            yield return this;
            foreach (Transform child in m_Transform.children.ToArray())
                foreach (GameObject g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            foreach (GameObject g in SelfAndDescendants(false)) { Component c = g.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T GetComponentInChildren<T>() where T : Component => GetComponentInChildren(typeof(T)) as T;
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new Component[0];
            return SelfAndDescendants(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
        }
        public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = m_Transform; t != null; t = t.parentInternal) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string className)
        {
            Type t = Engine.FindType(className);
            return t == null ? null : AddComponent(t);
        }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Serialization.ApplyDefaults(c);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        // ---- messages ----
        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // A missing receiver under RequireReceiver is only recorded as a warning here, where
            // Unity logs it as an error.
            if (!Messages.Send(this, method, value, true) && options == SendMessageOptions.RequireReceiver)
                Engine.Warn("SendMessage " + method + " has no receiver on " + name);
        }
        public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (GameObject g in SelfAndDescendants(false).ToList()) any |= Messages.Send(g, method, value, true);
            if (!any && options == SendMessageOptions.RequireReceiver) Engine.Warn("BroadcastMessage " + method + " has no receiver on " + name);
        }
        public void BroadcastMessage(string method, SendMessageOptions options) => BroadcastMessage(method, null, options);

        // ---- lookups ----
        public static GameObject Find(string name) => Engine.LiveObjects().FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.LiveObjects().Where(g => g.tag == tag).ToArray();
    }
}
