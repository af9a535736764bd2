// Stand-in for UnityEngine.GameObject: components, activation, look-ups by name and tag.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Deferred;           // created during a build whose Awake pass has not run yet
        internal bool m_IsAsset;
        internal SceneData m_Scene;         // meaningful on roots; children follow their root
        internal readonly long m_Serial = Lifecycle.NextSerial();
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Lifecycle.Register(this);
            m_Transform = (Transform)Lifecycle.CreateComponent(this, rect ? typeof(RectTransform) : typeof(Transform));
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored; Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted; Unity throws when setting a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        public Scene scene => new Scene(Root.m_Scene);
        internal GameObject Root { get { var t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject; } }

        public void SetActive(bool value) => Lifecycle.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type) => Lifecycle.AddComponent(this, type);

        public T GetComponent<T>() => (T)(object)Lookup.First(this, typeof(T));
        public T GetComponentInChildren<T>() => (T)(object)Lookup.InChildren(this, typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)Lookup.InChildren(this, typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>() => Lookup.AllInChildren<T>(this, false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Lookup.AllInChildren<T>(this, includeInactive);

        public static GameObject Find(string name) => Lookup.FindByName(name);
        public static GameObject FindGameObjectWithTag(string tag) => Lookup.FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Lookup.FindAllWithTag(tag);
    }
}
