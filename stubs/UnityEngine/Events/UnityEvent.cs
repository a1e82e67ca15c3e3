// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent lists of listeners that
// Invoke calls in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> Listeners = new List<Delegate>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in Listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners.ToArray()) call(arg0);
        }
    }
}
