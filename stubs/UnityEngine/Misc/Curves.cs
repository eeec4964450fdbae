// Stand-in for Unity's Gradient and AnimationCurve: keys kept, Evaluate interpolates linearly between them.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };


        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            m_ColorKeys = colorKeys;
            m_AlphaKeys = alphaKeys;
        }

        /// <summary>The color at time t: rgb from the color keys, alpha from the alpha keys, each held before the first and after the last key.</summary>
        public Color Evaluate(float time)
        {
            float r = Interpolate(m_ColorKeys.Length, i => m_ColorKeys[i].time, i => m_ColorKeys[i].color.r, time);
            float g = Interpolate(m_ColorKeys.Length, i => m_ColorKeys[i].time, i => m_ColorKeys[i].color.g, time);
            float b = Interpolate(m_ColorKeys.Length, i => m_ColorKeys[i].time, i => m_ColorKeys[i].color.b, time);
            float a = Interpolate(m_AlphaKeys.Length, i => m_AlphaKeys[i].time, i => m_AlphaKeys[i].alpha, time);
            return new Color(r, g, b, a);
        }

        /// <summary>Linear interpolation through count keys sorted by time; clamped to the end keys; no keys gives 0.</summary>
        internal static float Interpolate(int count, Func<int, float> timeOf, Func<int, float> valueOf, float t)
        {
            if (count == 0)
            {
                return 0f;
            }
            if (t <= timeOf(0))
            {
                return valueOf(0);
            }
            for (int i = 1; i < count; i++)
            {
                if (t <= timeOf(i))
                {
                    float span = timeOf(i) - timeOf(i - 1);
                    float k = span > 0f ? (t - timeOf(i - 1)) / span : 1f;
                    return valueOf(i - 1) + (valueOf(i) - valueOf(i - 1)) * k;
                }
            }
            return valueOf(count - 1);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys;
        }

        /// <summary>Linear between the keys, clamped to the first and last.</summary>
        public float Evaluate(float time) => Gradient.Interpolate(m_Keys.Length, i => m_Keys[i].time, i => m_Keys[i].value, time);
    }
}
