using System.Collections.Generic;
using UnityEngine;

namespace LB_ObjectPooling.Unity
{
    /// <summary>
    /// One pool a prefab, shared by all who spawn that prefab.
    /// </summary>
    public static class UnityObjectPooler
    {
        private static readonly Dictionary<Component, UnityObjectPool> s_dictPools = new Dictionary<Component, UnityObjectPool>();

        public static UnityObjectPool GetPool<T>(T _prefab) where T : Component
        {
            if (!s_dictPools.TryGetValue(_prefab, out UnityObjectPool pool))
            {
                pool = new UnityObjectPool(_prefab);
                s_dictPools[_prefab] = pool;
            }
            return pool;
        }
    }
}
