using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// A growing list of UI elements under a parent: the ones the scene holds, and more made from a template when an
    /// element past the end is asked for.
    /// </summary>
    [Serializable]
    public class ListUiElementSpawner<T> where T : Component
    {
        public delegate void ElementSpawnedEvent(T _element, int _iIndex);

        /// <summary>
        /// Raised for each element made from the template, with its index.
        /// </summary>
        public event ElementSpawnedEvent OnNewElementSpawned;

        [SerializeField] private T p_element = null;
        [SerializeField] private RectTransform m_rtParent = null;
        [SerializeField] private List<T> m_liElements = new List<T>();

        public RectTransform rtParent
        {
            get { return m_rtParent; }
        }

        public List<T> liElements
        {
            get { return m_liElements; }
        }

        /// <summary>
        /// The element at _iIndex; when there is none and _bSpawnIfMissing, the elements up to it are spawned first,
        /// else null is returned.
        /// </summary>
        public T GetElementAt(int _iIndex, bool _bSpawnIfMissing = true)
        {
            if (_iIndex >= m_liElements.Count && !_bSpawnIfMissing)
            {
                return null;
            }
            while (m_liElements.Count <= _iIndex)
            {
                T element = Object.Instantiate(p_element, m_rtParent);
                m_liElements.Add(element);
                OnNewElementSpawned?.Invoke(element, m_liElements.Count - 1);
            }
            return m_liElements[_iIndex];
        }
    }
}
