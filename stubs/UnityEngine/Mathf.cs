// Stand-in for UnityEngine.Mathf (Unity is not available here).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Infinity = float.PositiveInfinity;

        public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
        public static float Ceil(float _f) { return (float)Math.Ceiling(_f); }
        public static int Abs(int _i) { return Math.Abs(_i); }
        public static float Abs(float _f) { return Math.Abs(_f); }
        public static int Max(int _a, int _b) { return Math.Max(_a, _b); }
        /// <summary>
        /// For NaN this follows Math.Max and gives NaN, while Unity's Mathf.Max returns _a &gt; _b
        /// ? _a : _b, so Max(NaN, 1) is 1 there.
        /// </summary>
        public static float Max(float _a, float _b) { return Math.Max(_a, _b); }
        public static int Min(int _a, int _b) { return Math.Min(_a, _b); }
        public static float Min(float _a, float _b) { return Math.Min(_a, _b); }
        public static int Clamp(int _value, int _min, int _max) { return Math.Max(_min, Math.Min(_max, _value)); }
        public static float Clamp(float _value, float _min, float _max) { return Math.Max(_min, Math.Min(_max, _value)); }
        public static float Clamp01(float _value) { return Clamp(_value, 0f, 1f); }

        /// <summary>
        /// From _a to _b by _t, with _t clamped to 0..1.
        /// </summary>
        public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp(_t, 0f, 1f); }
    }
}
