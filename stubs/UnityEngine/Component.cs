// Stand-in for UnityEngine.Component and Behaviour.
using UnityStandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        public Component() { m_GameObject = Lifecycle.s_Constructing; Lifecycle.s_Constructing = null; }

        /// <summary>
        /// Here these still answer after the component is destroyed. Unity throws
        /// MissingReferenceException when transform or gameObject is read on a destroyed component.
        /// </summary>
        public Transform transform => m_GameObject?.m_Transform;
        public GameObject gameObject => m_GameObject;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => (T)(object)Lookup.InParent(m_GameObject, typeof(T));
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => Lifecycle.SetEnabled(this, value); }
        public bool isActiveAndEnabled => this is MonoBehaviour mb ? mb.m_EnableSent : m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
