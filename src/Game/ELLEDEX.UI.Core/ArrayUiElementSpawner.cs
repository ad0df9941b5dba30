using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// A fixed set of UI elements under a parent: the ones the scene holds, or as many as SpawnElements asks for, made
    /// from a template.
    /// </summary>
    [Serializable]
    public class ArrayUiElementSpawner<T> where T : Component
    {
        [SerializeField] private T p_element = null;
        [SerializeField] private RectTransform m_rtParent = null;
        [SerializeField] private T[] m_arElements = new T[0];

        public RectTransform rtParent
        {
            get { return m_rtParent; }
        }

        public T[] arElements
        {
            get { return m_arElements; }
        }

        /// <summary>
        /// Makes the elements exactly _iCount: keeps the first ones there are, spawns the missing ones from the template,
        /// destroys the rest (handing each with its index to _onElementDespawned first); then hands each element with its
        /// index to _onElementSpawned.
        /// </summary>
        public void SpawnElements(int _iCount, Action<T, int> _onElementSpawned = null, Action<T, int> _onElementDespawned = null)
        {
            T[] arOldElements = m_arElements;
            m_arElements = new T[_iCount];
            for (int i = 0; i < arOldElements.Length; i++)
            {
                if (i < _iCount)
                {
                    m_arElements[i] = arOldElements[i];
                }
                else if (arOldElements[i] != null)
                {
                    _onElementDespawned?.Invoke(arOldElements[i], i);
                    Object.Destroy(arOldElements[i].gameObject);
                }
            }
            for (int i = 0; i < _iCount; i++)
            {
                if (m_arElements[i] == null)
                {
                    m_arElements[i] = Object.Instantiate(p_element, m_rtParent);
                }
                _onElementSpawned?.Invoke(m_arElements[i], i);
            }
        }
    }
}
