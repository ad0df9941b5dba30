/*
 * Tests a 2D point against axis-aligned bounds, and clamps it one axis at a time while the other
 * axis is left as it is.
 */
using UnityEngine;

namespace LB_Utility.Unity.Extensions
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// Whether the point lies within x _fMinX.._fMaxX and y _fMinY.._fMaxY.
        /// </summary>
        public static bool bIsWithinBounds(this Vector2 _v2Point, float _fMinX, float _fMaxX, float _fMinY, float _fMaxY)
        {
            // Bounds are inclusive: a point exactly on an edge, e.g. x equal to _fMaxX, counts as
            // within.
            return _v2Point.x >= _fMinX && _v2Point.x <= _fMaxX && _v2Point.y >= _fMinY && _v2Point.y <= _fMaxY;
        }

        public static Vector2 ClampX(this Vector2 _v2Point, float _fMin, float _fMax)
        {
            // Only x changes; e.g. (5, 2) clamped to 0..3 becomes (3, 2).
            return new Vector2(Mathf.Clamp(_v2Point.x, _fMin, _fMax), _v2Point.y);
        }

        public static Vector2 ClampY(this Vector2 _v2Point, float _fMin, float _fMax)
        {
            return new Vector2(_v2Point.x, Mathf.Clamp(_v2Point.y, _fMin, _fMax));
        }
    }
}
