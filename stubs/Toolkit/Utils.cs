// Stand-in for the studio toolkit's small helpers: text wrapper, UI input blocking, world-to-UI alignment, version, random picks.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit
{
    /// <summary>
    /// The text of the UI Text on its object.
    /// </summary>
    public class TextWrapper : MonoBehaviour
    {
        public string text
        {
            get => GetComponent<Text>().text;
            set => GetComponent<Text>().text = value;
        }
    }

    public static class UIUtils
    {
        /// <summary>
        /// True while the pointer is over blocking UI, as the active EventSystem reports it.
        /// </summary>
        public static bool IsInputBlocked(Vector3 pointerPosition)
        {
            EventSystem eventSystem = EventSystem.current;
            return eventSystem != null && eventSystem.isActiveAndEnabled && eventSystem.IsPointerOverGameObject();
        }
    }

    public static class TransformExtensions
    {
        /// <summary>
        /// Puts the UI element at the screen point of this world object, seen by the main camera.
        /// </summary>
        public static void AlignToWorldObject(this Transform worldObject, RectTransform uiElement)
        {
            Camera camera = Camera.main;
            if (camera != null)
            {
                Vector3 screen = camera.WorldToScreenPoint(worldObject.position);
                uiElement.position = new Vector3(screen.x, screen.y, uiElement.position.z);
            }
        }
    }

    public class VersionData
    {
        public readonly string version;

        public VersionData(string version)
        {
            this.version = version;
        }

        public string GetVersionLongName() => "v" + version;

        public string GetFullDebugVersion() => version + " (" + Application.identifier + ", " + Application.platform + ")";
    }

    public static class VersionUtils
    {
        public static VersionData GetVersionData() => new VersionData(Application.version);
    }

    public static class RandomExtensions
    {
        /// <summary>
        /// An element of the list drawn with the generator; default when the list is empty.
        /// </summary>
        public static T ListElem<T>(this System.Random random, IList<T> list)
        {
            return list.Count == 0 ? default(T) : list[random.Next(list.Count)];
        }
    }

    [System.Serializable]
    public class RandomPoolElement<T>
    {
        public T element;
        public float weight = 1f;
    }

    public static class RandomPoolUtils
    {
        /// <summary>
        /// An element drawn with chances in proportion to the weights (evenly when no weight is
        /// positive); default for an empty pool.
        /// </summary>
        public static T DrawElementFromPool<TElem, T>(System.Random random, IList<TElem> pool) where TElem : RandomPoolElement<T>
        {
            if (pool.Count == 0)
            {
                return default(T);
            }
            float total = 0f;
            foreach (TElem e in pool)
            {
                total += Mathf.Max(0f, e.weight);
            }
            if (total <= 0f)
            {
                return random.ListElem(pool).element;
            }
            double draw = random.NextDouble() * total;
            foreach (TElem e in pool)
            {
                draw -= Mathf.Max(0f, e.weight);
                if (draw < 0)
                {
                    return e.element;
                }
            }
            return pool[pool.Count - 1].element;
        }
    }
}
