// Stand-in for UnityEngine.Events (engine not available here): UnityAction delegates and UnityEvent listener lists that Invoke runs in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added from code are runtime state: not serialized, so not copied with the object.
        [NonSerialized] private List<Delegate> _listeners;

        protected void AddDelegate(Delegate d) { if (d != null) (_listeners ??= new List<Delegate>()).Add(d); }

        // A snapshot, so a listener that adds or removes listeners does not disturb this invocation.
        protected Delegate[] Listeners() => _listeners == null ? Array.Empty<Delegate>() : _listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);

        public void Invoke()
        {
            foreach (var d in Listeners()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);

        public void Invoke(T0 arg0)
        {
            foreach (var d in Listeners()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
