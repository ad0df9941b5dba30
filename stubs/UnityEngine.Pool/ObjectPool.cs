// Stand-in for UnityEngine.Pool.ObjectPool (Unity is not available here): objects made by createFunc, handed out by
// Get and taken back by Release to be handed out again; what is released beyond maxSize, and what waits when the pool
// is disposed, goes to actionOnDestroy.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public class ObjectPool<T> : IDisposable where T : class
    {
        private readonly Func<T> m_createFunc;
        private readonly Action<T> m_actionOnGet;
        private readonly Action<T> m_actionOnRelease;
        private readonly Action<T> m_actionOnDestroy;
        private readonly int m_iMaxSize;
        private readonly Stack<T> m_stackInactive = new Stack<T>();

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null,
            bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            m_createFunc = createFunc;
            m_actionOnGet = actionOnGet;
            m_actionOnRelease = actionOnRelease;
            m_actionOnDestroy = actionOnDestroy;
            m_iMaxSize = maxSize;
        }

        /// <summary>
        /// The objects made so far that are not destroyed.
        /// </summary>
        public int CountAll { get; private set; }

        public int CountActive
        {
            get { return CountAll - m_stackInactive.Count; }
        }

        public T Get()
        {
            T element;
            if (m_stackInactive.Count > 0)
            {
                element = m_stackInactive.Pop();
            }
            else
            {
                element = m_createFunc();
                CountAll++;
            }
            m_actionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T _element)
        {
            m_actionOnRelease?.Invoke(_element);
            if (m_stackInactive.Count < m_iMaxSize)
            {
                m_stackInactive.Push(_element);
                return;
            }
            CountAll--;
            m_actionOnDestroy?.Invoke(_element);
        }

        public void Dispose()
        {
            foreach (T element in m_stackInactive)
            {
                m_actionOnDestroy?.Invoke(element);
            }
            CountAll -= m_stackInactive.Count;
            m_stackInactive.Clear();
        }
    }
}
