// Stand-in for Unity's Object: name, Unity null semantics, Instantiate, deferred Destroy, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objName = "";
        /// <summary>True once destroyed: the object then compares equal to null.</summary>
        internal bool destroyed;
        internal bool destroyPending;

        public HideFlags hideFlags { get; set; }

        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get { return this is Component c && (object)c.gameObject != null ? c.gameObject.objName : objName; }
            set { if (this is Component c && (object)c.gameObject != null) c.gameObject.objName = value; else objName = value; }
        }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return id; }

        // ---- Instantiate ----

        /// <summary>Deep copy of the hierarchy (or ScriptableObject), as a root at the original's world place.</summary>
        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, 1, default, default); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone(original, parent, 0, default, default); }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return Clone(original, parent, instantiateInWorldSpace ? 1 : 0, default, default);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, 2, position, rotation); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, 2, position, rotation);
        }

        /// <summary>place: 0 keeps the local values, 1 the original's world position and rotation, 2 the given ones.</summary>
        static T Clone<T>(T original, Transform parent, int place, Vector3 position, Quaternion rotation) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copySo = (ScriptableObject)Serializer.New(so.GetType());
                map[so] = copySo;
                Serializer.CopyFields(so, copySo, map);
                Serializer.FillNulls(copySo);
                copySo.name = so.name + "(Clone)";
                return (T)(Object)copySo;
            }
            GameObject srcGo = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (srcGo == null)
            {
                var shallow = (Object)Serializer.ShallowClone(original);
                shallow.objName = original.name + "(Clone)";
                return (T)shallow;
            }
            var pairs = new List<Component>();
            GameObject root = GameObject.CloneTree(srcGo, map, pairs);
            for (int i = 0; i < pairs.Count; i += 2)
            {
                Serializer.CopyFields(pairs[i], pairs[i + 1], map);
                if (pairs[i] is Behaviour b) ((Behaviour)pairs[i + 1]).enabledField = b.enabledField;
                Serializer.FillNulls(pairs[i + 1]);
            }
            root.name = srcGo.name + "(Clone)";
            if (parent != null) root.transform.Attach(parent);
            else EngineHost.roots.Add(root);
            Transform t = root.transform, src = srcGo.transform;
            if (place == 1)
            {
                t.SetPositionAndRotation(src.position, src.rotation);
                if (parent != null) t.localScale = Transform.Div(src.lossyScale, parent.lossyScale);
            }
            else if (place == 2) t.SetPositionAndRotation(position, rotation);
            if (root.activeInHierarchy) EngineHost.Activate(root);
            return (T)map[original];
        }

        // ---- Destroy ----

        /// <summary>Destroys the object at the end of the frame (a GameObject with its children and components).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) EngineHost.timedDestroys.Add((obj, Time.timeAsDouble + t));
            else if (!obj.destroyPending)
            {
                obj.destroyPending = true;
                EngineHost.pendingDestroys.Add(obj);
            }
        }

        /// <summary>Keeps the object's root hierarchy alive across SceneManager.LoadScene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject g ? g : target is Component c ? c.gameObject : null;
            // For a child object this stub marks its whole root hierarchy to be kept. Unity
            // instead warns that DontDestroyOnLoad only works for root GameObjects or components
            // on them, and keeps nothing.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            var list = new List<T>();
            EngineHost.CollectActive(list, true);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>The components of the type on objects active in the hierarchy.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            EngineHost.CollectActive(list, false);
            return list.ToArray();
        }
    }
}
