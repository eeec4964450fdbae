// Stand-in for Unity's UnityEvent: persistent listeners (set up like the editor would; copied by Instantiate) and runtime ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        internal List<Delegate> runtime = new List<Delegate>();

        /// <summary>Removes the listeners added by AddListener; persistent ones stay.</summary>
        public void RemoveAllListeners() { runtime.Clear(); }

        /// <summary>Persistent then runtime listeners; a listener on a destroyed object is skipped, as Unity does.</summary>
        protected Delegate[] Calls()
        {
            var all = new Delegate[persistent.Count + runtime.Count];
            persistent.CopyTo(all, 0);
            runtime.CopyTo(all, persistent.Count);
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].Target is Object o && o == null) all[i] = null;
            }
            return all;
        }

        /// <summary>A new event of the same type with the persistent listeners re-bound to the copies in map.</summary>
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent.Clear();
            copy.runtime.Clear();
            foreach (var d in persistent)
            {
                if (d.Target is Object o && map.TryGetValue(o, out var target)) copy.persistent.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                else copy.persistent.Add(d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void Invoke() { foreach (var d in Calls()) ((UnityAction)d)?.Invoke(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
        public void Invoke(T0 arg0) { foreach (var d in Calls()) ((UnityAction<T0>)d)?.Invoke(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { runtime.Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var d in Calls()) ((UnityAction<T0, T1>)d)?.Invoke(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { runtime.Add(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var d in Calls()) ((UnityAction<T0, T1, T2>)d)?.Invoke(arg0, arg1, arg2); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { runtime.Add(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (var d in Calls()) ((UnityAction<T0, T1, T2, T3>)d)?.Invoke(arg0, arg1, arg2, arg3); }
    }
}
