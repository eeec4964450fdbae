// Stand-in for Unity's rendering objects (Material, Shader, Texture, Sprite, Renderer, Light, RenderSettings): plain state holders, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            // Any name gives a shader here, made on the first request and reused after; Unity's
            // Shader.Find returns null for a shader it cannot find.
            if (!found.TryGetValue(name, out Shader shader) || shader == null)
            {
                shader = new Shader { name = name };
                found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        /// <summary>A copy of the source's shader, name, render queue and properties.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        /// <summary>Unset _Color is white, as the standard shaders start; other unset colors are clear.</summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : default(Color);
        public void SetColor(string name, Color value) => colors[name] = value;

        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetTexture(string name, Texture value) => textures[name] = value;

        public void SetInt(string name, int value) => floats[name] = value;

        /// <summary>True for a property that was set, and for the standard _Color and _MainTex.</summary>
        public bool HasProperty(string name) => name == "_Color" || name == "_MainTex"
            || colors.ContainsKey(name) || textures.ContainsKey(name) || floats.ContainsKey(name);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Only the texture's name is kept and the rect and pivot are ignored, while a Unity
            // sprite keeps its texture, rect and pivot.
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [System.NonSerialized] private object instance; // object: not copied by Instantiate

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public Material sharedMaterial
        {
            get => m_Material;
            set => m_Material = value;
        }

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !ReferenceEquals(m_Material, instance))
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    instance = m_Material;
                }
                return m_Material;
            }
            set => m_Material = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        Disabled,
        Never,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always,
    }
}
