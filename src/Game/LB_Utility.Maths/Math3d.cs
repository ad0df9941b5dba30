using UnityEngine;

namespace LB_Utility.Maths
{
    public static class Math3d
    {
        /// <summary>
        /// The point of the plane (through _v3PlanePoint, facing _v3PlaneNormal) nearest to _v3Point.
        /// </summary>
        public static Vector3 ProjectPointOnPlane(Vector3 _v3PlaneNormal, Vector3 _v3PlanePoint, Vector3 _v3Point)
        {
            Vector3 v3Normal = _v3PlaneNormal.normalized;
            float fDistance = Vector3.Dot(v3Normal, _v3Point - _v3PlanePoint);
            return _v3Point - v3Normal * fDistance;
        }
    }
}
