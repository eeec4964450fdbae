// Stand-in for Unity's Transform and RectTransform: the parent/child tree and world values composed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }
        public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }
        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        /// <summary>The scale composed through the parents (rotation skew ignored).</summary>
        public Vector3 lossyScale { get { return parentField == null ? localScaleField : Mul(parentField.lossyScale, localScaleField); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPositionField + localRotationField * Mul(localScaleField, p);
            return parentField == null ? local : parentField.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentField == null ? p : parentField.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRotationField) * (inParent - localPositionField), localScaleField);
        }

        internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        /// <summary>Component-wise a / b, 0 where b is 0.</summary>
        internal static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        // ---- Hierarchy ----

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentField != null) t = t.parentField;
                return t;
            }
        }

        /// <summary>Iterates over a snapshot of the children.</summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>Moves under the parent (null: a scene root); activation changes run Awake/OnEnable or OnDisable.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentField && (parent != null || EngineHost.roots.Contains(gameObject))) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Detach();
            if (parent != null) Attach(parent);
            else EngineHost.roots.Add(gameObject);
            if (worldPositionStays)
            {
                SetPositionAndRotation(pos, rot);
                localScaleField = parent == null ? scale : Div(scale, parent.lossyScale);
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive && !destroyed)
            {
                if (nowActive) EngineHost.Activate(gameObject);
                else EngineHost.Deactivate(gameObject);
            }
        }

        internal void Detach()
        {
            if (parentField != null) parentField.children.Remove(this);
            else EngineHost.roots.Remove(gameObject);
            parentField = null;
        }

        internal void Attach(Transform parent)
        {
            parentField = parent;
            parent.children.Add(this);
        }

        IList Siblings() { return parentField != null ? (IList)parentField.children : EngineHost.roots; }
        object Self() { return parentField != null ? (object)this : gameObject; }

        public void SetSiblingIndex(int index)
        {
            IList list = Siblings();
            object self = Self();
            list.Remove(self);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), self);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        /// <summary>The child with this name; a path "a/b" goes down several levels.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        internal void CopyFrom(Transform src)
        {
            localPositionField = src.localPositionField;
            localRotationField = src.localRotationField;
            localScaleField = src.localScaleField;
            if (src is RectTransform s && this is RectTransform d)
            {
                d.sizeDelta = s.sizeDelta;
                d.anchorMin = s.anchorMin;
                d.anchorMax = s.anchorMax;
                d.pivot = s.pivot;
            }
        }

        /// <summary>Adding a RectTransform replaces the Transform, keeping its place in the tree.</summary>
        internal RectTransform ReplaceWithRect()
        {
            var rt = new RectTransform();
            rt.gameObject = gameObject;
            rt.CopyFrom(this);
            rt.parentField = parentField;
            rt.children = children;
            foreach (var c in children) c.parentField = rt;
            if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = rt;
            gameObject.components[gameObject.components.IndexOf(this)] = rt;
            gameObject.transformField = rt;
            children = new List<Transform>();
            destroyed = true;
            return rt;
        }
    }

    /// <summary>UI transform: sizes and anchors are kept; there is no layout pass.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        /// <summary>
        /// In this stub, sizeDelta is the whole size, because rect uses it alone. In Unity the rect
        /// size is the parent's size times (anchorMax - anchorMin) plus sizeDelta, so the two agree
        /// only when anchorMin equals anchorMax. For example, with anchors x 0 to 1, a parent width
        /// of 100 and a sizeDelta.x of -20, Unity's width is 80, but it is -20 here.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Without layout, the x and y of the local position.</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionField.x, localPositionField.y); }
            set { localPositionField = new Vector3(value.x, value.y, localPositionField.z); }
        }

        /// <summary>The local rectangle: sizeDelta placed around the pivot.</summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
