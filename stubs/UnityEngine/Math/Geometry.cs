// Stand-in for Unity's Rect, Ray and LayerMask (layer names from a table the host fills).
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Serializable]
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Ray
    {
        private Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
    }

    [System.Serializable]
    public struct LayerMask
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
        };

        [SerializeField] private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };

        /// <summary>Host API: names a layer (0..31), as the project's tag and layer settings do.</summary>
        public static void SetLayerName(int layer, string name) { names[layer] = name; }

        /// <summary>Layer index of the name, -1 when no layer has it.</summary>
        public static int NameToLayer(string layerName)
        {
            foreach (var kv in names)
                if (kv.Value == layerName) return kv.Key;
            return -1;
        }
    }
}
