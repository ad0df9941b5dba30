// Stand-in for UnityEngine.Quaternion (Unity is not available here): rotations built from Euler angles or a view
// direction, combined and applied to vectors.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// Rotates _fZ degrees around z, then _fX around x, then _fY around y, as Unity does.
        /// </summary>
        public static Quaternion Euler(float _fX, float _fY, float _fZ)
        {
            return AngleAxisRadians(_fY * Mathf.Deg2Rad, Vector3.up) * AngleAxisRadians(_fX * Mathf.Deg2Rad, new Vector3(1f, 0f, 0f))
                * AngleAxisRadians(_fZ * Mathf.Deg2Rad, Vector3.forward);
        }

        /// <summary>
        /// A rotation of _fDegrees around _vAxis.
        /// </summary>
        public static Quaternion AngleAxis(float _fDegrees, Vector3 _vAxis)
        {
            // The axis is used as given, not normalized, so only a unit axis gives a unit
            // rotation, while Unity's AngleAxis normalizes the axis first.
            return AngleAxisRadians(_fDegrees * Mathf.Deg2Rad, _vAxis);
        }

        public static Quaternion Euler(Vector3 _vEuler)
        {
            return Euler(_vEuler.x, _vEuler.y, _vEuler.z);
        }

        public static Quaternion LookRotation(Vector3 _vForward)
        {
            return LookRotation(_vForward, Vector3.up);
        }

        /// <summary>
        /// The rotation whose z axis looks along _vForward and whose y axis is as close to _vUpwards as it can be.
        /// </summary>
        public static Quaternion LookRotation(Vector3 _vForward, Vector3 _vUpwards)
        {
            Vector3 vZ = _vForward.normalized;
            if (vZ.magnitude == 0f)
            {
                Debug.Log("Look rotation viewing vector is zero");
                return identity;
            }
            Vector3 vX = Vector3.Cross(_vUpwards, vZ).normalized;
            if (vX.magnitude == 0f)
            {
                vX = Vector3.Cross(Math.Abs(vZ.y) < 0.9f ? Vector3.up : Vector3.forward, vZ).normalized;
            }
            Vector3 vY = Vector3.Cross(vZ, vX);
            return FromAxes(vX, vY, vZ);
        }

        public static Quaternion Inverse(Quaternion _q)
        {
            return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
                _a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            Vector3 vAxis = new Vector3(_q.x, _q.y, _q.z);
            Vector3 vT = Vector3.Cross(vAxis, _v) * 2f;
            return _v + vT * _q.w + Vector3.Cross(vAxis, vT);
        }

        private static Quaternion AngleAxisRadians(float _fRadians, Vector3 _vAxis)
        {
            float fSin = (float)Math.Sin(_fRadians * 0.5f);
            return new Quaternion(_vAxis.x * fSin, _vAxis.y * fSin, _vAxis.z * fSin, (float)Math.Cos(_fRadians * 0.5f));
        }

        /// <summary>
        /// The rotation that turns the unit axes into the orthonormal axes _vX, _vY, _vZ.
        /// </summary>
        private static Quaternion FromAxes(Vector3 _vX, Vector3 _vY, Vector3 _vZ)
        {
            float fTrace = _vX.x + _vY.y + _vZ.z;
            if (fTrace > 0f)
            {
                float fS = (float)Math.Sqrt(fTrace + 1f) * 2f;
                return new Quaternion((_vY.z - _vZ.y) / fS, (_vZ.x - _vX.z) / fS, (_vX.y - _vY.x) / fS, 0.25f * fS);
            }
            if (_vX.x > _vY.y && _vX.x > _vZ.z)
            {
                float fS = (float)Math.Sqrt(1f + _vX.x - _vY.y - _vZ.z) * 2f;
                return new Quaternion(0.25f * fS, (_vY.x + _vX.y) / fS, (_vZ.x + _vX.z) / fS, (_vY.z - _vZ.y) / fS);
            }
            if (_vY.y > _vZ.z)
            {
                float fS = (float)Math.Sqrt(1f + _vY.y - _vX.x - _vZ.z) * 2f;
                return new Quaternion((_vY.x + _vX.y) / fS, 0.25f * fS, (_vZ.y + _vY.z) / fS, (_vZ.x - _vX.z) / fS);
            }
            float fSz = (float)Math.Sqrt(1f + _vZ.z - _vX.x - _vY.y) * 2f;
            return new Quaternion((_vZ.x + _vX.z) / fSz, (_vZ.y + _vY.z) / fSz, 0.25f * fSz, (_vX.y - _vY.x) / fSz);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }
    }
}
