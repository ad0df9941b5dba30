using System;
using System.Drawing;
using UnityEngine;

namespace LB_Utility.Maths
{
    public static class Math3d
    {
        /// <summary>
        /// Where a line crosses a curve: Count points, the first in P0.
        /// </summary>
        public struct Intersections
        {
            public int Count;
            public PointF P0;
        }

        /// <summary>
        /// The point of the plane (through _v3PlanePoint, facing _v3PlaneNormal) nearest to _v3Point.
        /// </summary>
        public static Vector3 ProjectPointOnPlane(Vector3 _v3PlaneNormal, Vector3 _v3PlanePoint, Vector3 _v3Point)
        {
            Vector3 v3Normal = _v3PlaneNormal.normalized;
            float fDistance = Vector3.Dot(v3Normal, _v3Point - _v3PlanePoint);
            return _v3Point - v3Normal * fDistance;
        }

        /// <summary>
        /// Where the segment from _pStart to _pEnd crosses the ellipse with the radii _fRadiusX and _fRadiusY around
        /// the origin (none when it stays inside or outside).
        /// </summary>
        public static Intersections EllipseLineIntersection(float _fRadiusX, float _fRadiusY, PointF _pStart, PointF _pEnd)
        {
            // Points start + t * (end - start) with (x / rx)^2 + (y / ry)^2 = 1, for t in 0..1.
            double dx = (_pEnd.X - _pStart.X) / _fRadiusX, dy = (_pEnd.Y - _pStart.Y) / _fRadiusY;
            double sx = _pStart.X / _fRadiusX, sy = _pStart.Y / _fRadiusY;
            double a = dx * dx + dy * dy, b = 2 * (sx * dx + sy * dy), c = sx * sx + sy * sy - 1;
            double discriminant = b * b - 4 * a * c;
            Intersections hits = new Intersections();
            if (a <= 0 || discriminant < 0)
            {
                return hits;
            }
            foreach (double t in new[] { (-b - Math.Sqrt(discriminant)) / (2 * a), (-b + Math.Sqrt(discriminant)) / (2 * a) })
            {
                if (t < 0 || t > 1)
                {
                    continue;
                }
                if (hits.Count == 0)
                {
                    hits.P0 = new PointF((float)(_pStart.X + t * (_pEnd.X - _pStart.X)), (float)(_pStart.Y + t * (_pEnd.Y - _pStart.Y)));
                }
                hits.Count++;
            }
            return hits;
        }
    }
}
