// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners.
// Persistent (inspector) listeners do not exist here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so Instantiate does not copy them.
        [NonSerialized]
        List<Delegate> m_Calls;

        List<Delegate> Calls => m_Calls ?? (m_Calls = new List<Delegate>());

        public void RemoveAllListeners() => Calls.Clear();

        internal void AddCall(Delegate call)
        {
            if (call == null) throw new ArgumentNullException(nameof(call));
            Calls.Add(call);
        }

        internal void RemoveCall(Delegate call) => Calls.RemoveAll(c => c.Equals(call));

        /// <summary>The listeners at the time of the call (listeners added while invoking wait for the next Invoke).</summary>
        internal Delegate[] CallsSnapshot() => Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (Delegate call in CallsSnapshot())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in CallsSnapshot())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}
