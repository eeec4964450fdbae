// Stand-in for the studio toolkit's PoolsManager: copies of prefabs placed under a parent, released together.
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Pooling
{
    /// <summary>
    /// Copies are made as Object.Instantiate gives them, so callers can reach into a copy before
    /// their SetActive(true); released copies go under a kept inactive holder until destroyed.
    /// </summary>
    public static class PoolsManager
    {
        private static GameObject holder;
        private static readonly HashSet<GameObject> pooled = new HashSet<GameObject>();

        private static Transform Holder
        {
            get
            {
                if (holder == null)
                {
                    holder = new GameObject("PoolsManager");
                    holder.SetActive(false);
                    Object.DontDestroyOnLoad(holder);
                }
                return holder.transform;
            }
        }

        /// <summary>
        /// A copy of prefab under parent, with the prefab's local placement, active when the
        /// prefab is.
        /// </summary>
        public static T InstantiatePrefab<T>(this T prefab, Transform parent) where T : Component
        {
            T copy = Object.Instantiate(prefab, parent);
            pooled.Add(copy.gameObject);
            return copy;
        }

        /// <summary>
        /// As above, placed at position and rotation, local to parent unless inWorldSpace. The
        /// all-zero (default) rotation means none given: the prefab's rotation stays.
        /// </summary>
        public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 position, Quaternion rotation, bool inWorldSpace = false) where T : Component
        {
            T copy = InstantiatePrefab(prefab, parent);
            bool hasRotation = !rotation.Equals(default(Quaternion));
            if (inWorldSpace)
            {
                copy.transform.position = position;
                if (hasRotation)
                {
                    copy.transform.rotation = rotation;
                }
            }
            else
            {
                copy.transform.localPosition = position;
                if (hasRotation)
                {
                    copy.transform.localRotation = rotation;
                }
            }
            return copy;
        }

        /// <summary>
        /// Takes the children of parent made by InstantiatePrefab out of it and destroys them;
        /// other children stay.
        /// </summary>
        public static void ReleaseAllPooledChildren(Transform parent)
        {
            pooled.RemoveWhere(go => go == null);
            var released = new List<GameObject>();
            foreach (Transform child in parent)
            {
                if (pooled.Contains(child.gameObject))
                {
                    released.Add(child.gameObject);
                }
            }
            foreach (GameObject go in released)
            {
                pooled.Remove(go);
                go.SetActive(false);
                go.transform.SetParent(Holder, false);
                Object.Destroy(go);
            }
        }
    }
}
