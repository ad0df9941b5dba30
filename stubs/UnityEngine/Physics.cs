// Stand-in for the part of Unity's physics that src uses (Unity is not available here): box colliders around their
// object's position, not rotated, and rays cast against them, filtered by the objects' layers.
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 _vOrigin, Vector3 _vDirection)
        {
            origin = _vOrigin;
            direction = _vDirection.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    /// <summary>
    /// An axis-aligned box around a centre.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 _vCenter, Vector3 _vSize)
        {
            center = _vCenter;
            extents = _vSize * 0.5f;
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        /// <summary>
        /// Grows to hold the point.
        /// </summary>
        public void Encapsulate(Vector3 _vPoint)
        {
            Vector3 vMin = new Vector3(Math.Min(min.x, _vPoint.x), Math.Min(min.y, _vPoint.y), Math.Min(min.z, _vPoint.z));
            Vector3 vMax = new Vector3(Math.Max(max.x, _vPoint.x), Math.Max(max.y, _vPoint.y), Math.Max(max.z, _vPoint.z));
            center = (vMin + vMax) * 0.5f;
            extents = (vMax - vMin) * 0.5f;
        }

        public bool Contains(Vector3 _vPoint)
        {
            return _vPoint.x >= min.x && _vPoint.x <= max.x && _vPoint.y >= min.y && _vPoint.y <= max.y && _vPoint.z >= min.z && _vPoint.z <= max.z;
        }
    }

    public class Collider : Behaviour
    {
        [SerializeField] private bool m_IsTrigger = false;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public override Bounds bounds
        {
            // The box is m_Size around transform.position alone, so the object's rotation and
            // scale are ignored and there is no centre offset, unlike Unity's BoxCollider, whose
            // bounds follow all three.
            get { return new Bounds(transform.position, m_Size); }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Whether the physics simulation runs (kept; nothing is simulated here).
        /// </summary>
        public static bool autoSimulation { get; set; } = true;

        /// <summary>
        /// The nearest enabled collider on a layer of _layerMask that the ray meets within _fMaxDistance; triggers
        /// count unless _eQueryTriggerInteraction ignores them.
        /// </summary>
        public static bool Raycast(Ray _ray, out RaycastHit _hit, float _fMaxDistance, LayerMask _layerMask, QueryTriggerInteraction _eQueryTriggerInteraction)
        {
            _hit = new RaycastHit { distance = _fMaxDistance };
            foreach (GameObject goRoot in Engine.GetRootGameObjects())
            {
                foreach (Collider collider in goRoot.GetComponentsInChildren<Collider>())
                {
                    // UseGlobal counts triggers here just as Collide does, while Unity decides
                    // UseGlobal by Physics.queriesHitTriggers, which gives the same result only
                    // while that setting is true, as it is by default.
                    if (!collider.isActiveAndEnabled || (_layerMask.value & (1 << collider.gameObject.layer)) == 0
                        || (collider.isTrigger && _eQueryTriggerInteraction == QueryTriggerInteraction.Ignore))
                    {
                        continue;
                    }
                    if (bIntersects(_ray, collider.bounds, out float fDistance) && fDistance <= _hit.distance)
                    {
                        _hit = new RaycastHit { collider = collider, distance = fDistance };
                    }
                }
            }
            return _hit.collider != null;
        }

        /// <summary>
        /// Where the ray enters the box (the slab method), 0 when it starts inside.
        /// </summary>
        private static bool bIntersects(Ray _ray, Bounds _bounds, out float _fDistance)
        {
            float fEnter = 0f, fExit = float.PositiveInfinity;
            float[] arOrigin = { _ray.origin.x, _ray.origin.y, _ray.origin.z };
            float[] arDirection = { _ray.direction.x, _ray.direction.y, _ray.direction.z };
            float[] arMin = { _bounds.min.x, _bounds.min.y, _bounds.min.z };
            float[] arMax = { _bounds.max.x, _bounds.max.y, _bounds.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(arDirection[i]) < 1E-06f)
                {
                    if (arOrigin[i] < arMin[i] || arOrigin[i] > arMax[i])
                    {
                        _fDistance = 0f;
                        return false;
                    }
                    continue;
                }
                float fT0 = (arMin[i] - arOrigin[i]) / arDirection[i];
                float fT1 = (arMax[i] - arOrigin[i]) / arDirection[i];
                fEnter = Math.Max(fEnter, Math.Min(fT0, fT1));
                fExit = Math.Min(fExit, Math.Max(fT0, fT1));
            }
            // A ray that starts inside a box hits it here at distance 0, while Unity's
            // Physics.Raycast does not detect colliders that contain the ray's origin.
            _fDistance = fEnter;
            return fEnter <= fExit;
        }
    }
}
