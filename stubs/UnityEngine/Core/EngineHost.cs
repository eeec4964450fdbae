// Stand-in for Unity's player loop: lifecycle messages, coroutines, Invoke timers, deferred destroys, scenes, Time, and the host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>What the host calls to run the engine: scenes, frames, app messages, editor-made listeners, reset.</summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        internal static List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<(Object obj, double due)> timedDestroys = new List<(Object, double)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static string pendingScene;
        static bool anyDestroyed;

        internal sealed class InvokeTimer { public MonoBehaviour target; public string method; public double due; }

        internal sealed class Handler
        {
            public readonly MethodInfo method;
            public readonly bool hasArg;
            public Handler(MethodInfo m) { method = m; hasArg = m.GetParameters().Length == 1; }
        }

        /// <summary>The lifecycle methods of a type, found once.</summary>
        internal sealed class TypeInfo
        {
            public Handler awake, onEnable, onDisable, start, update, lateUpdate, fixedUpdate, onDestroy;
            public readonly Dictionary<string, Handler> byName = new Dictionary<string, Handler>();
        }

        static readonly Dictionary<Type, TypeInfo> infos = new Dictionary<Type, TypeInfo>();

        internal static TypeInfo Info(Type type)
        {
            if (infos.TryGetValue(type, out var info)) return info;
            info = infos[type] = new TypeInfo();
            info.awake = Find(info, type, "Awake");
            info.onEnable = Find(info, type, "OnEnable");
            info.onDisable = Find(info, type, "OnDisable");
            info.start = Find(info, type, "Start");
            info.update = Find(info, type, "Update");
            info.lateUpdate = Find(info, type, "LateUpdate");
            info.fixedUpdate = Find(info, type, "FixedUpdate");
            info.onDestroy = Find(info, type, "OnDestroy");
            return info;
        }

        /// <summary>The method of this name on the most derived type up its bases, private ones included, taking at most one argument.</summary>
        internal static Handler Find(TypeInfo info, Type type, string name)
        {
            if (info.byName.TryGetValue(name, out var h)) return h;
            for (Type t = type; t != null && h == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { h = new Handler(m); break; }
                }
            }
            return info.byName[name] = h;
        }

        /// <summary>Calls the handler; an exception is logged and the loop goes on, as in Unity.</summary>
        internal static object Call(Object target, Handler h, object arg)
        {
            if (h == null) return null;
            try
            {
                return h.method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, h.hasArg ? new[] { arg } : null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        // ---- Activation ----

        /// <summary>First activation: Awake once, then OnEnable.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.info = Info(mb.GetType());
                behaviours.Add(mb);
                Call(mb, mb.info.awake, null);
            }
            if (mb.enabledField && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.enabledState) return;
            mb.enabledState = true;
            Call(mb, mb.info.onEnable, null);
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                pendingStarts.Add(mb);
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledState) return;
            mb.enabledState = false;
            Call(mb, mb.info.onDisable, null);
        }

        /// <summary>The object became active in the hierarchy: wake its behaviours, then its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            foreach (var child in go.transformField.children.ToArray())
            {
                if (child.gameObject.activeSelfField) Activate(child.gameObject);
            }
        }

        /// <summary>The object became inactive: OnDisable, its coroutines stop; then its children.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    Disable(mb);
                }
            }
            foreach (var child in go.transformField.children.ToArray())
            {
                if (child.gameObject.activeSelfField) Deactivate(child.gameObject);
            }
        }

        internal static void CollectActive<T>(List<T> into, bool firstOnly)
        {
            foreach (var root in roots)
            {
                if (root.Collect(false, root.activeSelfField, into, firstOnly)) return;
            }
        }

        // ---- Destroy ----

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            anyDestroyed = true;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transformField.Detach();
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Finish(mb);
            foreach (var child in go.transformField.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        /// <summary>Stops a component: coroutines, OnDisable, then OnDestroy if it was awoken.</summary>
        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                mb.StopAllCoroutines();
                Disable(mb);
                if (mb.awoken) Call(mb, mb.info.onDestroy, null);
            }
            c.destroyed = true;
        }

        // ---- Coroutines ----

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested.</summary>
        internal static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.wait = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.owner);
                    co.Stop();
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.Stop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.timeAsDouble + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var co = coroutines[i];
                if (co.done) continue;
                if (endOfFrame)
                {
                    if (co.wait is WaitForEndOfFrame) Step(co);
                    continue;
                }
                if (co.lastFrame == Time.frameCount || co.wait is WaitForEndOfFrame) continue;
                if (co.wait is WaitForSeconds && Time.timeAsDouble < co.resumeAt) continue;
                if (co.wait is Coroutine other && !other.done) continue;
                Step(co);
            }
        }

        static void RunInvokes()
        {
            if (invokes.Count == 0) return;
            var due = new List<InvokeTimer>();
            invokes.RemoveAll(i =>
            {
                bool d = i.target.destroyed || Time.timeAsDouble >= i.due;
                if (d) due.Add(i);
                return d;
            });
            foreach (var i in due)
            {
                if (i.target.destroyed) continue;
                var h = Find(Info(i.target.GetType()), i.target.GetType(), i.method);
                if (h == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.target, h, null);
            }
        }

        // ---- Frame loop ----

        static void ProcessStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var list = pendingStarts;
                pendingStarts = new List<MonoBehaviour>();
                foreach (var mb in list)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.enabledState) continue;
                    mb.started = true;
                    if (Call(mb, mb.info.start, null) is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
        }

        static void CallAll(Func<TypeInfo, Handler> pick)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = behaviours[i];
                if (!mb.started || !mb.enabledState || mb.destroyed) continue;
                var h = pick(mb.info);
                if (h != null) Call(mb, h, null);
            }
        }

        static void RunDestroys()
        {
            for (int i = timedDestroys.Count - 1; i >= 0; i--)
            {
                if (Time.timeAsDouble < timedDestroys[i].due) continue;
                pendingDestroys.Add(timedDestroys[i].obj);
                timedDestroys.RemoveAt(i);
            }
            while (pendingDestroys.Count > 0)
            {
                var list = pendingDestroys;
                pendingDestroys = new List<Object>();
                foreach (var o in list) DestroyNow(o);
            }
        }

        static void Compact()
        {
            coroutines.RemoveAll(c => c.done);
            if (!anyDestroyed) return;
            anyDestroyed = false;
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>One frame of 1/60 s: Starts, fixed steps (FixedUpdate, physics), Starts again, Update, coroutines and
        /// Invoke timers, LateUpdate, WaitForEndOfFrame, input end, deferred destroys, then a pending scene load.</summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            // Every frame lasts exactly 1/60 s here, whatever the wall clock does; in Unity
            // deltaTime is the measured length of the last frame, scaled by timeScale.
            Time.frameDelta = 1f / 60f;
            Time.frameTime += Time.frameDelta;
            ProcessStarts();
            // Unlike Unity, nothing caps the fixed steps by a maximum delta time. With 1/60 s
            // frames and the 0.02 s default step, this loop runs at most one step per frame. Frame
            // 1 (time 0.0167) runs none. Frame 2 (0.0333) runs one, at 0.02. Frames 3 to 6 run one
            // each, which gives five steps every six frames.
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.frameTime + 1e-7)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixed = true;
                CallAll(i => i.fixedUpdate);
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            ProcessStarts();
            CallAll(i => i.update);
            RunCoroutines(false);
            RunInvokes();
            CallAll(i => i.lateUpdate);
            RunCoroutines(true);
            Input.EndFrame();
            RunDestroys();
            Compact();
            if (pendingScene != null) LoadPendingScene();
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (var root in roots.ToArray()) if (!root.keepOnLoad) DestroyNow(root);
            Compact();
            try
            {
                scenes[index].build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Registers the code that builds the scene of this name.</summary>
        public static void RegisterScene(string name, Action build) { scenes.Add((name, build)); }

        public static void SendApplicationPause(bool paused) { SendAll("OnApplicationPause", paused); }

        public static void SendApplicationQuit() { SendAll("OnApplicationQuit", null); }

        static void SendAll(string method, object arg)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.enabledField || !mb.gameObject.activeInHierarchy) continue;
                Call(mb, Find(mb.info, mb.GetType(), method), arg);
            }
        }

        // Persistent listeners, as the editor would set them up (target: an object of the hierarchy).
        public static void AddPersistentListener(UnityEvent ev, UnityAction call) { ev.persistent.Add(call); }
        public static void AddPersistentListener<T0>(UnityEvent<T0> ev, UnityAction<T0> call) { ev.persistent.Add(call); }
        public static void AddPersistentListener<T0, T1>(UnityEvent<T0, T1> ev, UnityAction<T0, T1> call) { ev.persistent.Add(call); }
        public static void AddPersistentListener<T0, T1, T2>(UnityEvent<T0, T1, T2> ev, UnityAction<T0, T1, T2> call) { ev.persistent.Add(call); }
        public static void AddPersistentListener<T0, T1, T2, T3>(UnityEvent<T0, T1, T2, T3> ev, UnityAction<T0, T1, T2, T3> call) { ev.persistent.Add(call); }

        /// <summary>For tests: destroys every object at once, forgets the scenes, time back to 0.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            timedDestroys.Clear();
            scenes.Clear();
            pendingScene = null;
            anyDestroyed = false;
            Time.frameTime = Time.fixedTimeD = 0;
            Time.frameDelta = 0f;
            Time.frameCount = 0;
            Time.fixedDeltaTime = 0.02f;
            Time.inFixed = false;
        }
    }

    /// <summary>Sends a message by name to the behaviours of an object (physics contacts, app events).</summary>
    internal static class Messages
    {
        public static void Send(GameObject go, string method, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            var list = go.components;
            for (int i = 0; i < list.Count; i++)
            {
                // Only enabled behaviours get the message in this stub; Unity also sends collision
                // and trigger messages to disabled MonoBehaviours.
                if (list[i] is MonoBehaviour mb && mb.enabledField && !mb.destroyed)
                {
                    EngineHost.Call(mb, EngineHost.Find(mb.info ?? EngineHost.Info(mb.GetType()), mb.GetType(), method), arg);
                }
            }
        }
    }

    /// <summary>Frame and fixed-step time; the frame is 1/60 s, the fixed step 0.02 s.</summary>
    public static class Time
    {
        /// <summary>
        /// Only frame and fixed-step time are kept here, with no timeScale, unscaled or realtime
        /// clock as in Unity's Time. WaitForSeconds and Invoke timers therefore run on this fixed
        /// 1/60 s-per-frame clock.
        /// </summary>
        internal static double frameTime, fixedTimeD;
        internal static float frameDelta;
        internal static bool inFixed;

        /// <summary>Inside FixedUpdate and physics: the fixed-step time.</summary>
        public static float time { get { return (float)timeAsDouble; } }
        public static double timeAsDouble { get { return inFixed ? fixedTimeD : frameTime; } }
        /// <summary>Inside FixedUpdate and physics: the fixed step.</summary>
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }
}
