// Stands in for UnityEngine.Events: UnityEventBase, UnityEvent, UnityEvent<T0>, UnityAction, UnityAction<T0>.
// Events hold runtime listeners and call them in order on Invoke, logging what one throws and going on;
// Instantiate copies the listeners through StandInCopyFrom, rebinding those whose target is a copied
// UnityEngine.Object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) m_Listeners.Add(call); }
        protected void RemoveCall(Delegate call) => m_Listeners.RemoveAll(d => d.Equals(call));
        // A snapshot, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Calls() => m_Listeners.ToArray();
        // As Unity: a listener's exception is logged and the next listeners still run.
        protected static void Call(Action call) { try { call(); } catch (Exception e) { Debug.LogException(e); } }

        public void RemoveAllListeners() => m_Listeners.Clear();

        internal void StandInCopyFrom(UnityEventBase source, Func<object, object> remap)
        {
            m_Listeners = new List<Delegate>();
            if (source == null || source.m_Listeners == null) return;
            foreach (Delegate listener in source.m_Listeners)
                foreach (Delegate call in listener.GetInvocationList())
                {
                    object copy = call.Target is Object target ? remap(target) : call.Target;
                    m_Listeners.Add(ReferenceEquals(copy, call.Target) ? call : Delegate.CreateDelegate(call.GetType(), copy, call.Method));
                }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (Delegate call in Calls()) Call(() => ((UnityAction)call)()); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { foreach (Delegate call in Calls()) Call(() => ((UnityAction<T0>)call)(arg0)); }
    }
}
