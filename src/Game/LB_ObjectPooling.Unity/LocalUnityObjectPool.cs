using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LB_ObjectPooling.Unity
{
    /// <summary>
    /// Copies of a prefab for one owner: a recycled copy waits inactive (under the pool's parent, if it has one) and is
    /// spawned again before a new copy is made. Disposing destroys the copies that wait.
    /// </summary>
    public class LocalUnityObjectPool<T> : IDisposable where T : Component
    {
        private readonly T m_prefab;
        private readonly Transform m_tPoolParent;
        private readonly Stack<T> m_stackRecycled = new Stack<T>();

        public LocalUnityObjectPool(T _prefab, Transform _tPoolParent)
        {
            m_prefab = _prefab;
            m_tPoolParent = _tPoolParent;
        }

        public T Spawn(Vector3 _v3Position, Quaternion _qRotation, Transform _tParent)
        {
            T instance = m_stackRecycled.Count > 0 ? m_stackRecycled.Pop() : Object.Instantiate(m_prefab, _tParent);
            instance.transform.SetParent(_tParent, false);
            instance.transform.position = _v3Position;
            instance.transform.rotation = _qRotation;
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Recycle(T _instance)
        {
            _instance.gameObject.SetActive(false);
            if (m_tPoolParent != null)
            {
                _instance.transform.SetParent(m_tPoolParent, false);
            }
            m_stackRecycled.Push(_instance);
        }

        public void Dispose()
        {
            foreach (T instance in m_stackRecycled)
            {
                Object.Destroy(instance.gameObject);
            }
            m_stackRecycled.Clear();
        }
    }
}
