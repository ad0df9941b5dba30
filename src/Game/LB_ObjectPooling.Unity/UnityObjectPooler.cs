using System.Collections.Generic;
using UnityEngine;

namespace LB_ObjectPooling.Unity
{
    /// <summary>
    /// One pool a prefab, shared by all who spawn that prefab.
    /// </summary>
    public static class UnityObjectPooler
    {
        /// <summary>
        /// Keyed by the prefab component. Pools are never removed, so a prefab's pool lasts for the
        /// whole run.
        /// </summary>
        private static readonly Dictionary<Component, UnityObjectPool> s_dictPools = new Dictionary<Component, UnityObjectPool>();

        public static UnityObjectPool GetPool<T>(T _prefab) where T : Component
        {
            // The first spawn or recycle of a prefab creates its pool.
            if (!s_dictPools.TryGetValue(_prefab, out UnityObjectPool pool))
            {
                pool = new UnityObjectPool(_prefab);
                s_dictPools[_prefab] = pool;
            }
            return pool;
        }

        /// <summary>
        /// A copy of _prefab under _tParent, at _v3Position in the world (_bWorldPosition) or in the parent.
        /// </summary>
        public static T Spawn<T>(T _prefab, Vector3 _v3Position, Quaternion _qRotation, Transform _tParent, bool _bWorldPosition) where T : Component
        {
            // A position in the parent is turned into a world one with the parent's position and
            // rotation, not its scale. With the parent at (10, 0, 0) turned 90° about Y, (1, 0, 0)
            // gives (10, 0, -1). Without a parent the position is taken as world.
            return GetPool(_prefab).Spawn<T>(_bWorldPosition || _tParent == null ? _v3Position : _tParent.position + _tParent.rotation * _v3Position, _qRotation, _tParent);
        }

        public static void Recycle<T>(T _prefab, T _instance) where T : Component
        {
            // _prefab must be the one _instance was spawned from; otherwise the instance goes to
            // another pool.
            GetPool(_prefab).Recycle(_instance);
        }
    }
}
