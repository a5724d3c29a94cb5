// Stand-in for Unity's UnityEngine.Mathf, UnityEngine.Random and UnityEngine.AnimationCurve (keyless: evaluates to 0).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = (float)Math.PI / 180f;
        public const float Rad2Deg = 180f / (float)Math.PI;
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random s_Rng = new System.Random();
        /// <summary>
        /// NextDouble lies in [0, 1), so 1 is never returned here, and the float Range below never
        /// returns max; Unity's Random.value and float Random.Range include both ends.
        /// </summary>
        public static float value { get { lock (s_Rng) return (float)s_Rng.NextDouble(); } }
        public static int Range(int min, int max) { lock (s_Rng) return max <= min ? min : s_Rng.Next(min, max); }
        public static float Range(float min, float max) => min + (max - min) * value;
    }

    [Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float time) => 0f;
    }
}
