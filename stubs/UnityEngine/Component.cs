// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour (enabled, coroutines, messages).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject m_GameObject;
        internal void Attach(GameObject go) { m_GameObject = go; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public T GetComponent<T>() where T : Component => m_GameObject.GetComponent<T>();
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() where T : Component => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() where T : Component => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() where T : Component => m_GameObject.GetComponentInParent<T>();

        public void SendMessage(string method, SendMessageOptions options) => m_GameObject.SendMessage(method, null, options);
        public void BroadcastMessage(string method, SendMessageOptions options) => m_GameObject.BroadcastMessage(method, null, options);

        // Unity 4 shortcuts
        public Renderer renderer => m_GameObject.GetComponent<Renderer>();
        public Camera camera => m_GameObject.GetComponent<Camera>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // engine bookkeeping, never serialized
        [NonSerialized] internal bool awoken, started, enabledCalled;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.InvokeCoroutine(this, methodName, value);
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => ReferenceEquals(c.routine, routine));
        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);
    }
}
