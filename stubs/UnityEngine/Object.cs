// Stand-in for UnityEngine.Object: identity, destroyed-equals-null, Destroy, Instantiate, FindObjectOfType.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal readonly int m_InstanceId = ++s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            // This stub still returns the name of a destroyed object. Unity throws
            // MissingReferenceException when a destroyed object's name is read.
            get => this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
            set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        internal static bool IsLive(Object o) => o is not null && !o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = !IsLive(x), yn = !IsLive(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => IsLive(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsLive(this);
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => IsLive(this) ? $"{name} ({GetType().FullName})" : "null";

        public static void Destroy(Object obj) => Lifecycle.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Lifecycle.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Scenes.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Instantiate(original, null, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Instantiate(original, parent, (position, rotation));
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, null);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T c in Lifecycle.LiveObjects<T>(false)) return c;
            return null;
        }
    }
}
