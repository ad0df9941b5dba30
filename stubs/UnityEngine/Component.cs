// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity is not available here): the lookups that
// forward to the GameObject, enabled with OnEnable/OnDisable, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_bAwoken;
        internal bool m_bEnabledCalled;
        internal bool m_bStarted;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        internal override string GetName() { return m_gameObject == null ? "" : m_gameObject.name; }
        internal override void SetName(string _strName) { m_gameObject.name = _strName; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type _type) { return m_gameObject.GetComponent(_type); }
        public bool TryGetComponent<T>(out T _component) { return m_gameObject.TryGetComponent(out _component); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> _liResults) { m_gameObject.GetComponents(_liResults); }
        public T GetComponentInChildren<T>(bool _bIncludeInactive = false) { return m_gameObject.GetComponentInChildren<T>(_bIncludeInactive); }
        public T[] GetComponentsInChildren<T>(bool _bIncludeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(_bIncludeInactive); }
        /// <summary>
        /// Unlike Unity, whose GetComponentInParent skips inactive objects unless includeInactive
        /// is true, this walks every parent whatever its active state, and it takes no
        /// includeInactive argument.
        /// </summary>
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Engine.Sync(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_bEnabledCalled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, _routine);
        }

        public void StopCoroutine(Coroutine _routine)
        {
            Engine.StopCoroutine(this, _routine, null);
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            Engine.StopCoroutine(this, null, _routine);
        }
    }
}
