// Stand-in for Unity's Mathf and Random: float math with Unity's semantics; the shared generator backed by System.Random.
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159265f;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float f) => System.MathF.Sin(f);
        public static float Abs(float f) => System.MathF.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Pow(float f, float p) => System.MathF.Pow(f, p);
        public static float Floor(float f) => System.MathF.Floor(f);
        /// <summary>Halves go to the even integer, as Unity.</summary>
        public static int RoundToInt(float f) => (int)System.MathF.Round(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float MoveTowards(float current, float target, float maxDelta) =>
            Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;

        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

        /// <summary>Goes from 0 up to length and back down, repeatedly.</summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Abs(t - length);
        }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();


        public static float value => (float)rng.NextDouble();

        /// <summary>Float from min to max.</summary>
        public static float Range(float min, float max) => min + value * (max - min);

        /// <summary>Int in [min, max): max is excluded; when max is below min the range is (max, min].</summary>
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : max == min ? min : rng.Next(max + 1, min + 1);
    }
}
