// Stand-in for UnityEngine.Mathf (Unity is not available here).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
        public static int Max(int _a, int _b) { return Math.Max(_a, _b); }
        public static float Max(float _a, float _b) { return Math.Max(_a, _b); }
        public static float Min(float _a, float _b) { return Math.Min(_a, _b); }
        public static int Clamp(int _value, int _min, int _max) { return Math.Max(_min, Math.Min(_max, _value)); }
        public static float Clamp(float _value, float _min, float _max) { return Math.Max(_min, Math.Min(_max, _value)); }
    }
}
