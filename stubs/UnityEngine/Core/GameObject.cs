// Stand-in for Unity's GameObject: components, active state, tag and layer, lookups, static Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal bool activeSelfField = true;
        /// <summary>Set by DontDestroyOnLoad on a root.</summary>
        internal bool keepOnLoad;

        public GameObject() : this("New Game Object") { }

        /// <summary>A new active root of the scene, with a Transform.</summary>
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transformField = new Transform();
            transformField.gameObject = this;
            components.Add(transformField);
            if (inScene) EngineHost.roots.Add(this);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, where setting a tag that is
        /// not defined throws.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer in this stub; Unity accepts only 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; t != null; t = t.parentField)
                {
                    if (!t.gameObject.activeSelfField) return false;
                }
                return true;
            }
        }

        /// <summary>Changes activeSelf; Awake/OnEnable or OnDisable run on the part of the hierarchy whose state changes.</summary>
        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool parentActive = transformField.parentField == null || transformField.parentField.gameObject.activeInHierarchy;
            activeSelfField = value;
            if (!parentActive || destroyed) return;
            if (value) EngineHost.Activate(this);
            else EngineHost.Deactivate(this);
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transformField is RectTransform existing) return existing;
                return transformField.ReplaceWithRect();
            }
            var c = (Component)Serializer.New(type);
            c.gameObject = this;
            components.Add(c);
            Serializer.FillNulls(c);
            if (c is MonoBehaviour mb && activeInHierarchy) EngineHost.Wake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        /// <summary>Depth first, this object first; inactive objects only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(includeInactive, activeInHierarchy, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(includeInactive, activeInHierarchy, list, false);
            return list.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transformField; t != null; t = t.parentField)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components) if (c is T found) return found;
            }
            return default;
        }

        /// <summary>Adds this object's and its descendants' components of type T, active ones unless includeInactive.</summary>
        internal bool Collect<T>(bool includeInactive, bool active, List<T> into, bool firstOnly)
        {
            if (!active && !includeInactive) return false;
            foreach (var c in components)
            {
                if (!(c is T t)) continue;
                into.Add(t);
                if (firstOnly) return true;
            }
            foreach (var child in transformField.children)
            {
                if (child.gameObject.Collect(includeInactive, active && child.gameObject.activeSelfField, into, firstOnly)) return true;
            }
            return false;
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name)
        {
            // The name is compared whole to each active object's name in this stub, while Unity
            // treats a name containing '/' as a path through the hierarchy.
            var list = new List<Transform>();
            EngineHost.CollectActive(list, false);
            foreach (var t in list) if (t.gameObject.name == name) return t.gameObject;
            return null;
        }

        /// <summary>Copies the tree (no lifecycle yet); fills map and the (source, copy) component pairs to copy fields of.</summary>
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> pairs)
        {
            var go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            go.activeSelfField = src.activeSelfField;
            map[src] = go;
            if (src.transformField is RectTransform) go.transformField.ReplaceWithRect();
            go.transformField.CopyFrom(src.transformField);
            map[src.transformField] = go.transformField;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Serializer.New(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(c);
                pairs.Add(copy);
            }
            foreach (var child in src.transformField.children)
            {
                CloneTree(child.gameObject, map, pairs).transformField.Attach(go.transformField);
            }
            return go;
        }
    }
}
