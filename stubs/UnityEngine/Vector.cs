// Stand-in for UnityEngine.Vector2, Vector2Int, Vector3 and Vector4 (Unity is not available here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        /// <summary>
        /// This vector with a length of 1, or zero when it is too short to have a direction.
        /// </summary>
        public Vector2 normalized
        {
            get
            {
                float fLength = magnitude;
                return fLength > 1E-05f ? this * (1f / fLength) : zero;
            }
        }

        /// <summary>
        /// The vector shortened to _fMaxLength when it is longer.
        /// </summary>
        public static Vector2 ClampMagnitude(Vector2 _vector, float _fMaxLength)
        {
            float fLength = _vector.magnitude;
            return fLength > _fMaxLength ? _vector * (_fMaxLength / fLength) : _vector;
        }

        /// <summary>
        /// The angle in degrees from _from to _to, positive counterclockwise.
        /// </summary>
        public static float SignedAngle(Vector2 _from, Vector2 _to)
        {
            // For opposite vectors the cross product is a signed zero, so the result is 180 or
            // -180: from (1, 0) to (-1, 0) gives 180, but from (0, 1) to (0, -1) gives -180.
            // Unity's SignedAngle takes the sign through Mathf.Sign, which is 1 at zero, so both
            // give 180 there.
            return (float)(Math.Atan2(_from.x * _to.y - _from.y * _to.x, _from.x * _to.x + _from.y * _to.y) * 180.0 / Math.PI);
        }

        public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
        public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
        public static Vector2 operator *(Vector2 _a, float _f) { return new Vector2(_a.x * _f, _a.y * _f); }
        public static Vector2 operator *(Vector2 _a, Vector2 _b) { return new Vector2(_a.x * _b.x, _a.y * _b.y); }

        /// <summary>
        /// The point at _fT (clamped to 0..1) of the way from _a to _b.
        /// </summary>
        public static Vector2 Lerp(Vector2 _a, Vector2 _b, float _fT)
        {
            return _a + (_b - _a) * Mathf.Clamp01(_fT);
        }
        public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
    }

    [Serializable]
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int _x, int _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2Int zero { get { return new Vector2Int(0, 0); } }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude
        {
            get { return (float)Math.Sqrt(Dot(this, this)); }
        }

        /// <summary>
        /// This vector with a length of 1, or zero when it is too short to have a direction.
        /// </summary>
        public Vector3 normalized
        {
            get
            {
                float fLength = magnitude;
                return fLength > 1E-05f ? this / fLength : zero;
            }
        }

        public float sqrMagnitude
        {
            get { return Dot(this, this); }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static float Dot(Vector3 _a, Vector3 _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z; }

        public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }

        /// <summary>
        /// The vector without its part along the plane's normal.
        /// </summary>
        public static Vector3 ProjectOnPlane(Vector3 _vVector, Vector3 _vPlaneNormal)
        {
            Vector3 vNormal = _vPlaneNormal.normalized;
            return _vVector - vNormal * Dot(_vVector, vNormal);
        }

        public static Vector3 Cross(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
        public static Vector3 operator *(Vector3 _a, float _f) { return new Vector3(_a.x * _f, _a.y * _f, _a.z * _f); }
        public static Vector3 operator *(float _f, Vector3 _a) { return _a * _f; }
        public static Vector3 operator /(Vector3 _a, float _f) { return new Vector3(_a.x / _f, _a.y / _f, _a.z / _f); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }
    }
}
