// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): listeners
// added at run time, called in the order they were added; UnityEvent<T0> first calls those a scene or
// prefab holds (UnityEditor.Events.UnityEventTools).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Instantiate points a call on an object of the cloned hierarchy at its copy.
        internal readonly List<UnityAction> m_PersistentCalls = new List<UnityAction>();

        protected void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            // A listener added or removed while invoking takes effect from the next Invoke.
            foreach (var call in _listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (var call in _listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEditor.Events
{
    // The editor's way of saving a call in a scene or prefab: a method of one of its objects.
    public static class UnityEventTools
    {
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.m_PersistentCalls.Add(call);
        }
    }
}
